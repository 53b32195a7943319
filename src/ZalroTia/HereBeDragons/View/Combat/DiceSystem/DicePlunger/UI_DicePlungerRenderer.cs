/*
 * Drives a Spine cherub on a UI canvas. LeanTween slides and tilts it in and out, it plays an
 * attack animation whose named Spine events reach caller callbacks, and its body slots can be
 * tinted. Show runs a rotate tween and a move tween together, then switches to idle and calls back
 * once both finish; Hide plays the mirror motion. StartAnimation stores four callbacks, which
 * OnTriggerEvent and OnAnimationComplete consume and clear; ReverseAnimation freezes that attack
 * track at a chosen time and mutes its events. The colour methods nudge slot channels in small
 * steps from a default captured in Start, and StartFlash pulses the material's fill property.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Animation;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger
{
    public class UI_DicePlungerRenderer : MonoBehaviour
    {
        /// <summary>
        /// Slots that the colour methods tint. Start reads the first entry as the source of the
        /// default colour, so that entry must name a slot whose colour is the intended default.
        /// </summary>
        private static string[] _cherubinBody = new string[] { "angel_torsoBottom", "angel_torsoTop", "angel_head", "angel_ear", "angel_mouth1", "angel_nose", "angel_leftArm", "angel_leftForearm", "angel_leftHand", "angel_rightArm", "angel_rightForearm", "angel_rightHand", "angel_cheek", "angel_cheekBack" };

        [SerializeField] private SkeletonGraphic _skeletonAnimation;
        [SerializeField] private HBDAnimation _hbdAnimation;
        [SerializeField] private Material _pulseMaterial;

        [Inject] private TweenAnimationsUtils _tweenAnimationsUtils;

        public UI_DicePlungerButton Button;
        public Transform BlowPosition;

        private bool _isReversed;
        private Vector3 _destinationPosition;
        private Vector3 _sourcePosition;
        private TrackEntry _trackEntry;
        private Action _onAnimationComplete;
        private Action _onTriggerBegin;
        private Action _onTriggerEnd;
        private Action _onWarmEnd;
        private Color _defaultColor;
        private Action _onShowCompleted;

        /// <summary>
        /// Number of Show tweens still running. Show sets it to 2 and each completion handler
        /// decrements it, so OnShowCompleted runs once, when the second tween finishes, whichever
        /// order they end in.
        /// </summary>
        private int _animationCount = 0;

        private const float ShowTime = 0.5f;
        private const float HideTime = 0.5f;
        private const float RotateTime = 0.5f;
        private const float RotateLevel = 20f;
        private const string TriggerBeginEventName = "begin";
        private const string WarmEndEventName = "warmEnd";
        private const string TriggerEndEventName = "end";
        private const float ColorStep = 0.01f;

        private void Awake()
        {
            // Starts with the fill phase at 0 so no flash shows until StartFlash is called.
            _skeletonAnimation.material.SetFloat("_FillPhase", 0f);
        }

        private void Start()
        {
            var slot = _skeletonAnimation.Skeleton.FindSlot(_cherubinBody[0]);
            // Only the first slot's colour is read. SetDefaultColor later copies its r, g and b
            // onto every listed slot.
            _defaultColor = new Color(slot.r, slot.g, slot.b, slot.a);
        }

        /// <summary>
        /// Captures positions from the current transform, so call this while the skeleton is at its
        /// resting place and before Show. The destination is 12 world units left in x, e.g. x 5
        /// becomes -7.
        /// </summary>
        public void Initialize(Camera camera)
        {
            _sourcePosition = new Vector3(_skeletonAnimation.transform.position.x, _skeletonAnimation.transform.position.y, _skeletonAnimation.transform.position.z);
            _destinationPosition = new Vector3(_skeletonAnimation.transform.position.x - 12f, _skeletonAnimation.transform.position.y, _skeletonAnimation.transform.position.z);
        }

        public void Show(Action newOnShowCompleted)
        {
            _onShowCompleted = newOnShowCompleted;
            _animationCount = 2;
            // Both tweens share ShowTime but complete through separate handlers, and
            // _animationCount joins them.
            LeanTween.rotateAroundLocal(_skeletonAnimation.gameObject, Vector3.forward, RotateLevel, ShowTime).setEaseOutCirc().setOnComplete(OnRotateCompleted);
            LeanTween.move(_skeletonAnimation.gameObject, _destinationPosition, ShowTime).setEaseOutCirc().setOnComplete(OnMoveCompleted);
        }

        public void OnRotateCompleted()
        {
            _animationCount--;
            // After the 20-degree forward tilt, the skeleton tilts back by the same amount with an
            // elastic ease and ends upright. This is started whether or not the move has finished
            // yet.
            LeanTween.rotateAroundLocal(_skeletonAnimation.gameObject, Vector3.back, RotateLevel, HideTime).setEaseOutElastic();
            if (_animationCount == 0) OnShowCompleted();

        }

        public void OnMoveCompleted()
        {
            _animationCount--;
            if (_animationCount == 0) OnShowCompleted();
        }

        public void OnShowCompleted()
        {
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation);
            _onShowCompleted?.Invoke();
        }

        public void Hide()
        {
            // Tilts back 20 degrees while moving to the captured source position, and OnHide then
            // tilts forward 20, so the pair nets zero rotation. The move tween has no completion
            // callback.
            LeanTween.rotateAroundLocal(_skeletonAnimation.gameObject, Vector3.back, RotateLevel, HideTime).setEaseOutCirc().setOnComplete(OnHide);
            LeanTween.move(_skeletonAnimation.gameObject, _sourcePosition, HideTime).setEaseInCirc();
        }

        public void OnHide()
        {
            LeanTween.rotateAroundLocal(_skeletonAnimation.gameObject, Vector3.forward, RotateLevel, HideTime).setEaseOutElastic();
        }

        /// <summary>
        /// Returns the world position of BlowPosition, not the stored _sourcePosition.
        /// </summary>
        public Vector3 PlungerSourcePosition()
        {
            return BlowPosition.position;
        }

        public void StartAnimation(Action newOnAnimationComplete, Action newOnTriggerBegin, Action newOnTriggerEnd, Action newOnWarmEnd)
        {
            // Clears the flag left by ReverseAnimation so events from this new attack run reach
            // the callbacks again.
            _isReversed = false;
            _onTriggerBegin = newOnTriggerBegin;
            _onTriggerEnd = newOnTriggerEnd;
            _onWarmEnd = newOnWarmEnd;
            _onAnimationComplete = newOnAnimationComplete;


            var animIndex = _hbdAnimation.PlayAnimation(AnimationType.Attack, _skeletonAnimation, OnAnimationComplete, onEvent : OnTriggerEvent);
            // Kept for ReverseAnimation, which relies on StartAnimation having set it first.
            _trackEntry = _hbdAnimation.GetTrackEntry(animIndex);
        }

        /// <summary>
        /// Invokes the completion callback, then clears all four callbacks so later events or
        /// completions do nothing until StartAnimation is called again.
        /// </summary>
        private void OnAnimationComplete(int animationId)
        {
            _onAnimationComplete?.Invoke();
            _onTriggerBegin = null;
            _onTriggerEnd = null;
            _onWarmEnd = null;
            _onAnimationComplete = null;
        }

        private void OnTriggerEvent(int animationId, Spine.Event e)
        {
            if (_isReversed)
                return;

            // Events are matched by their data name against the three constants, and any other
            // name is ignored.
            if (e == null || e.data == null) return;

            if (e.data.Name == TriggerBeginEventName)
            {
                _onTriggerBegin?.Invoke();
            }
            else if (e.data.Name == TriggerEndEventName)
            {
                _onTriggerEnd?.Invoke();
            }
            else if (e.data.Name == WarmEndEventName)
            {
                _onWarmEnd?.Invoke();
            }
        }

        /// <summary>
        /// A timeScale of 0 stops the track advancing, trackTime jumps to targetTime, and Apply
        /// poses the skeleton immediately. Setting _isReversed keeps any events this seek raises
        /// away from the callbacks.
        /// </summary>
        public void ReverseAnimation(float targetTime)
        {
            _isReversed = true;
            _trackEntry.trackLast = 0f;
            _trackEntry.timeScale = 0f;
            _trackEntry.trackTime = targetTime;
            _skeletonAnimation.AnimationState.Apply(_skeletonAnimation.Skeleton);
        }

        /// <summary>
        /// Restores r, g and b of each listed slot to the colour captured in Start. Alpha is left
        /// unchanged.
        /// </summary>
        public void SetDefaultColor()
        {
            for (int i = 0; i < _cherubinBody.Length; ++i)
            {
                var slot = _skeletonAnimation.Skeleton.FindSlot(_cherubinBody[i]);

                slot.r = _defaultColor.r;
                slot.g = _defaultColor.g;
                slot.b = _defaultColor.b;
            }
        }

        /// <summary>
        /// With isIncrease true, each call lowers green and blue by 0.01, leaving red, which shifts
        /// the tint toward red; false raises them instead. Each channel is clamped to 0..1, e.g. g
        /// 0.005 - 0.01 = -0.005 becomes 0.
        /// </summary>
        public void ChangeWarmColor(bool isIncrease)
        {
            float dir = -1;
            if (!isIncrease)
                dir = 1;

            for (int i = 0; i < _cherubinBody.Length; ++i)
            {
                var slot = _skeletonAnimation.Skeleton.FindSlot(_cherubinBody[i]);

                slot.g += ColorStep * dir;
                if (slot.g > 1f)
                    slot.g = 1;

                if (slot.g < 0f)
                    slot.g = 0;

                slot.b += ColorStep * dir;
                if (slot.b > 1f)
                    slot.b = 1;

                if (slot.b < 0f)
                    slot.b = 0;
            }
        }

        /// <summary>
        /// With isIncrease true, each call lowers red by 0.01 and raises green by 0.01, because g
        /// -= step * -1. False does the opposite. Blue is untouched, and both channels are clamped
        /// to 0..1.
        /// </summary>
        public void ChangeBlowColor(bool isIncrease)
        {
            float dir = -1;
            if (!isIncrease)
                dir = 1;

            for (int i = 0; i < _cherubinBody.Length; ++i)
            {
                var slot = _skeletonAnimation.Skeleton.FindSlot(_cherubinBody[i]);

                slot.r += ColorStep * dir;
                if (slot.r > 1f)
                    slot.r = 1;

                if (slot.r < 0f)
                    slot.r = 0;

                slot.g -= ColorStep * dir;
                if (slot.g > 1f)
                    slot.g = 1;

                if (slot.g < 0f)
                    slot.g = 0;
            }
        }

        public void StartFlash()
        {
            // Ping-pongs _FillPhase between 0 and the configured range over the configured time,
            // looping until StopFlash cancels it.
            LeanTween.value(gameObject, 0f, _tweenAnimationsUtils.DicePlungerFlashingRange, _tweenAnimationsUtils.DicePlungerFlashingTime).setOnUpdate((float val) =>
            {
                _skeletonAnimation.material.SetFloat("_FillPhase", val);
            }).setLoopPingPong();
        }

        public void StopFlash()
        {
            // Cancels every LeanTween on this component's gameObject, then resets the fill phase
            // so the skeleton is left unflashed rather than frozen mid-pulse.
            LeanTween.cancel(gameObject);
            _skeletonAnimation.material.SetFloat("_FillPhase", 0f);
        }
    }
}
