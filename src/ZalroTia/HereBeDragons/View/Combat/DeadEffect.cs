/*
 * Plays a pooled hit effect at this object's position and, when that effect reports completion,
 * returns it to the "GUI" pool and sets the Spine skeleton back to its idle animation. Awake
 * caches the two components the completion step uses, so PlaySequence must not run before Awake.
 */
using PathologicalGames;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Animation;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class DeadEffect : MonoBehaviour
    {
        public GameObject HitEffectPrefab;
        public bool IsOnlyHitEffect;
        
        protected SkeletonAnimation _skeletonAnimation;
        protected HBDAnimation _hbdAnimation;
        
        private void Awake()
        {
            _skeletonAnimation = GetComponent<SkeletonAnimation>();
            _hbdAnimation = GetComponent<HBDAnimation>();
        }

        public virtual void PlaySequence()
        {
            // Parented to this transform, so the effect moves with the dying object until it is
            // despawned.
            var hitEffectTransform = PoolManager.Pools["GUI"].Spawn(HitEffectPrefab, transform.position, transform.rotation, transform);
            var hitEffect = hitEffectTransform.GetComponent<HitEffect>();
            hitEffect.PlaySequence(OnHitEffectCompleted);
        }

        protected virtual void OnHitEffectCompleted(HitEffect hitEffect)
        {
            PoolManager.Pools["GUI"].Despawn(hitEffect.transform);
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation);
        }
    }
}
