/*
 * Runs a press-and-hold input on a plunger widget. A press starts the renderer's animation and a
 * timer, and the animation calls back at trigger begin, warm end, trigger end and completion. At
 * trigger end, the share of the trigger window during which the press was still held is passed to
 * the shot callback. Show resets state and plays a sound, and completion hides the widget.
 * AddListener wires the button and sets the callback, and RemoveListener unwires the button.
 * Update advances the timer while the press is held; if the press is released before the trigger
 * begins, Update runs the timer backwards and rewinds the animation.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using Zenject;
using UnityEngine.EventSystems;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger
{
    public class UI_DicePlunger : MonoBehaviour
    {
        public UI_DicePlungerRenderer Renderer;

        [Inject]
        private ProCamera2D _mainCamera;
        
        [Inject]
        private DiceRollingManager _diceRollingManager;
        
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        
        /// <summary>
        /// Receives the held-time ratio computed in OnTriggerEnd.
        /// </summary>
        private Action<float> _shotAction;
        private bool _isClicking; 
        private bool _isTriggerStart;
        private bool _isWarmEnd;
        private float _currentTime;
        private float _triggerBeginTime;
        private float _triggerEndTime;

        private Action _onShowCompleted;

        private bool _isFlashing;
        
        public void Initialize()
        {
            Renderer.Initialize(_mainCamera.GameCamera);
        }
        
        private void ResetData()
        {
            _isClicking = false; 
            _isTriggerStart = false;
            _isWarmEnd = false;
            // All timers are zeroed; a _triggerEndTime of 0 means no release has been recorded
            // yet.
            _currentTime = _triggerBeginTime = _triggerEndTime = 0F;
            
            Renderer.SetDefaultColor();
        }

        public void Show(bool newIsFlashing, Action newOnShowCompleted = null)
        {
            _isFlashing = newIsFlashing;
            _onShowCompleted = newOnShowCompleted;
            
            ResetData(); 
            _hbdAudioManager.PlaySound(SoundAssetID.CherubSkid, false, 0f);
            Renderer.Show(OnShow);
        }

        public void OnShow()
        {
            if (_isFlashing)
            {
                Renderer.StartFlash();
            }

            if (_onShowCompleted != null)
            {
                _onShowCompleted();
            }
        }

        public void Hide()
        {
            _hbdAudioManager.PlaySound(SoundAssetID.CherubSkid2, false, 0f);
            Renderer.Hide();
        }

        public void AddListener(Action<float> onShotAction)
        {
            // Makes the plunger button the EventSystem's selected object.
            EventSystem.current.SetSelectedGameObject(Renderer.Button.gameObject);
            AddShotListener(onShotAction);
            Renderer.Button.OnClickBegin += OnClickBegin;
            Renderer.Button.OnClickEnd += OnClickEnd;
        }

        public void RemoveListener()
        {
            Renderer.Button.OnClickBegin -= OnClickBegin;
            Renderer.Button.OnClickEnd -= OnClickEnd;
        }

        public void AddShotListener(Action<float> onShotAction)
        {
            _shotAction = onShotAction;
        }

        /// <summary>
        /// Starts a press without pointer input; if no release follows, OnTriggerEnd sees the press
        /// still held and reports a ratio of 1.
        /// </summary>
        public void Run()
        {
            OnClickBegin();
        }

        private void OnClickBegin()
        {
            if (_isFlashing)
            {
                Renderer.StopFlash();
            }
            
            _isClicking = true;
            Renderer.StartAnimation(OnAnimationComplete, OnTriggerBegin, OnTriggerEnd, OnWarmEnd);
            _currentTime = 0F;
        }

        /// <summary>
        /// A release after the trigger began records its time once. A release before the trigger
        /// began restarts the flash, and Update then rewinds the animation.
        /// </summary>
        private void OnClickEnd()
        {
            _isClicking = false;
            
            if (_isTriggerStart)
            {
                // Keeps the first release; a later release does not overwrite it.
                if (Mathf.Approximately(_triggerEndTime, 0F))
                {
                    _triggerEndTime = _currentTime;
                }
            }
            else
            {
                if (_isFlashing)
                {
                    Renderer.StartFlash();
                }
            }
        }

        private void OnTriggerBegin()
        {
            _hbdAudioManager.PlaySound(SoundAssetID.CherubInflate, false, 0f);
            _triggerBeginTime = _currentTime;
            _triggerEndTime = 0;
            _isTriggerStart = true;
        }

        private void OnTriggerEnd()
        {
            if (_isClicking && Mathf.Approximately(_triggerEndTime, 0F))
            {
                _triggerEndTime = _currentTime;
            }

            // Share of the trigger window during which the press was held. For example, trigger
            // begins at 1.0 s, release at 1.3 s and trigger ends at 1.5 s give (1.3 - 1.0) / (1.5
            // - 1.0) = 0.6; holding through to the end gives 1.
            float staminaMod = (_triggerEndTime - _triggerBeginTime) / (_currentTime - _triggerBeginTime);
            if (_shotAction != null)
            {
                if (ProCamera2DShake.Instance != null)
                {
                    ProCamera2DShake.Instance.Shake(ProCamera2DShake.Instance.ShakePresets[3]);
                }

                _shotAction(staminaMod);
            }
        }

        private void OnWarmEnd()
        {
            _isWarmEnd = true;
        }

        private void OnAnimationComplete()
        {
            Hide();
        }

        /// <summary>
        /// The timer only moves while held, or while it is above 0 after a release.
        /// </summary>
        private void Update()
        {
            if (_isClicking)
            {
                _currentTime += Time.deltaTime;

                if (_isTriggerStart && !_isWarmEnd)
                {
                    Renderer.ChangeWarmColor(true);
                }
                else if (_isWarmEnd)
                {
                    Renderer.ChangeBlowColor(true);
                }
            }
            else if(_currentTime > 0F)
            {
                // Released before the trigger: the timer and animation rewind toward the start and
                // the warm colour is cleared. Once the trigger has started, time keeps running so
                // OnTriggerEnd measures the full window.
                if (!_isTriggerStart)
                {
                    _currentTime -= Time.deltaTime;
                    Renderer.ReverseAnimation(_currentTime);
                    Renderer.ChangeWarmColor(false);
                }
                else
                {
                    _currentTime += Time.deltaTime;
                }
            }
        }
    }
}
