/*
 * Runs the booty phase for one kind as a sequence of steps, each checked again on every Execute.
 * Whenever the kind's cemetery list is non-empty, a resurrection state is pushed. Next, once,
 * modifier effects are removed and all entities of the kind are healed, with a heal resolver
 * pushed. Then, once, and only if the scenario has booty prizes, ApplyBootyPrizeState is pushed.
 * Finally the subphase is reset to None and control returns.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using System.Collections.Generic;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Logic.Combat.State.Phase.Booty;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public class BootyCombatState : CombatState
    {
        private bool _areEntitiesHealed;
        private bool _areDiceAssigned;
        private bool _isPreparingAssignProcessed;
        private KindID _kindId;
        /// <summary>
        /// Static, so all instances share one coordinate object; it is cleared and refilled with
        /// the destination kind before each use.
        /// </summary>
        private static InteractionCoordinate s_interactionCoordinateHelper = new InteractionCoordinate();
        public BootyCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
            GetCombatData().CombatSubphase = CombatSubphaseType.BootyPhase;
        }

        public override void Execute()
        {
            // The subphase is set back to BootyPhase on each call because pushed states such as
            // BootyResurrectionCombatState change it.
            GetCombatData().CombatSubphase = CombatSubphaseType.BootyPhase;

            KindData kindData = GetCombatData().KindDataForID(_kindId);
            GetCombatData().CurrentKindID = kindData.KindID;


            List<CemeteryEntityData> cemeteryCemeteryEntityDatas = GetCombatData().GetCombatEntitiesCemeteryForKindId(kindData.KindID);
            // The cemetery check comes first and has no flag, so this branch is taken again on
            // every call for as long as the data returns entries for the kind.
            if (cemeteryCemeteryEntityDatas != null && cemeteryCemeteryEntityDatas.Count > 0)
            {
                _fsmDispatcher.ChangeState(new BootyResurrectionCombatState(cemeteryCemeteryEntityDatas, _fsmDispatcher));
            }

            else if (!_areEntitiesHealed)
            {
                GetCombatData().CombatSubphase = CombatSubphaseType.Resurrection;

                _areEntitiesHealed = true;
                // Heals is emptied so the heal resolver pushed below works on the heals produced
                // by this step.
                GetCombatData().Heals.Clear();
                // Clear drops values left from an earlier use before the destination kind is set.
                s_interactionCoordinateHelper.Clear();
                s_interactionCoordinateHelper.DestinationKindId = kindData.KindID;

                GetCombatRules().RemoveAllModifierEffects(s_interactionCoordinateHelper, GetCombatData()); 
                GetCombatRules().HealAllEntitiesBootyPhase(s_interactionCoordinateHelper, GetCampaignManager(), GetCombatData());
                _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
            }
           
            else if (!_areDiceAssigned && GetCampaignManager().GetCurrentScenarioData().BootyPrizeList.Count > 0)
            {
                _areDiceAssigned = true;
                _fsmDispatcher.ChangeState(new ApplyBootyPrizeState(_fsmDispatcher, _kindId));
            }

            else
            {
                GetCombatData().CombatSubphase = CombatSubphaseType.None;
                _fsmDispatcher.BackToPreviousState();
            }
           
        }
    }
}
