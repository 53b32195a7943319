using System.Collections;
using Spine.Unity.Examples;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Utils;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    /// <summary>
    /// Show and hide run as animations that must not overlap. A request made mid-animation is
    /// stored and replayed when the current animation ends, and only the latest request is kept.
    /// </summary>
    public class UI_UndoButton : GenericButton
    {
        [Inject] UI_FreeDicePool _uiFreeDicePool;

        [SerializeField] private Animator _animator;

        private const string _hideAnimationName = "button-hide";
        private const string _showAnimationName = "button-show";

        private bool _isDuringAnimation;
        private bool _isAttemptingToShow;
        private bool _isAttemptingToHide;

        /// <summary>
        /// This starts as true so that the Hide call in Initialize actually runs and plays the hide
        /// animation.
        /// </summary>
        private bool _isShown = true;

        public override void Initialize()
        {
            base.Initialize();
            
            _uiFreeDicePool.OnSlotAdded += OnSlotAdded;
            var _animationStateHook = _animator.GetComponent<AnimationEventsReceiver>();
            _animationStateHook.OnAnimationEnd += OnAnimationCompleted;
            Hide();
        }

        private void OnSlotAdded(int slotIndex)
        {
            // Keeps the button drawn above any dice slot that was just added to the free pool.
            transform.SetAsLastSibling();
        }
        
        public override void Show()
        {
            if (_isShown)
            {
                return;
            }

            // The flags are mutually exclusive, so the newest request overrides a pending one.
            if (_isDuringAnimation)
            {
                _isAttemptingToShow = true;
                _isAttemptingToHide = false;
                return;
            }

            _isShown = true;
            _isDuringAnimation = true;
            base.Show();
            _animator.SetTrigger("appear");
            StartCoroutine(ResetTrigger("appear"));
        }

        public override void Hide()
        {
            if (!_isShown)
            {
                return;
            }

            if (_isDuringAnimation)
            {
                _isAttemptingToShow = false;
                _isAttemptingToHide = true;
                return;
            }
            _isShown = false;
            _isDuringAnimation = true;
            _animator.SetTrigger("hide");
            StartCoroutine(ResetTrigger("hide"));
        }

        public void SetEnable(bool newState)
        {
            _button.interactable = newState;
        }
        
        void ClearUpAttemptingAnimationCache()
        {
            _isAttemptingToShow = false;
            _isAttemptingToHide = false;
        }

        /// <summary>
        /// A pending opposite request is replayed once the finishing animation has cleared the busy
        /// flag. The GameObject is deactivated only when a hide finishes with no show pending.
        /// </summary>
        void OnAnimationCompleted(string animationName)
        {
            _isDuringAnimation = false;
            if (animationName == _showAnimationName && _isAttemptingToHide)
            {
                ClearUpAttemptingAnimationCache();
                Hide();
            }
            else if (animationName == _hideAnimationName)
            {
                if (_isAttemptingToShow)
                {
                    ClearUpAttemptingAnimationCache();
                    Show();
                }
                else
                {
                    base.Hide();
                }
            }
            
            ClearUpAttemptingAnimationCache();
        }

        /// <summary>
        /// Clears the trigger after half a second so that a trigger left unconsumed cannot fire a
        /// second transition later.
        /// </summary>
        IEnumerator ResetTrigger(string triggerName)
        {
            yield return new WaitForSeconds(0.5f);
            _animator.ResetTrigger(triggerName);
        }

        public void Update()
        {
#if UNITY_EDITOR
            if (Input.GetKeyUp(KeyCode.A))
            {
                Show();
            }
            else if (Input.GetKeyUp(KeyCode.S))
            {
                Hide();
            }
#endif
        }
    }
}
