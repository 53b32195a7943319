// The generic message popup: a title and a message, answered with accept or cancel.
using System;
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class Popup : BasePopup, IPopuble
    {
        [SerializeField]
        protected TMP_Text _title;
        [SerializeField]
        protected TMP_Text _label;
        [SerializeField]
        private GenericButton _acceptButton;

        private Action _acceptCallback;
        private Action _cancelCallback;

        protected override void Initialize()
        {
            base.Initialize();
            _acceptButton.SetButtonClickListener(Accept);
        }

        /// <summary>
        /// A question offers accept and cancel, a message or a warning only accept, an
        /// uninteractive popup neither.
        /// </summary>
        public void Open(PopupData popupData, Action acceptCallback = null, Action cancelCallback = null)
        {
            _title.text = popupData.Title;
            _label.text = popupData.Message;
            _acceptCallback = acceptCallback;
            _cancelCallback = cancelCallback;

            if (popupData.Type == PopupType.Uninteractive)
            {
                _acceptButton.Hide();
            }
            else
            {
                _acceptButton.Show();
            }

            if (popupData.Type == PopupType.Question)
            {
                _cancelButton.Show();
            }
            else
            {
                _cancelButton.Hide();
            }

            Open();
        }

        /// <summary>
        /// The callbacks are cleared before the popup closes, so each answer runs once.
        /// </summary>
        private void Accept()
        {
            Action acceptCallback = _acceptCallback;
            _acceptCallback = null;
            _cancelCallback = null;
            Close();
            if (acceptCallback != null)
            {
                acceptCallback();
            }
        }

        protected override void Cancel()
        {
            Action cancelCallback = _cancelCallback;
            _acceptCallback = null;
            _cancelCallback = null;
            base.Cancel();
            if (cancelCallback != null)
            {
                cancelCallback();
            }
        }
    }
}
