/*
 * Tracks whether action tooltips may show: dragging a die turns them off and dropping it turns
 * them back on, through the injected movement detector's events. Handlers are added in Start and
 * removed in OnDestroy, so injection must finish before Start.
 */
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_ActionToolTipsController : MonoBehaviour
    {
        private bool _isToolTipEnabled = true;

        [Inject]
        private UI_DiceMovementDetector _uiDiceMovementDetector;

        public bool IsToolTipEnabled => _isToolTipEnabled;

        public void Start()
        {
            _uiDiceMovementDetector.OnDiceControllerDrag += OnDiceDrag;
            _uiDiceMovementDetector.OnDiceControllerDrop += OnDiceDrop;
        }

        public void OnDestroy()
        {
            _uiDiceMovementDetector.OnDiceControllerDrag -= OnDiceDrag;
            _uiDiceMovementDetector.OnDiceControllerDrop -= OnDiceDrop;
        }

        /// <summary>
        /// An explicit setting lasts only until the next drag or drop event overwrites it.
        /// </summary>
        public void ChangeTooltipAbility(bool isToolTipEnabled)
        {
            _isToolTipEnabled = isToolTipEnabled;
        }

        private void OnDiceDrop(UI_DiceController uiDiceController)
        {
            _isToolTipEnabled = true;
        }

        private void OnDiceDrag(UI_DiceController uiDiceController)
        {
            _isToolTipEnabled = false;
        }
    }
}
