// A button component: plays its click sound and calls the listeners set on it when pressed.
using System;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class GenericButton : MonoBehaviour
    {
        [Inject]
        protected HBDAudioManager _hbdAudioManager;

        [SerializeField]
        protected Button _button;
        [SerializeField]
        private Image _image;

        /// <summary>
        /// Raised with the new state whenever Enable is called.
        /// </summary>
        public event Action<bool> InteractableChanged;

        public SoundAssetID ClickButtonSound { get; set; } = SoundAssetID.GenericButton;

        public bool IsInteractable => _button.interactable;

        /// <summary>
        /// Listeners may be set before the button is initialized; they are kept apart from the
        /// Button's own click event.
        /// </summary>
        private Action _onButtonClicked;
        private bool _isInitialized;

        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Runs once: later calls (from Start after an explicit call) do nothing.
        /// </summary>
        public virtual void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;
            _button.onClick.AddListener(OnButtonPressed);
        }

        public virtual void OnButtonPressed()
        {
            _hbdAudioManager.PlaySound(ClickButtonSound);
            if (_onButtonClicked != null)
            {
                _onButtonClicked();
            }
        }

        public void SetButtonClickListener(Action listener)
        {
            _onButtonClicked += listener;
        }

        public void UnsetButtonClickListener(Action listener)
        {
            _onButtonClicked -= listener;
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Enable(bool isEnabled)
        {
            _button.interactable = isEnabled;
            if (InteractableChanged != null)
            {
                InteractableChanged(isEnabled);
            }
        }

        public void SetColor(Color normalColor, Color highlightedColor)
        {
            ColorBlock colors = _button.colors;
            colors.normalColor = normalColor;
            colors.highlightedColor = highlightedColor;
            _button.colors = colors;
        }

        public void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }
    }
}
