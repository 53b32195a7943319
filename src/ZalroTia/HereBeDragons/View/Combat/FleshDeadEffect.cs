/*
 * Tints the skeleton's explosiveStain slot with the configured Color's red, green and blue when a
 * hit effect completes. It leaves alpha unchanged, then runs the base DeadEffect completion.
 */
using Spine;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class FleshDeadEffect: DeadEffect
    {
        public Color Color;

        private const string slotName = "explosiveStain";
        protected override void OnHitEffectCompleted(HitEffect hitEffect)
        {
            Slot slot = _skeletonAnimation.Skeleton.FindSlot(slotName);
            slot.r = Color.r;
            slot.g = Color.g;
            slot.b = Color.b;

            base.OnHitEffectCompleted(hitEffect);
        }
    }
}
