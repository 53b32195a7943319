/*
 * Lets the player drag command points onto a die to change its value. Dice matching diceFilter are
 * highlighted during the drag. Dropping on a dice slot reports the die's index, disables the
 * target and ends the drag, which refreshes all dice slots.
 */
using System;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_RevalueDiceValueCommandPointsTarget : UI_CommandPointsTarget {
        [Inject] protected UI_CommandPointsView _uiCommandPointsView;
        /// <summary>
        /// Not assigned here; subclasses set it, as UI_IncreaseDiceValueCommandPointsTarget does in
        /// Initialize.
        /// </summary>
        protected Predicate<HBDDiceData> diceFilter;

        public override void OnCommandPointsSlotSelected(UI_CommandPointsSlot commandPointSlot) {
            if(!(commandPointSlot is UI_DiceCommandPointSlot)) {
                return;
            }

            // A drop on a dice slot needs a subscriber; without one this throws rather than
            // ignoring the drop.
            if(OnCommandPointsUsedWithDiceIndex != null) {
                OnCommandPointsUsedWithDiceIndex(_uiCommandPointsView.GetDiceIndexByDiceCommandPointSlot((UI_DiceCommandPointSlot)commandPointSlot));
                Enable(false);
                EndDrag();
            }
            else {
                throw new Exception("No handler is listening command increase point");
            }
        }

        protected override void EndDrag() {
            base.EndDrag();
            
            _uiCommandPointsView.RefreshAllDiceSlots();
        }

        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) {
            // Inactive targets skip both the base drag start and the highlighting.
            if (!IsActive) return;
            
            base.OnBeginDrag(eventData);
            _uiCommandPointsView.HighlightDiceSlotsWithSpecificValueOnDice(diceFilter);
        }
    }
}
