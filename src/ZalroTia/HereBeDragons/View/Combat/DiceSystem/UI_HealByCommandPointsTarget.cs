/*
 * Lets the player drag command points onto a combatant to heal them. On drag start it asks the
 * combat rules which entities the current kind may heal and shows their command point slots.
 * Dropping on a combatant slot reports that entity's id through OnCommandPointsUsedWithCombatId,
 * disables the target and ends the drag, which hides the entity slots again.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Logic.Combat;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_HealByCommandPointsTarget : UI_CommandPointsTarget {
        
        [Inject] private UI_MankindCombatManager _uiMankindCombatManager;
        [Inject] private CombatFsm _combatFsm;
        
        /// <summary>
        /// Static and replaced on each drag by the list the rules return.
        /// </summary>
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();

        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) {
            base.OnBeginDrag(eventData);

            // An inactive target runs the base drag start but shows no heal targets.
            if (!IsActive) return;

            s_targets = _combatFsm.CombatRules.GetEntitiesTargetsForHeal(_combatFsm.CombatData.CurrentKindID, _combatFsm.CombatData);
            _uiMankindCombatManager.SetEntityCommandPointsSlotsTargetsVisibilityByEntityDatas(s_targets, true);
        }
        
        protected override void EndDrag() {
            base.EndDrag();
            
            _uiMankindCombatManager.SetEntityCommandPointSlotsTargetsVisibility(false);
        }

        public override void OnCommandPointsSlotSelected(UI_CommandPointsSlot commandPointsSlot) {
            // Drops on other slot types, or with no subscriber, are ignored.
            if (commandPointsSlot is UI_CombatEntityCommandPointsSlot && OnCommandPointsUsedWithCombatId != null) {
                
                OnCommandPointsUsedWithCombatId(_uiMankindCombatManager.GetEntityIdByCombatEntityCommandPointsSlot((UI_CombatEntityCommandPointsSlot)commandPointsSlot));
                Enable(false);
                EndDrag();
            }
        }
    }
}
