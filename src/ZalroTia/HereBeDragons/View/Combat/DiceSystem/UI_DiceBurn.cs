/*
 * Plays the explosion animation on this object's SkeletonGraphic through its HBDAnimation
 * component, handing the caller's callback on; both components are cached in Awake, so
 * PlayExplosiveSequence must come after Awake.
 */
using System;
using ZalroTia.HereBeDragons.View.Animation;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceBurn : MonoBehaviour
    {
        private SkeletonGraphic        _skeletonAnimation;
        private HBDAnimation           _hbdAnimation;
    
        private void Awake()
        {
            _skeletonAnimation = GetComponent<SkeletonGraphic>();
            _hbdAnimation = GetComponent<HBDAnimation>();
        }
    
        public void PlayExplosiveSequence(Action<int> newOnExplosiveSequenceCompleted)
        {
            _hbdAnimation.PlayAnimation(Data.Animation.AnimationType.Explosion, _skeletonAnimation, newOnExplosiveSequenceCompleted);
        }
    }
}
