using System.Collections.Generic;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action;
using _Game.Scripts.Logic.Combat.State.Phase;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
	/// <summary>
	/// This state is quite complex.
	/// It resolve all hits action in a set of step.
	/// Step0 : It resolve the Bleeding if it is not already resolved.
	/// Step1 : It resolve all hits if they are not already resolved.
	/// Step2 : It resolve the Stunned if it is not already resolved.
	/// Step3 : It resolve the After-Hit Effect if they are not already resolved.
	/// Step4: It resolve the Dead if it is not already resolved.
	/// Step5: It release the current States.
	/// </summary>
	public class HitResolverCombatState: CombatState
	{
		private bool _isHitsResolved;
		private static bool _isAfterHitEffectResolved = false;
		private bool _isBleeding;
		private bool _isStunnedProcessed;
		private bool _isDeadProcessed;
		private bool _isAfterHitEffectStarted;
		private List<Hit> _deadList = new List<Hit>();
		private List<Hit> _notKillingHits = new List<Hit>();
		private List<Hit> _stunnedList = new List<Hit>();
		private List<Hit> _bleedingList = new List<Hit>();

		public static bool IsAfterHitEffectResolved { get => _isAfterHitEffectResolved; set => _isAfterHitEffectResolved = value; }

		public HitResolverCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, bool isBleedingProcessed = false) : base(newFsmDispatcher)
		{
			// Passing true skips the bleeding step, as HealthImpactEnvironmentEffectCombatState
			// does with false to run it.
			_isBleeding = isBleedingProcessed;
		}

		public override void Execute()
		{
			if (!_isBleeding)
			{
				_isBleeding = true;
				// Fills _bleedingList from the pending hits; the hits are still resolved after
				// BleedingResolverCombatState returns.
				GetCombatRules().ApplyBleedingHits(GetCombatData().Hits, _bleedingList, GetCombatData());
				if (_bleedingList.Count > 0)
				{
					_fsmDispatcher.ChangeState(new BleedingResolverCombatState(_bleedingList, _fsmDispatcher));
					return;
				}
			}

			//Resolve Hit with Stunned Logic
			if (!_isHitsResolved)
			{
				_isHitsResolved = true;
				// Fills the dead and stunned lists and returns the hits that did not kill.
				_notKillingHits = GetCombatRules().ResolveHits(_deadList, _stunnedList, GetCombatData());
			}

			//Resolve Stunned
			if (!_isStunnedProcessed)
			{
				_isStunnedProcessed = true;
				if (_stunnedList.Count > 0)
				{
					_fsmDispatcher.ChangeState(new StunnedResolverCombatState(_stunnedList, _fsmDispatcher));
					return;
				}
			}

			//Resolve AfterHit Effect
			if (!_isAfterHitEffectStarted && !_isAfterHitEffectResolved && _notKillingHits.Count > 0)
			{
				_isAfterHitEffectResolved = true;
				_isAfterHitEffectStarted = true;
				_fsmDispatcher.ChangeState(new AfterHitEffectResolverCombatState(_notKillingHits, _fsmDispatcher));
				return;
			}

			//Resolve Death
			if (!_isDeadProcessed)
			{
				_isDeadProcessed = true;
				if (_deadList.Count > 0)
				{
					//If there is a dead, this phase is necessary completed.
					_isAfterHitEffectResolved = true;
					_fsmDispatcher.ChangeState(new DeathResolverCombatState(_deadList, _fsmDispatcher));
					return;
				}
			}

			//Release current states
			GetCombatData().Hits.Clear();
			_fsmDispatcher.BackToPreviousState();
		}
	}
}
