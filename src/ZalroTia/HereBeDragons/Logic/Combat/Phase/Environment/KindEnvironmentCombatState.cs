/*
 * Resolves the general environment effects of one kind, one effect per visit. Offering, health,
 * stats-random, phase-random and every-turn effects are mapped to their own combat states, and any
 * other type is skipped in place. The effect index and the kind data found at construction persist
 * across visits, so each return from a child state resumes with the next effect. When the list is
 * used up, it goes back to the previous state.
 */
using System;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
	/// <summary>
	/// This state resolve the impact a kind will have on Offering, Health, Stats Random, Phase Random or Every Turn
	/// </summary>
	public class KindEnvironmentCombatState: CombatState
	{
		private bool _isStarted;
		private KindID _kindId;
		private int _currentEffectIndex;
		private EnvironmentKindData _environmentKindData;

		public KindID KindId { get { return _kindId; } }

		public KindEnvironmentCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
		{
			_kindId = newKindId;
			_environmentKindData = GetCombatData().KindDataForID(newKindId) as EnvironmentKindData;
		}

		public override void Execute()
		{
			ResolveCurrentEffect();
		}

		private void ResolveCurrentEffect()
		{
			if (!CheckNewEffectIndex())
			{
				_fsmDispatcher.BackToPreviousState();
				return;
			}
			GoToNextState();
		}

		private bool CheckNewEffectIndex()
		{
			// The first visit starts at index 0; later visits keep the value left by
			// GoToNextState.
			if (!_isStarted)
			{
				_isStarted = true;
				_currentEffectIndex = 0;
			}
			if (_currentEffectIndex >= _environmentKindData.Effects.Count)
			{
				return false;
			}
			return true;
		}

		private void GoToNextState()
		{
			var currentEffect = _environmentKindData.Effects[_currentEffectIndex];
			var nextState = StateForEnvironmentEffect(currentEffect);

			_currentEffectIndex++;
			if (nextState == null)
			{
				// An unmatched effect leads straight to resolving the next one, so a run of
				// unmatched effects recurses once per effect, and a trailing run ends the state in
				// the same visit.
				ResolveCurrentEffect();
				return;
			}
			_fsmDispatcher.ChangeState(nextState);
		}

		public BaseState StateForEnvironmentEffect(BaseEnvironmentEffectData environmentEffectData)
		{
			// The first matching type test wins; a null return tells GoToNextState to skip the
			// effect.
			if (environmentEffectData is OfferingEnvironmentEffectData)
			{
				return new OfferingEnvironmentEffectCombatState(_fsmDispatcher, _kindId, environmentEffectData as OfferingEnvironmentEffectData);
			}
			else if (environmentEffectData is HealthImpactEnvironmentEffectData)
			{
				return new HealthImpactEnvironmentEffectCombatState(_fsmDispatcher, _kindId, environmentEffectData as HealthImpactEnvironmentEffectData);
			}
			else if (environmentEffectData is StatsRandomImpactEnvironmentEffectData)
			{
				return new RandomImpactEnvironmentEffectCombatState(_fsmDispatcher, _kindId, environmentEffectData as StatsRandomImpactEnvironmentEffectData);
			}
			else if (environmentEffectData is PhaseRandomImpactEnvironmentEffectData)
			{
				return new PhaseRandomImpactEnvironmentEffectState(_fsmDispatcher, _kindId, environmentEffectData as PhaseRandomImpactEnvironmentEffectData);
			}
			else if (environmentEffectData is EveryTurnImpactEnvironmentEffectData)
			{
				return new EveryTurnImpactEnvironmentEffectState(_fsmDispatcher, _kindId, environmentEffectData as EveryTurnImpactEnvironmentEffectData);
			}
			return null;
		}
	}
}
