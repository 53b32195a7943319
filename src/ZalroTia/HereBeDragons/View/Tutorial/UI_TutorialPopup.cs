// Tutorial hint of the combat's scenario flow: a localized text placed on the screen, with an optional
// pointer at what it talks about and, when the player has to read it first, a button that closes it.
using System;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Tutorial
{
    public class UI_TutorialPopup : MonoBehaviour
    {
        #region Fields

        [Inject] private HBDLocaleManager _hbdLocaleManager;

        public GameObject Renderer;
        public RectTransform Window;
        public TextMeshProUGUI Label;
        public RectTransform Pointer;
        public GenericButton CloseButton;

        private Action _onClosed;

        public bool IsOpen { get; private set; }

        #endregion

        #region Methods

        public void Start()
        {
            CloseButton.SetButtonClickListener(OnCloseButtonClicked);
            if (!IsOpen)
            {
                Renderer.SetActive(false);
            }
        }

        /// <summary>
        /// Without the close button the popup stays until Close is called, and onClosed is not used.
        /// </summary>
        public void Open(TutorialPopupData tutorialPopupData, bool isCloseButtonShown, Action onClosed)
        {
            IsOpen = true;
            _onClosed = onClosed;
            Renderer.SetActive(true);
            Label.text = _hbdLocaleManager.GetString(tutorialPopupData.Text);
            Window.anchoredPosition = tutorialPopupData.Position;

            // No pointer data means the hint points at nothing.
            PointerData pointerData = tutorialPopupData.PointerData;
            Pointer.gameObject.SetActive(pointerData != null);
            if (pointerData != null)
            {
                Pointer.anchoredPosition = pointerData.Position;
                Pointer.localEulerAngles = new Vector3(0, 0, pointerData.Angle);
                Pointer.localScale = new Vector3(pointerData.Scale.x, pointerData.Scale.y, 1);
            }

            if (isCloseButtonShown)
            {
                CloseButton.Show();
            }
            else
            {
                CloseButton.Hide();
            }
        }

        public void Close()
        {
            IsOpen = false;
            _onClosed = null;
            Renderer.SetActive(false);
        }

        /// <summary>
        /// The callback is taken before closing, so it may open the next hint.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            Action onClosed = _onClosed;
            Close();
            if (onClosed != null)
            {
                onClosed();
            }
        }

        #endregion
    }
}
