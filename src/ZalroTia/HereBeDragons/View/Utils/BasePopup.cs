// Base of the popups: opens and closes its renderer with a short scale animation; the cancel
// button closes it.
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class BasePopup : MonoBehaviour
    {
        [SerializeField]
        protected GenericButton _cancelButton;
        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        private float _animationTime = 0.3f;

        public bool IsOpen { get; private set; }

        private bool _isInitialized;

        public void Start()
        {
            if (!_isInitialized)
            {
                Initialize();
            }
        }

        protected virtual void Initialize()
        {
            _isInitialized = true;
            _cancelButton.SetButtonClickListener(Cancel);
        }

        /// <summary>
        /// A popup opened before its Start initializes itself first.
        /// </summary>
        public virtual void Open()
        {
            if (!_isInitialized)
            {
                Initialize();
            }
            IsOpen = true;
            LeanTween.cancel(_renderer);
            _renderer.SetActive(true);
            _renderer.transform.localScale = Vector3.zero;
            LeanTween.scale(_renderer, Vector3.one, _animationTime).setEase(LeanTweenType.easeOutBack).setOnComplete(() => OnAnimationEnded(true));
        }

        /// <summary>
        /// Closing a popup that is not open only hides its renderer, without the animation.
        /// </summary>
        public void Close()
        {
            LeanTween.cancel(_renderer);
            if (!IsOpen)
            {
                _renderer.SetActive(false);
                return;
            }
            IsOpen = false;
            LeanTween.scale(_renderer, Vector3.zero, _animationTime).setEase(LeanTweenType.easeInBack).setOnComplete(() => OnAnimationEnded(false));
        }

        protected virtual void Cancel()
        {
            Close();
        }

        protected virtual void OnAnimationEnded(bool isShown)
        {
            if (!isShown)
            {
                _renderer.SetActive(false);
                _renderer.transform.localScale = Vector3.one;
            }
        }
    }
}
