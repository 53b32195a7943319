/*
 * Runs the current step of the campaign's scenario flow during combat. When that step is an action
 * effect, it builds the effect's combat state, advances the scenario data to the next flow and
 * switches to the effect state. With no current flow, another step type, or no effect state, it
 * goes back to the previous state.
 */
using System;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace Logic.Game.State.Phase
{
	public class ProcessScenarioFlowCombatState:CombatState
	{
		private bool _isStarted;

		public ProcessScenarioFlowCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
		{
		}

		public override void Execute()
		{
			if (!_isStarted)
			{
				_isStarted = true;
			}

			var currentScenarioFlow = GetCampaignManager().GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());
			if (currentScenarioFlow == null)
			{
				_fsmDispatcher.BackToPreviousState();
				return;
			}
			if (currentScenarioFlow.Type == ScenarioFlowContentType.ActionEffect)
			{
				var details = currentScenarioFlow.Details as ActionEffectScenarioFlowData;
				// The coordinate names no kind and an empty entity id, so the effect is not tied
				// to any one combatant.
				ActionCoordinate actionCoordinate = new ActionCoordinate();
				actionCoordinate.KindId = KindID.None;
				actionCoordinate.CombatEntityId = string.Empty;
				var effectState = GetCombatLogicHelper().GetEffectCombatState(actionCoordinate, details.ActionEffect, _fsmDispatcher, GetCombatData(), ZalroTia.HereBeDragons.Data.Action.ActionModifier.ModifierSourceType.ActionEffect);
				var currentScenarioData = GetCampaignManager().GetCurrentScenarioData();
				// Advanced whether or not an effect state was built, so the next lookup of the
				// current flow gets the following step.
				currentScenarioData.NextScenarioFlow();
				if (effectState != null)
				{
					_fsmDispatcher.ChangeState(effectState);
					return;
				}
			}
			_fsmDispatcher.BackToPreviousState();
		}
	}
}
