/*
 * Shows and hides the object by switching it active or inactive after the base class call. It can
 * also fade the alpha of its RectTransform with a one-shot LeanTween that calls back when done.
 */
using System;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
    /*
     NOTE!
     To use this script, the Unity Object with the UI_AppearDisappearShowHideAnimationView must have an Image component.
    */
    public class UI_AppearDisappearShowHideAnimationView : UI_ShowHideAnimationView
    {   
        public override void Show(bool isAnimated = true)
        {
            // Repeated Show calls are ignored while IsShow is true.
            if (IsShow)
            {
                return;
            }

            base.Show(isAnimated);

            gameObject.SetActive(true);
        }

        public override void Hide(bool isAnimated = true)
        {
            if (!IsShow)
            {
                return;
            }

            base.Hide(isAnimated);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Tweens alpha to the given value once over animationTime seconds; as the note above says,
        /// the object needs an Image for the fade to show.
        /// </summary>
        protected void PlayAnimation(float alpha, float animationTime, LeanTweenType animationTweenType, Action onAnimationCompleted)
        {
            LTDescr lt = LeanTween.alpha(_rectTransform, alpha, animationTime);

            lt.setEase(animationTweenType);
            lt.setLoopOnce();
            lt.setOnComplete(onAnimationCompleted);
        }
    }
}
