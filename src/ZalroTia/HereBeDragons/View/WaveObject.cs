// A wave, bubble or stain on the sea, placed by WaveMaker and animated with Spine.
using System;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Animation;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View
{
    public class WaveObject : MonoBehaviour
    {
        public WaveType WaveType;

        [SerializeField]
        private HBDAnimation _hbdAnimation;
        [SerializeField]
        private SkeletonAnimation _skeletonAnimation;

        /// <summary>
        /// Mirrors about half of the waves at random so the sea does not repeat itself, and starts
        /// the idle animation.
        /// </summary>
        public void ApplyWaveStyle()
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                Vector3 scale = transform.localScale;
                transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
            }
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation);
        }

        public void PlayAnimation(AnimationType animationType, float delay, Action onAnimationEnded)
        {
            _hbdAnimation.PlayAnimation(animationType, _skeletonAnimation, animationId => onAnimationEnded(), delay);
        }
    }
}
