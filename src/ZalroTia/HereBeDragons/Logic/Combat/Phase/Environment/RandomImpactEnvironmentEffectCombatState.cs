/*
 * Rolls one die for each combat entity of one kind and runs the action effects the combat rules
 * pick for that roll, one effect per visit. A static action coordinate carries the kind, entity
 * and effect index between visits and is exposed to other code. Each visit advances the effect
 * index. Once an entity's effects are used up, the next entity is chosen and a new roll requested.
 * When no entity is left, or every current action target has gone, the state ends.
 */
using System;
using System.Collections.Generic;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
	/// <summary>
	/// This that manage dice roll for statRandom and roll dice for phaseRandom
	/// </summary>
	public class RandomImpactEnvironmentEffectCombatState : EnvironmentEffectCombatState
	{
		/// <summary>
		/// Static, so all instances share it; each constructor clears it.
		/// </summary>
		protected static ActionCoordinate s_actionCoordinate = new ActionCoordinate();
		/// <summary>
		/// Copy of the target ids, so entries can be removed from the live list while looping.
		/// </summary>
		private static List<string> s_combatIdsHelper = new List<string>();

		private int _diceValue;
		protected List<BaseActionEffect> _effects = new List<BaseActionEffect>();

		public static ActionCoordinate ActionCoordinate { get { return s_actionCoordinate; } }

		public RandomImpactEnvironmentEffectCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, KindID newKindId, RandomImpactEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher, newKindId, newEnvironmentEffectData)
		{
			s_actionCoordinate.Clear();
		}

		public BaseActionEffect GetCurrentEffect()
		{
			return _effects[s_actionCoordinate.EffectIndex];
		}

		public override void Execute()
		{
			FindNewEffect();
		}

		public override void ExecuteWithResponse(Evsalor.Fsm.Request.BaseRequest request)
		{
			var request2 = request as RollingDiceRandomImpactRequest;

			// Only the first result is read; the request asks for one die.
			_diceValue = request2.DiceResults[0];
			_effects = GetCombatRules().GetActionEffectByConditionValue(GetCombatData().KindDataForID(KindId).CombatEntityForId(s_actionCoordinate.CombatEntityId), _diceValue, s_actionCoordinate, GetCombatData());
			if (_effects != null && _effects.Count > 0)
			{
				ChangeStateBasedOnEffect();
			}
			else
			{
				// With no effects, the index moves from 0 to 1, past the empty list, so the next
				// entity is taken.
				FindNewEffect();
			}
		}

		/// <summary>
		/// This function find the nextState.
		/// When both actionCombat and Effect are empty. The request for dice is sended.
		/// </summary>
		protected void FindNewEffect()
		{
			s_actionCoordinate.EffectIndex++;
			if (GetCombatData().CurrentKindIdActionTargets.Count > 0)
			{
				s_combatIdsHelper.Clear();
				s_combatIdsHelper.AddRange(GetCombatData().CurrentCombatEntityIdActionTargets);
				for (int i = 0; i < s_combatIdsHelper.Count; i++)
				{
					var combatId = s_combatIdsHelper[i];
					if (GetCombatData().CombatEntityForId(combatId) == null)
					{
						int index = GetCombatData().CurrentCombatEntityIdActionTargets.IndexOf(combatId);
						// Both target lists are cut at the same index, keeping them aligned entry
						// for entry.
						GetCombatData().CurrentCombatEntityIdActionTargets.RemoveAt(index);
						GetCombatData().CurrentKindIdActionTargets.RemoveAt(index);
					}
				}

				if (GetCombatData().CurrentKindIdActionTargets.Count == 0)
				{
					BackToPreviousState();
					return;
				}
			}

			// Example with two effects: the roll runs index 0, the next visit runs index 1, and
			// the visit after that reaches 2, moves to the next entity and rolls again.
			if (s_actionCoordinate.CombatEntityId == string.Empty || _effects.Count <= s_actionCoordinate.EffectIndex)
			{
				s_actionCoordinate.KindId = KindId;
				s_actionCoordinate.CombatEntityId = GetCombatData().NextCombatEntityId(s_actionCoordinate.KindId, s_actionCoordinate.CombatEntityId);
				if (s_actionCoordinate.CombatEntityId == string.Empty)
				{
					BackToPreviousState();
					return;
				}
				SendRoolDiceRequest(new Dictionary<int, BaseActionEffect>());
			}
			else
			{
				ChangeStateBasedOnEffect();
			}
		}

		protected void SendRoolDiceRequest(Dictionary<int, BaseActionEffect> diceValueIconTypes)
		{
			var request = new RollingDiceRandomImpactRequest(KindId, s_actionCoordinate.CombatEntityId, diceValueIconTypes, 1);
			var player = PlayerHelper.PlayerForKindID(KindId, _fsmDispatcher.Players);
			// Reset before the request so the response starts at the first effect.
			s_actionCoordinate.EffectIndex = 0;
			_fsmDispatcher.SendRequest(request, player);
		}

		protected virtual void BackToPreviousState()
		{
			_fsmDispatcher.BackToPreviousState();
		}

		/// <summary>
		///  This function change state from one state to another depending of the CombatEntity type and the current Effect type.
		/// </summary>
		protected virtual void ChangeStateBasedOnEffect()
		{
			var nextState = GetCombatLogicHelper().GetEffectCombatState(s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex], _fsmDispatcher, GetCombatData(), ModifierSourceType.RandomImpactEnvironmentEffect);
			_fsmDispatcher.ChangeState(nextState);
		}
	}
}
