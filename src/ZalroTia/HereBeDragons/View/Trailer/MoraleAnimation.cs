/*
 * Plays a one-shot moraleUp animation on the Spine skeleton of the same GameObject after a delay,
 * then invokes an optional callback when it completes. The skeleton is fetched in Awake, so PlayUp
 * must be called after this component has woken.
 */
using System;
using Spine;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class MoraleAnimation : MonoBehaviour
    {
        private Spine.Unity.SkeletonAnimation _skeletonAnimation;
        private Action _onUpComplete;
        
        public void Awake()
        {
            _skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        }

        public void Start()
        {
            
        }

        public void PlayUp(float delay, Action onUpComplete = null)
        {
            // Each call replaces the stored callback, and a call without one clears it so the
            // later completion invokes nothing.
            _onUpComplete = onUpComplete;
            TrackEntry trackEntry = _skeletonAnimation.AnimationState.SetAnimation(0, "moraleUp", false);
            trackEntry.delay = delay;
            trackEntry.Complete += OnCompleteAnimation;
        }

        public void OnCompleteAnimation(TrackEntry trackEntry)
        {
            _onUpComplete?.Invoke();
        }
    }
}
