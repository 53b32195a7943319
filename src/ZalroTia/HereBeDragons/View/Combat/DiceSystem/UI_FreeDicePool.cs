/*
 * Holds the view of the free dice pool, the dice not yet assigned. It adds four
 * animation-completed handlers on the two command point view animators so dice controllers are
 * recentred after any show or hide. Dispose must remove the same four handlers. Slot additions and
 * removals are passed on to listeners by index. It can highlight the slots whose dice match a
 * predicate and show, hide or animate the end-assign button. RefreshView redraws from the combat
 * data's free pool.
 */
using System;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.View.Animation;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Evsalor.Utils;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_FreeDicePool : UI_DicePool {

        [Inject] private UI_DiceManagersView _uiDiceManagersView;
        [Inject] private UI_EndAssignButton _uiEndAssignButton;
        public Action<int> OnSlotAdded;
        public Action<int> OnSlotRemoved;

        /// <summary>
        /// Accepts every item; it serves as the default predicate when no filter is given.
        /// </summary>
        private bool NoFilter<T>(T item) => true;

        public override void Initialize() {
            base.Initialize();

            // Both the full view animator and its show/hide toggle animator can move the pool, so
            // completions on either one trigger recentring.
            _uiDiceManagersView.CommandPointsFullViewAnimator.OnHideAnimationCompleted += FixCenterPositionOfDiceControllers;
            _uiDiceManagersView.CommandPointsFullViewAnimator.OnShowAnimationCompleted += FixCenterPositionOfDiceControllers;

            _uiDiceManagersView.ShowHideFullCpViewAnimator.OnHideAnimationCompleted += FixCenterPositionOfDiceControllers;
            _uiDiceManagersView.ShowHideFullCpViewAnimator.OnShowAnimationCompleted += FixCenterPositionOfDiceControllers;
        }

        /// <summary>
        /// Removes exactly the handlers Initialize added; these lines must change together with
        /// those.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            _uiDiceManagersView.CommandPointsFullViewAnimator.OnHideAnimationCompleted -= FixCenterPositionOfDiceControllers;
            _uiDiceManagersView.CommandPointsFullViewAnimator.OnShowAnimationCompleted -= FixCenterPositionOfDiceControllers;

            _uiDiceManagersView.ShowHideFullCpViewAnimator.OnHideAnimationCompleted -= FixCenterPositionOfDiceControllers;
            _uiDiceManagersView.ShowHideFullCpViewAnimator.OnShowAnimationCompleted -= FixCenterPositionOfDiceControllers;
        }

        protected override void AddSlot(int slotIndex) {
            base.AddSlot(slotIndex);
            // Fired after the base has updated the slots, so listeners see the new layout.
            OnSlotAdded?.Invoke(slotIndex);
        }

        protected override void RemoveSlot(int slotIndex) {
            base.RemoveSlot(slotIndex);
            OnSlotRemoved?.Invoke(slotIndex);
        }

        /// <summary>
        /// Adds value to the die's current value; a negative value lowers it. For example, a 3 with
        /// value 2 becomes 5.
        /// </summary>
        public void IncrementDiceValue(UI_DiceSlot diceSlot, int value) {
            var diceController = diceSlot.GetDiceController();
            diceController.SetValue(diceController.DiceValue + value, false);
        }

        /// <summary>
        /// With a null filter, every die in the free pool is highlighted.
        /// </summary>
        public void HighlightDiceSlotsWithSpecificValueOnDice(Predicate<HBDDiceData> filter = null) {
            if(filter == null) filter = new Predicate<HBDDiceData>(NoFilter);

            // The indexes are positions in FreeDicePoolData, and each one is mapped to its UI slot
            // by GetSlotForDiceIndex.
            var diceSlotsIndexToHighlight = _combatFsm.CombatData.FreeDicePoolData.FindAllIndex(filter);
            var diceSlotsToHighlight = new UI_DiceSlot[diceSlotsIndexToHighlight.Count];

            for(var i = 0; i < diceSlotsIndexToHighlight.Count; i++) {
                diceSlotsToHighlight[i] = GetSlotForDiceIndex(diceSlotsIndexToHighlight[i]);
                diceSlotsToHighlight[i].HighlightSlot();
            }
        }

        public void RefreshView() {
            RefreshView(_combatFsm.CombatData.FreeDicePoolData);
        }

        /// <summary>
        /// Show and Hide control only whether the button is visible; HighlightEndAssign controls
        /// its animation.
        /// </summary>
        public void EnableEndAssign(bool isEnable) {
            if(isEnable)
                _uiEndAssignButton.Show();
            else
                _uiEndAssignButton.Hide();
        }

        public void HighlightEndAssign(bool isEnable) {
            if(isEnable)
                _uiEndAssignButton.ApplyAnimation();
            else
                _uiEndAssignButton.StopAnimation();
        }
    }
}
