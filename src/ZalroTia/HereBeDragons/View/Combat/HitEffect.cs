/*
 * Plays the Explosion animation through the HBDAnimation and SkeletonAnimation components on the
 * same object. When that animation finishes, it passes itself to the caller's callback. Awake
 * caches both components, so PlaySequence must not run before Awake.
 */
using System;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Animation;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class HitEffect: MonoBehaviour
    {
        private SkeletonAnimation   _skeletonAnimation;
        private HBDAnimation        _hbdAnimation;

        private Action<HitEffect> _onEffectSequenceCompleted;


        private void Awake()
        {
            _skeletonAnimation = GetComponent<SkeletonAnimation>();
            _hbdAnimation = GetComponent<HBDAnimation>();
        }

        public void PlaySequence(Action<HitEffect> newOnEffectSequenceCompleted, float delay = 0)
        {
            // Only the latest callback is kept, so calling again before the animation ends
            // replaces the earlier listener.
            _onEffectSequenceCompleted = newOnEffectSequenceCompleted;
            _hbdAnimation.PlayAnimation(AnimationType.Explosion, _skeletonAnimation, AnimationCompleted, delay);
        }

        private void AnimationCompleted(int animationId)
        {
            if (_onEffectSequenceCompleted != null) { _onEffectSequenceCompleted(this); }
        }
    }
}
