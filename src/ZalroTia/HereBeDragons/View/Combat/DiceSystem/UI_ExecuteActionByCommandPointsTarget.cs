/*
 * Lets the player drag command points onto an action slot to trigger that action. On drag start it
 * fills a shared list with the actions the current combatant may activate, highlights those slots
 * and enables the execute chance display. Dropping on an action slot reports that slot's
 * coordinate through OnExecuteActionCommandPointsUsed, disables the target and ends the drag.
 * Ending the drag hides the action slots and redraws the current combatant.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Logic.Combat;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_ExecuteActionByCommandPointsTarget : UI_CommandPointsTarget {
        
        [Inject] private UI_MankindCombatManager _uiMankindCombatManager;
        [Inject] private CombatFsm _combatFsm;
        [Inject] private UI_CommandPointsView _uiCommandPointsView;
        public Action<ActionCoordinate> OnExecuteActionCommandPointsUsed;

        /// <summary>
        /// Static, so every instance shares this one buffer; GetActionsPossibleForActivate writes
        /// into it.
        /// </summary>
        private static List<string> s_targets = new List<string>();

        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) {
            base.OnBeginDrag(eventData);

            // base.OnBeginDrag still runs for an inactive target, but no highlighting happens.
            if (!IsActive) return;

            _combatFsm.CombatRules.GetActionsPossibleForActivate(_combatFsm.CombatData.CurrentKindID, _combatFsm.CombatData, s_targets);
            _uiCommandPointsView.SetActionCommandPointsSlotsHighlightedByActionDatas(s_targets);
            _uiMankindCombatManager.TurnOnChanceToExecuteByActionCommandPoint();
        }

        protected override void EndDrag() {
            base.EndDrag();
            
            _uiCommandPointsView.SetActionCommandPointsSlotsVisibility(false);
            // Redraws from the current kind's data so the view drops the state set during the
            // drag.
            _uiMankindCombatManager.RefreshView(_combatFsm.CombatData.KindDataForID(_combatFsm.CombatData.CurrentKindID));
        }

        public override void OnCommandPointsSlotSelected(UI_CommandPointsSlot commandPointsSlot) {
            // Any other slot type, or a drop with no subscriber, is ignored and the drag stays
            // open.
            if (commandPointsSlot is UI_ActionCommandPointSlot && OnExecuteActionCommandPointsUsed != null) {
                
                OnExecuteActionCommandPointsUsed(_uiCommandPointsView.GetActionCoordinate((UI_ActionCommandPointSlot)commandPointsSlot));
                // The target is disabled before EndDrag, so it cannot be reused until enabled
                // again.
                Enable(false);
                EndDrag();
            }
        }
    }
}
