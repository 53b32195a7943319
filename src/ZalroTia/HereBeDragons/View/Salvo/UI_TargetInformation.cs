/*
 * Shows a target's value label and runs a hold-to-confirm progress bar. ShowAcceptProgression
 * stores the accept and cancel callbacks and starts the timer. After that, Update calls accept if
 * the mouse is held for the full loading time, or cancel if it is released first.
 */
using System;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Salvo
{
    public class UI_TargetInformation : MonoBehaviour
    {
        /// <summary>
        /// Number of seconds the mouse must be held to accept.
        /// </summary>
        private const float _loadingTime = 1.5f;

        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        protected TextMeshProUGUI _effectValue;
        [SerializeField]
        private Slider _progressBar;
        [FormerlySerializedAs("_cancelButton")]
        [SerializeField]
        private GenericButton _undoButton;
        [SerializeField]
        private GameObject _loaderContainer;

        public GenericButton UndoButton
        {
            get
            {
                return _undoButton;
            }
        }

        private bool _isShowingProgress;
        private float _startTouchingTime;
        private Action _onAccept;
        private Action _onCancel;
        private Action<string> WriteLog;

        /// <summary>
        /// Hides the undo button and the loader until they are requested.
        /// </summary>
        public void Start()
        {
            UndoButton.SetButtonClickListener(OnCancelButtonPressed);
            UndoButton.Hide();
            _loaderContainer.SetActive(false);
        }

        public void OnCancelButtonPressed()
        {
        }

        /// <summary>
        /// Nothing happens unless a progression is running. The hold check runs before the release
        /// check within the same frame.
        /// </summary>
        public void Update()
        {
            if (!_isShowingProgress)
            {
                return;
            }

            if (Input.GetMouseButton(0))
            {
                OnTouchHold();
            }

            if (Input.GetMouseButtonUp(0))
            {
                OnTouchEnded();
            }
        }

        /// <summary>
        /// The time is measured from the ShowAcceptProgression call, not from when the button was
        /// pressed. The bar drains from 1 to 0; for example, 0.75 s gives 0.5.
        /// </summary>
        private void OnTouchHold()
        {
            float timeElapsed = Time.time - _startTouchingTime;
            float percentage = timeElapsed / _loadingTime;

            // Stops the progression before invoking accept, so the callback cannot be triggered
            // twice.
            if (percentage >= 1)
            {
                _progressBar.value = 0f;
                _isShowingProgress = false;
                _onAccept?.Invoke();
                _loaderContainer.SetActive(false);
            }
            else
            {
                _progressBar.value = 1 - percentage;
            }
        }

        /// <summary>
        /// Any release before the time is up cancels the choice and hides the loader.
        /// </summary>
        private void OnTouchEnded()
        {
            _isShowingProgress = false;
            _onCancel?.Invoke();
            _loaderContainer.SetActive(false);
        }

        /// <summary>
        /// Replaces any callbacks from an earlier call. The bar starts full, and timing starts
        /// immediately.
        /// </summary>
        public void ShowAcceptProgression(Action acceptCallback, Action cancelCallback, Action<string> newWriteLog)
        {
            WriteLog = newWriteLog;
            WriteLog("OpenLoader");
            _onAccept = acceptCallback;
            _onCancel = cancelCallback;
            _loaderContainer.SetActive(true);
            _progressBar.value = 1;
            _startTouchingTime = Time.time;
            _isShowingProgress = true;
        }

        public void Close()
        {
            _renderer.SetActive(false);
        }

        /// <summary>
        /// Leaves the existing text unchanged and only updates the undo button and visibility.
        /// </summary>
        public void Open(bool isUndoButtonVisible)
        {
            ChangeUndoButtonVisibility(isUndoButtonVisible);
            _renderer.SetActive(true);
        }

        public void Open(string effectValue, bool isUndoButtonVisible)
        {
            ChangeUndoButtonVisibility(isUndoButtonVisible);
            _effectValue.text = effectValue;
            _renderer.SetActive(true);
        }

        private void ChangeUndoButtonVisibility(bool isUndoButtonVisible)
        {
            if (isUndoButtonVisible)
            {
                UndoButton.Show();
            }
            else
            {
                UndoButton.Hide();
            }
        }
    }
}
