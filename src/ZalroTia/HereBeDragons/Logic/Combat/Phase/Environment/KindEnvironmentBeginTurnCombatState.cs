/*
 * Resolves the begin-turn effects of one environment kind, one effect per visit. Dice-random and
 * every-turn effects each get their own state, and any other effect is skipped on the spot. The
 * effect index persists, so each return from a child state resumes with the next effect. Once the
 * list runs out, control goes back to the previous state.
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
	/// This state resolve the impact a kind will have on Every Turn or Dice Random
	/// </summary>
	public class KindEnvironmentBeginTurnCombatState: CombatState
	{
		private bool _isStarted;
		private KindID _kindId;
		private int _currentEffectIndex;
		private EnvironmentKindData _environmentKindData;

		public KindID KindId { get { return _kindId; } }

		public KindEnvironmentBeginTurnCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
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
			// Only the first visit resets the index; later visits keep the advanced value.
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

			// Advanced before switching so the return visit takes the next effect. With effects
			// [offering, every-turn], the first visit skips index 0, opens index 1 and leaves the
			// index at 2, so the next visit ends the state.
			_currentEffectIndex++;
			if (nextState == null)
			{
				ResolveCurrentEffect();
				return;
			}
			_fsmDispatcher.ChangeState(nextState);
		}

		public BaseState StateForEnvironmentEffect(BaseEnvironmentEffectData environmentEffectData)
		{
			if (environmentEffectData is DiceRandomImpactEnvironmentEffectData)
			{
				return new DiceRandomImpactEnvironmentEffectState(_fsmDispatcher, _kindId, environmentEffectData as DiceRandomImpactEnvironmentEffectData);
			}
			else if (environmentEffectData is EveryTurnImpactEnvironmentEffectData)
			{
				return new BeforeEveryTurnImpactEnvironmentEffectState(_fsmDispatcher, _kindId, environmentEffectData as EveryTurnImpactEnvironmentEffectData);
			}
			return null;
		}
	}
}
