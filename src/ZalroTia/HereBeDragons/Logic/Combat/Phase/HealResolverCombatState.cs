using System;
using System.Collections.Generic;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
	/// <summary>
	/// This state resolve the heals. Heal is resolved by step
	/// Step 1: Heal is resolved for all heal
	/// Step 2: Heal For poison expiring is resolved
	/// Step 3: Heal Bleeding expiring is resolved
	/// Step 4: BackToPreviousState is resolved.
	/// </summary>
	public class HealResolverCombatState: CombatState
	{
		private bool _isHealResolved;
		private bool _isPoisonResolved;
		private bool _isBleedingResolved;

		/// <summary>
		/// Per-instance despite the prefix; it is also passed to the expiry states, which therefore
		/// receive this same list instance.
		/// </summary>
		private List<string> s_CombatEntitiesHelper = new List<string>();

		public HealResolverCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
		{
		}

		public override void Execute()
		{
			if (!_isHealResolved)
			{
				_isHealResolved = true;
				GetCombatRules().ResolveHeals(GetCombatData());
				// Returns straight after resolving, so the expiry checks run on the next Execute.
				return;
			}
			if (!_isPoisonResolved)
			{
				_isPoisonResolved = true;
				var kindId = FindModifiers(typeof(PoisonedModifier));
				if (s_CombatEntitiesHelper.Count > 0)
				{
					_fsmDispatcher.ChangeState(new PoisonExpiredCombatState(_fsmDispatcher, kindId, s_CombatEntitiesHelper));
					return;
				}
			}
			if (!_isBleedingResolved)
			{
				_isBleedingResolved = true;
				var kindId = FindModifiers(typeof(BleedingModifier));
				if (s_CombatEntitiesHelper.Count > 0)
				{
					_fsmDispatcher.ChangeState(new BleedingExpiredCombatState(_fsmDispatcher, kindId, s_CombatEntitiesHelper));
					return;
				}
			}
			_fsmDispatcher.BackToPreviousState();
		}


		/// <summary>
		/// This function loop in all heals to find the modifiers of the same kind.
		/// It add the fighter id in the list for all those modifiers. Seduce modifier are not included.
		/// </summary>
		/// <param name="modifierType"></param>
		/// <returns></returns>
		private KindID FindModifiers(Type modifierType)
		{
			KindID kindId = KindID.None;
			s_CombatEntitiesHelper.Clear();
			for (int i = 0; i < GetCombatData().Heals.Count; i++)
			{
				var heal = GetCombatData().Heals[i];
				kindId = heal.InteractionCoordinate.DestinationKindId;
				var kindData = GetCombatData().KindDataForID(kindId);
				var combatEntityData = kindData.CombatEntityForId(heal.InteractionCoordinate.DestinationCombatId);
				// Matches the exact runtime type, so modifiers of derived types are not found.
				if (combatEntityData.BaseModifiers.Exists(x => x.GetType() == modifierType && !(x is SeduceModifier)))
				{
					s_CombatEntitiesHelper.Add(heal.InteractionCoordinate.DestinationCombatId);
				}
			}
			return kindId;
		}
	}
}
