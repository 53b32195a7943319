/*
 * Lets the player drag command points onto a die to reroll it. Any non-null die is highlighted
 * while dragging. Dropping on a dice slot reports the die's index through
 * OnCommandPointsUsedWithDiceIndex, disables the target and ends the drag, which refreshes all
 * dice slots.
 */
using System;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_RerollDiceCommandPointsTarget : UI_CommandPointsTarget {
        [Inject] protected UI_CommandPointsView _uiCommandPointsView;
        protected Predicate<HBDDiceData> diceFilter;

        public override void Initialize() {
            base.Initialize();

            // Every present die may be rerolled, whatever its value.
            diceFilter = (x) => x != null;
        }

        public override void OnCommandPointsSlotSelected(UI_CommandPointsSlot commandPointSlot) {
            // Drops on non-dice slots are ignored without error.
            if(!(commandPointSlot is UI_DiceCommandPointSlot)) {
                return;
            }

            if(OnCommandPointsUsedWithDiceIndex != null) {
                OnCommandPointsUsedWithDiceIndex(_uiCommandPointsView.GetDiceIndexByDiceCommandPointSlot((UI_DiceCommandPointSlot)commandPointSlot));
                Enable(false);
                EndDrag();
            }
            else {
                // A dice drop with no subscriber throws, unlike the other targets, which ignore
                // it.
                throw new Exception("No handler is listening command increase point");
            }
        }

        protected override void EndDrag() {
            base.EndDrag();
            
            _uiCommandPointsView.RefreshAllDiceSlots();
        }

        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) {
            // Checked before base.OnBeginDrag, so an inactive target skips the base drag start
            // entirely.
            if (!IsActive) return;
            
            base.OnBeginDrag(eventData);
            _uiCommandPointsView.HighlightDiceSlotsWithSpecificValueOnDice(diceFilter);
        }
    }
}
