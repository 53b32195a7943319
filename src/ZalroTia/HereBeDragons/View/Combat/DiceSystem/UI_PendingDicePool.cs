/*
 * Holds the view of the pending dice pool: a localized title, a show/hide animated renderer and a
 * horizontal row of slots. Dice controllers are recentred whenever the show or hide animation
 * completes. RefreshView redraws from the combat data's pending pool. When the slot count has
 * changed, it resizes the slots first, waits until the end of the frame, then fills them and
 * freezes every dice controller. ResolveVisibility shows the pool only while some slot holds a
 * dice controller.
 */
using System;
using System.Collections;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Animation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_PendingDicePool : UI_DicePool{

        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [SerializeField] private GameObject _renderer;
        [SerializeField] private TextMeshProUGUI _title;
        private UI_ShowHideAnimationView _uiShowHideAnimationView;
        private HorizontalLayoutGroup _horizontalLayoutGroup;

        public override void Initialize() {
            // Components are looked up first; the listener registration and BuildSlots below
            // depend on them.
            _uiShowHideAnimationView = _renderer.GetComponent<UI_ShowHideAnimationView>();
            _horizontalLayoutGroup = tSlotsParent.GetComponent<HorizontalLayoutGroup>();
            
            _title.text = _hbdLocaleManager.GetString("STR_PendingPool", true);
            // Passing false hides the pool at start instead of playing the hide animation.
            _uiShowHideAnimationView.Hide(false);

            AddListenerOnShowAnimationCompleted(FixCenterPositionOfDiceControllers);
            AddListenerOnHideAnimationCompleted(FixCenterPositionOfDiceControllers);

            // The base runs last, after this class's own setup.
            base.Initialize();
        }
        
        public virtual void Show() {
            _uiShowHideAnimationView.Show(true);
        }

        public virtual void Hide() {
            _uiShowHideAnimationView.Hide(true);
        }

        public void AddListenerOnShowAnimationCompleted(Action onShowAnimationCompleted) {
            _uiShowHideAnimationView.OnShowAnimationCompleted += onShowAnimationCompleted;
        }
        
        public void RemoveListenerOnShowAnimationCompleted(Action onShowAnimationCompleted) {
            _uiShowHideAnimationView.OnShowAnimationCompleted -= onShowAnimationCompleted;
        }
        
        public void AddListenerOnHideAnimationCompleted(Action onHideAnimationCompleted) {
            _uiShowHideAnimationView.OnHideAnimationCompleted += onHideAnimationCompleted;
        }
        
        public void RemoveListenerOnHideAnimationCompleted(Action onHideAnimationCompleted) {
            _uiShowHideAnimationView.OnHideAnimationCompleted -= onHideAnimationCompleted;
        }

        protected override void BuildSlots() {
            // Two or more slots are centred; zero or one slot is right-aligned.
            _horizontalLayoutGroup.childAlignment = _slotsCount > 1 ? TextAnchor.MiddleCenter : TextAnchor.MiddleRight;
            base.BuildSlots();
        }

        /// <summary>
        /// Shows the pool as soon as one slot holds a dice controller. With no slots, or only empty
        /// slots, it hides.
        /// </summary>
        public void ResolveVisibility() {
            UI_DiceController diceController = null;
            for(int i = 0; i < SlotsCount; i++) {
                diceController = GetDiceControllerForDiceIndex(i);
                if(diceController != null) {
                    Show();

                    return;
                }
            }

            Hide();
        }

        /// <summary>
        /// Runs as a coroutine. The wait between resizing and filling gives the new slots one frame
        /// before RefreshView fills them.
        /// </summary>
        private IEnumerator RefreshDiceSlots() {
            SetSlotsCount(_combatFsm.CombatData.PendingDicePool.Count);

            yield return new WaitForEndOfFrame();
            RefreshView(_combatFsm.CombatData.PendingDicePool);

            // Only this path freezes the dice. An equal-count refresh leaves their frozen state as
            // it is.
            FreezeAllDiceControllers(true);
        }

        public void RefreshView() {
            // A changed count needs the coroutine path, which applies a frame later; an equal
            // count refreshes in the same call.
            if(SlotsCount != _combatFsm.CombatData.PendingDicePool.Count)
                StartCoroutine(RefreshDiceSlots());
            else
                RefreshView(_combatFsm.CombatData.PendingDicePool);
        }
    }
}
