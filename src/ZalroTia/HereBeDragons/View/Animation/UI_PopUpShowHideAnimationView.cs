/*
 * Slides a panel between cached show and hide anchored positions and fades optional overlay images
 * in or out in step with it. The duration is drawn at random between the minimum and maximum
 * configured in the base class. Show and Hide skip repeated calls, and a non-animated call snaps
 * to the position and invokes the completion callback at once. PlayAnimation keeps
 * IsDuringAnimation set and the callback pending until the move tween completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Animation
{
    public class UI_PopUpShowHideAnimationView : UI_ShowHideAnimationView
    {
        /// <summary>
        /// Images faded to full alpha on show and to zero alpha on hide.
        /// </summary>
        [SerializeField]
        private List<Image> _overlays = new List<Image>();
        protected Vector3 _showPositionLocalVector;
        protected Vector3 _hidePositionLocalVector;
        private Action _onAnimationEnded;

        /// <summary>
        /// True from the start of a move tween until its completion handler runs.
        /// </summary>
        public bool IsDuringAnimation { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            // Positions are read only once, here, so moving the ShowPosition or HidePosition
            // targets later has no effect. Without a HidePosition, the panel's own anchored
            // position at initialization becomes the hide position.
            _showPositionLocalVector = ShowPosition.anchoredPosition;
            _hidePositionLocalVector = HidePosition != null ? HidePosition.anchoredPosition : _rectTransform.anchoredPosition;
        }

        public override void Show(bool isAnimated = true)
        {
            if (IsShow)
            {
                return;
            }

            base.Show(isAnimated);

            if (isAnimated)
            {
                // One random duration is shared by the move and the overlay fades so they end
                // together; UnityEngine.Random.Range for floats includes both ends, e.g. 0.3 to
                // 0.5 seconds with the defaults.
                float time = UnityEngine.Random.Range(ShowAnimationTimeMin, ShowAnimationTimeMax);
                PlayAnimation(_showPositionLocalVector, time, ShowTweenType, OnShowAnimationCompleted);

                for (int i = 0; i < _overlays.Count; i++)
                {
                    AnimateOverlay(_overlays[i], time, true);
                }
            }
            else
            {
                // The snap path starts no tween, so IsDuringAnimation is left unchanged.
                _rectTransform.anchoredPosition = (Vector2)_showPositionLocalVector;
                
                if (OnShowAnimationCompleted != null)
                {
                    OnShowAnimationCompleted.Invoke();
                }
            }
        }

        public override void Hide(bool isAnimated = true)
        {
            if (!IsShow)
            {
                return;
            }

            base.Hide(isAnimated);

            if (isAnimated)
            {
                float time = UnityEngine.Random.Range(HideAnimationTimeMin, HideAnimationTimeMax);
                PlayAnimation(_hidePositionLocalVector, time, HideTweenType, OnHideAnimationCompleted);

                for (int i = 0; i < _overlays.Count; i++)
                {
                    AnimateOverlay(_overlays[i], time, false);
                }
            }
            else
            {
                _rectTransform.anchoredPosition = (Vector2)_hidePositionLocalVector;
                
                if (OnHideAnimationCompleted != null)
                {
                    OnHideAnimationCompleted.Invoke();
                }
            }
        }

        private void AnimateOverlay(Image overlay, float animationTime, bool show)
        {
            // Fades from 0 to 1 on show and from 1 to 0 on hide, whatever the overlay's current
            // alpha.
            int startValue = show ? 0 : 1;
            int endValue = show ? 1 : 0;
            LeanTween.value(overlay.gameObject, startValue, endValue, animationTime)
                .setOnUpdate((float val) =>
                {
                    // Only alpha changes; the red, green and blue channels are kept.
                    overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, val);
                });
        }

        protected void PlayAnimation(Vector3 toVector, float animationTime, LeanTweenType animationTweenType, Action onAnimationCompleted)
        {
            IsDuringAnimation = true;
            // Stored so OnAnimationCompleted can invoke it when the move ends and then clear it.
            _onAnimationEnded = onAnimationCompleted;
            // The move works on anchoredPosition, the same value the snap path sets.
            LeanTween.move(_rectTransform, new Vector3(toVector.x, toVector.y, _rectTransform.anchoredPosition3D.z), animationTime)
                .setEase(animationTweenType)
                .setLoopOnce()
                .setOnComplete(OnAnimationCompleted);
        }

        private void OnAnimationCompleted()
        {
            IsDuringAnimation = false;
            if (_onAnimationEnded != null)
            {
                _onAnimationEnded.Invoke();
                // Cleared after invoking, so a later completion does not run it again.
                _onAnimationEnded = null;
            }
        }
    }
}
