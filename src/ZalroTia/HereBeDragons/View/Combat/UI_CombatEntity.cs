/*
 * A MonoBehaviour view for one combatant: Initialize caches the Spine skeleton, the HBDAnimation
 * component, the collider, renderer and ghost effect, and every sequence below then drives those
 * components and reports back through caller-supplied callbacks. Each public attack entry point
 * first writes shared fields (target list, current index, shot count, tween duration, completion
 * callback). Animation callbacks and LeanTween completions then chain through the protected
 * handlers until the stored callback receives this entity. Projectiles, scare symbols and hit
 * effects are spawned from and returned to the "GUI" pool. Separate helpers place UI panels so a
 * chosen corner meets an anchor transform.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.EntityView;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_CombatEntity : MonoBehaviour
    {
        /// <summary>
        /// Tween duration in seconds for projectile flight; range, melee-without-reach and scare
        /// entry points copy it into _animateAttackSymbolTime.
        /// </summary>
        public float AnimateAttackSymbolTime = 0.6f;
        /// <summary>
        /// Charge uses this full value as the duration of its ping-pong move, while melee and spawn
        /// use half of it; 0.4 gives 0.2 seconds for each melee leg.
        /// </summary>
        public float AnimaChargeteAttackTime = 0.4f;
        public float AnimateSniperSymbolTime = 0.3f;
        public Transform CombatEntityStatsPosition;
        /// <summary>
        /// Selects which corner of the stats panel AlignByRootType puts on
        /// CombatEntityStatsPosition.
        /// </summary>
        public UIPositionRootType CombatEntityStatsPositionRootType;
        public Transform CombatActionActivityPosition;
        public UIPositionRootType CombatActionActivityPositionRootType;
        public Transform ScareSymbolPosition;
        public GameObject AttackSymbolPrefab;
        public GameObject ScareSymbolPrefab;
        public GameObject HitEffectPrefab;
        public GameObject DeadEffectPrefab;
        public UI_CombatEntity StunnedEffect;
        public UI_CombatEntity RegularEffect;
        public BoxCollider2D DepthCollider;
        public Transform PortraitPosition;
        /// <summary>
        /// Spine event name: when non-empty, a range attack waits for this event before firing its
        /// projectile; when empty, it fires as the attack animation starts.
        /// </summary>
        public string CreateAttackAnimationEvent = "createBullet";
        /// <summary>
        /// Name of the skeleton bone used as the projectile origin; empty means the entity's own
        /// transform position.
        /// </summary>
        public string FireSourceName = "boom";

        /// <summary>
        /// Each projectile tween gets a random delay in the range minus this span to plus this
        /// span, so 0.1 gives a value between -0.1 and 0.1; zero gives no delay.
        /// </summary>
        public float DisplayAttackSymbolDelaySpan;
        public bool IsStatic;
        public bool IsHide;

        public Renderer Renderer
        {
            get { return _renderer; }
        }

        public HBDAnimation Animation
        {
            get { return _hbdAnimation; }
        }

        public SkeletonAnimation SkeletonAnimation
        {
            get { return _skeletonAnimation; }
        }


        /// <summary>
        /// Parent for pooled projectiles, scare symbols and hit effects; it is set from outside
        /// before those are spawned.
        /// </summary>
        public Transform CombatPoolObjectsParent
        {
            get { return _combatPoolObjectsParent; }
            set { _combatPoolObjectsParent = value; }
        }

        /// <summary>
        /// Fixed once in Initialize from the sign of the world scale.
        /// </summary>
        public bool IsFaceRight
        {
            get { return _isFaceRight; }
        }

        public BoxCollider2D BoxCollider
        {
            get { return _boxCollider; }
        }

        public UI_GhostEffect GhostEffect
        {
            get { return _ghostEffect; }
        }


        protected Renderer _renderer;
        protected BoxCollider2D _boxCollider;
        protected HBDAnimation _hbdAnimation;
        protected SkeletonAnimation _skeletonAnimation;
        protected UI_GhostEffect _ghostEffect;

        /// <summary>
        /// Range and spawn attacks clear this list and store a single target, read back at
        /// _currentAttackIndex (0).
        /// </summary>
        protected List<UI_CombatEntity> _attackTargets = new List<UI_CombatEntity>();
        /// <summary>
        /// Receives this entity when an attack sequence finishes; each entry point overwrites it,
        /// so only the latest caller is notified.
        /// </summary>
        protected Action<UI_CombatEntity> _onAttackSequenceCompleted;
        protected Action _onHealSequenceCompleted;
        protected AnimationType _attackAnimationType;
        /// <summary>
        /// Per-sequence tween duration shared by AnimateReachTarget, AnimateCharge and
        /// AnimateAttackSymbol; each entry point sets it before tweening.
        /// </summary>
        protected float _animateAttackSymbolTime;
        /// <summary>
        /// Count of projectiles still in flight; range attacks set it to 1, and
        /// OnAnimateAttackSymbol decrements it and completes the sequence at zero.
        /// </summary>
        protected int _shotCount;
        protected int _currentAttackIndex;
        private HBDAudioManager _hbdAudioManager;

        protected const LeanTweenType AnimateAttackSymboleTweenType = LeanTweenType.easeInSine;
        private bool _isFaceRight = true;

        private Transform _combatPoolObjectsParent;
        /// <summary>
        /// Position saved before a melee or spawn move so the entity can tween back to it.
        /// </summary>
        private Vector3 _basicEntityPostion;
        /// <summary>
        /// Holds the wound callback only while a track-0 wound animation is running; cleared after
        /// it is invoked so it runs once.
        /// </summary>
        private Action _onResolveWoundAnimationCompleted;

        /// <summary>
        /// Looks up every cached component on this same GameObject, so the sequences need these
        /// components on the entity itself. A positive lossyScale.x means facing right; a mirrored
        /// hierarchy (negative x) or zero x counts as facing left.
        /// </summary>
        public virtual void Initialize(HBDAudioManager hbdAudioManager)
        {
            _hbdAudioManager = hbdAudioManager;
            _boxCollider = GetComponent<BoxCollider2D>();
            _renderer = GetComponent<Renderer>();
            _hbdAnimation = GetComponent<HBDAnimation>();
            _skeletonAnimation = GetComponent<SkeletonAnimation>();
            _isFaceRight = transform.lossyScale.x > 0;
            _ghostEffect = GetComponent<UI_GhostEffect>();
        }

        /// <summary>
        /// Always anchors the command points slot with TopRight, ignoring
        /// CombatEntityStatsPositionRootType.
        /// </summary>
        public void RepositionToRoot(UI_CombatEntityCommandPointsSlot uiCombatEntityCommandPointsSlot)
        {
            var rtChild = uiCombatEntityCommandPointsSlot.GetComponent<RectTransform>();
            AlignByRootType(rtChild, CombatEntityStatsPosition.position, UIPositionRootType.TopRight);
        }

        /// <summary>
        /// Unlike the slot overload, this uses the configured root type.
        /// </summary>
        public void StatsRepositionToRoot(RectTransform uiCombatEntityStats)
        {
            AlignByRootType(uiCombatEntityStats, CombatEntityStatsPosition.position,
                CombatEntityStatsPositionRootType);
        }

        public void RepositionToRoot(UI_CombatActionContainer uiCombatActionContainer)
        {
            // No anchor assigned means the container is left where it is.
            if (CombatActionActivityPosition == null)
            {
                return;
            }

            var rtChild = uiCombatActionContainer.GetComponent<RectTransform>();
            AlignByRootType(rtChild, CombatActionActivityPosition.position, CombatActionActivityPositionRootType);
        }

        /// <summary>
        /// First places the child's pivot on the anchor in world space, then shifts it by half its
        /// scaled size in local space, which with a centered pivot puts the named corner on the
        /// anchor. Example: sizeDelta (200, 100) at scale 1 with TopRight moves it by (-100, -50),
        /// so it hangs below and left. Z is forced to 0, and any other root type leaves the pivot
        /// on the anchor.
        /// </summary>
        private void AlignByRootType(RectTransform rtChild, Vector3 parentContainerPostion, UIPositionRootType rootType)
        {
            rtChild.position = parentContainerPostion;
            if (rootType == UIPositionRootType.TopRight)
            {
                rtChild.localPosition = new Vector3(
                    rtChild.localPosition.x - rtChild.sizeDelta.x * rtChild.localScale.x / 2,
                    rtChild.localPosition.y - rtChild.sizeDelta.y * rtChild.localScale.y / 2, 0);
            }
            else if (rootType == UIPositionRootType.TopLeft)
            {
                rtChild.localPosition = new Vector3(
                    rtChild.localPosition.x + rtChild.sizeDelta.x * rtChild.localScale.x / 2,
                    rtChild.localPosition.y - rtChild.sizeDelta.y * rtChild.localScale.y / 2, 0);
            }
            else if (rootType == UIPositionRootType.BottomRight)
            {
                rtChild.localPosition = new Vector3(
                    rtChild.localPosition.x - rtChild.sizeDelta.x * rtChild.localScale.x / 2,
                    rtChild.localPosition.y + rtChild.sizeDelta.y * rtChild.localScale.y / 2, 0);
            }
            else if (rootType == UIPositionRootType.BottomLeft)
            {
                rtChild.localPosition = new Vector3(
                    rtChild.localPosition.x + rtChild.sizeDelta.x * rtChild.localScale.x / 2,
                    rtChild.localPosition.y + rtChild.sizeDelta.y * rtChild.localScale.y / 2, 0);
            }
        }

        /// <summary>
        /// Only the first Wound description is considered. On track 0 the caller waits for the
        /// animation to end, and OnWoundAnimationCompleted then returns to idle. On any other track
        /// the animation starts and the callback is invoked and cleared immediately.
        /// </summary>
        public virtual void PlayWoundSequence(Action onResolveWoundAnimationCompleted)
        {
            // A missing wound animation means the callback is invoked at once and is not stored.
            var animationDescs = _hbdAnimation.FindAnimationDesc(AnimationType.Wound, 1);
            if (animationDescs.Count > 0)
            {
                var animationDesc = animationDescs[0];
                _onResolveWoundAnimationCompleted = onResolveWoundAnimationCompleted;
                if (animationDesc.TrackID == 0)
                {
                    _hbdAnimation.PlayAnimation(AnimationType.Wound, _skeletonAnimation, OnWoundAnimationCompleted);
                }
                else
                {
                    _hbdAnimation.PlayAnimation(AnimationType.Wound, _skeletonAnimation);
                    _onResolveWoundAnimationCompleted();
                    _onResolveWoundAnimationCompleted = null;
                }
            }
            else if (onResolveWoundAnimationCompleted != null)
            {
                onResolveWoundAnimationCompleted();
            }
        }

        /// <summary>
        /// HealBegin runs first, then HealEnd if this entity has one, then idle, and finally the
        /// callback. A second call before completion replaces the stored callback.
        /// </summary>
        public virtual void PlayHealSequence(Action newOnHealSequenceCompleted)
        {
            _onHealSequenceCompleted = newOnHealSequenceCompleted;
            _hbdAnimation.PlayAnimation(AnimationType.HealBegin, _skeletonAnimation, OnHealBeginAnimationCompleted);
        }

        /// <summary>
        /// Damage types with no case, such as Normal, keep Attack. A mapped type that this entity
        /// has no animation for also falls back to Attack, so every attack plays something.
        /// </summary>
        protected AnimationType MapDamageActionEffectToAnimationType(
            DamageActionEffectType damageActionEffectType)
        {
            var animationType = AnimationType.Attack;
            switch (damageActionEffectType)
            {
                case DamageActionEffectType.Charge:
                    animationType = AnimationType.Charge;
                    break;
                case DamageActionEffectType.Sniper:
                    animationType = AnimationType.Sniper;
                    break;
                case DamageActionEffectType.Melee:
                    animationType = AnimationType.Melee;
                    break;
                case DamageActionEffectType.Spawn:
                    animationType = AnimationType.SpawnAttack;
                    break;
                case DamageActionEffectType.Scare:
                    animationType = AnimationType.ScareAttack;
                    break;
            }

            if (!_hbdAnimation.DoesTypeOfAnimationExist(animationType))
            {
                animationType = AnimationType.Attack;
            }

            return animationType;
        }

        /// <summary>
        /// Sets up a single target and a single shot. With an event name, the projectile is
        /// launched from OnRangeAttackAnimationEvent, and OnAttackAnimationCompleted returns to
        /// idle when the animation ends. Without one, the projectile fires at once, or the sequence
        /// completes at once if there is no projectile prefab.
        /// </summary>
        protected virtual void PlayRangeAttackSequence(UI_CombatEntity newAttackTarget,
            DamageActionEffectType damageActionEffectType, Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _shotCount = 1;
            _attackTargets.Clear();
            _attackTargets.Add(newAttackTarget);
            _currentAttackIndex = 0;

            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            _animateAttackSymbolTime = AnimateAttackSymbolTime;

            if (CreateAttackAnimationEvent != string.Empty)
            {
                _hbdAnimation.PlayAnimation(MapDamageActionEffectToAnimationType(damageActionEffectType),
                    _skeletonAnimation, OnAttackAnimationCompleted, 0, OnRangeAttackAnimationEvent);
            }
            else
            {
                _hbdAnimation.PlayAnimation(MapDamageActionEffectToAnimationType(damageActionEffectType),
                    _skeletonAnimation, OnAttackAnimationCompleted);
                if (AttackSymbolPrefab != null)
                {
                    PlayBulletSequence();
                }
                else
                {
                    // Completion is reported here before the attack animation has finished
                    // playing.
                    _onAttackSequenceCompleted(this);
                }
            }
        }

        /// <summary>
        /// Plays Melee in place against the stored target; OnMeleeAttackEnded reports completion
        /// and then returns to idle.
        /// </summary>
        public virtual void PlayMeleeAttackWithoutReachTarget(UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _attackTargets.Clear();
            _attackTargets.Add(newAttackTarget);
            _currentAttackIndex = 0;

            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            _animateAttackSymbolTime = AnimateAttackSymbolTime;

            _hbdAnimation.PlayAnimation(AnimationType.Melee, _skeletonAnimation, OnMeleeAttackEnded);
        }

        /// <summary>
        /// Moves next to the target, plays Melee, moves back to the saved position, then completes.
        /// Each move takes half the charge time. It leaves _attackTargets and _currentAttackIndex
        /// untouched.
        /// </summary>
        public virtual void PlayMeleeAttackSequence(UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _basicEntityPostion = transform.position;
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            _animateAttackSymbolTime = AnimaChargeteAttackTime / 2;

            var destCollider = newAttackTarget.DepthCollider;
            // X is the target collider transform's x plus half its width plus this entity's
            // collider width, at the target's y with z 0. Example: target at x 5 with width 2 and
            // own width 1.5 gives x 7.5.
            var dest = new Vector3(
                destCollider.transform.position.x +
                destCollider.size.x / 2 + DepthCollider.size.x,
                destCollider.transform.position.y);
            AnimateReachTarget(dest, OnMeleeReachTarget);
        }

        /// <summary>
        /// Chain: MoveBegin, then SpawnAndAnimateAttackObject spawns the object at the target, then
        /// OnSpawnedObjectAnimationCompleted plays MoveEnd, then OnMeleeAttackEnded completes. The
        /// sounds use the fixed CombatEntityType.Neptune for every entity.
        /// </summary>
        public virtual void PlaySpawnAttackSequence(UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _basicEntityPostion = transform.position;
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            _animateAttackSymbolTime = AnimaChargeteAttackTime / 2;
            _attackTargets.Clear();
            _attackTargets.Add(newAttackTarget);
            _currentAttackIndex = 0;

            _hbdAnimation.PlayAnimation(AnimationType.MoveBegin, _skeletonAnimation, SpawnAndAnimateAttackObject);

            _hbdAudioManager.PlaySound(CombatEntityType.Neptune, SoundType.MoveBegin);
        }

        protected virtual void SpawnAndAnimateAttackObject(int animationId)
        {
            var destCollider = _attackTargets[_currentAttackIndex].DepthCollider;
            var dest = new Vector3(
                destCollider.transform.position.x,
                destCollider.transform.position.y);
            // Unlike projectiles, the spawned object is parented to this entity rather than to the
            // pool parent, and it is placed at the target collider's transform position.
            var spawnedObject = CreateAttackSymbol(AttackSymbolPrefab.transform, transform, dest, transform.rotation);

            // set spawnedObject to normal scale because character life bar is changed
            spawnedObject.localScale = Vector3.one;

            // The prefab needs an HBDAnimation on itself or a child with a SkeletonAnimation
            // beside it. Its Attack plays without a callback; only this entity's own Attack
            // advances the chain.
            var hbdAnimation = spawnedObject.GetComponentInChildren<HBDAnimation>();
            hbdAnimation.PlayAnimation(AnimationType.Attack,
                hbdAnimation.GetComponent<SkeletonAnimation>());

            _hbdAnimation.PlayAnimation(AnimationType.Attack, _skeletonAnimation, OnSpawnedObjectAnimationCompleted);

            _hbdAudioManager.PlaySound(CombatEntityType.Neptune, SoundType.Attack);
        }

        public void OnSpawnedObjectAnimationCompleted(int animationId)
        {
            _hbdAudioManager.PlaySound(CombatEntityType.Neptune, SoundType.MoveEnd);
            _hbdAnimation.PlayAnimation(AnimationType.MoveEnd, _skeletonAnimation, OnMeleeAttackEnded);
        }

        /// <summary>
        /// One-way tween over _animateAttackSymbolTime, so callers set that field first.
        /// </summary>
        protected virtual void AnimateReachTarget(Vector3 destination, Action onReachCompleted)
        {
            LeanTween.move(gameObject, destination, _animateAttackSymbolTime)
                .setEase(AnimateAttackSymboleTweenType)
                .setLoopOnce()
                .setOnComplete(onReachCompleted);
        }

        /// <summary>
        /// Tweens to the target's transform position and back in a ping-pong, with no reach or
        /// melee animation step, then finishes through OnMeleeAttackEnded.
        /// </summary>
        public virtual void PlayChargeAttackSequence(UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _basicEntityPostion = transform.position;
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            _animateAttackSymbolTime = AnimaChargeteAttackTime;

            AnimateCharge(newAttackTarget.transform.position);
        }

        protected virtual void AnimateCharge(Vector3 destination)
        {
            LeanTween.move(gameObject, destination, _animateAttackSymbolTime)
                .setEase(AnimateAttackSymboleTweenType)
                .setLoopPingPong(1)
                .setOnComplete(OnMeleeAttackEnded);
        }

        protected virtual void OnMeleeReachTarget()
        {
            // Step two of the melee chain: the return move starts only after the Melee animation
            // ends.
            _hbdAnimation.PlayAnimation(AnimationType.Melee, _skeletonAnimation, OnMeleeAnimationEnded);
        }

        protected virtual void OnMeleeAnimationEnded(int animationId)
        {
            AnimateReachTarget(_basicEntityPostion, OnMeleeAttackEnded);
        }

        /// <summary>
        /// The target is not used: the scare symbol appears at ScareSymbolPosition, and completion
        /// waits for its animation through OnAnimateScareSymbol.
        /// </summary>
        public virtual void PlayScareSequence(UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            _animateAttackSymbolTime = AnimateAttackSymbolTime;

            PlayScareBulletSequence();
        }

        public virtual void PlaySniperSequence(UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            PlayRangeAttackSequence(newAttackTarget, DamageActionEffectType.Sniper, newOnAttackSequenceCompleted);
        }

        /// <summary>
        /// Plays Attack in place with no target or movement; completion and idle follow the
        /// animation end.
        /// </summary>
        public virtual void PlayNormalAttackSequence(Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            _currentAttackIndex = 0;
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;

            _hbdAnimation.PlayAnimation(AnimationType.Attack, _skeletonAnimation, OnMeleeAttackEnded);
        }

        /// <summary>
        /// Only the first target is attacked, so the list must hold at least one entry.
        /// </summary>
        public virtual void PlayAttackManySequence(List<UI_CombatEntity> newAttackTargets,
            DamageActionEffectType damageActionEffectType, Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            PlayRangeAttackSequence(newAttackTargets[0], damageActionEffectType, newOnAttackSequenceCompleted);
        }

        /// <summary>
        /// The base class plays no aim sequence, returns false and never invokes the callback.
        /// </summary>
        public virtual bool PlaySalvoAimSequence(Action newOnSalvoAimSequenceCompleted)
        {
            return false;
        }

        public virtual bool CleanUpSalvoAimSequence(Action newOnCleanUpSalvoAimSequenceCompleted)
        {
            return false;
        }

        /// <summary>
        /// Melee, Charge, Spawn, Normal and Scare each have their own sequence; Sniper and any
        /// other type go through the range attack.
        /// </summary>
        public virtual void PlaySalvoAttackSequence(DamageActionEffectType salvoDamageActionType,
            UI_CombatEntity newAttackTarget,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted)
        {
            if (salvoDamageActionType == DamageActionEffectType.Melee)
            {
                PlayMeleeAttackSequence(newAttackTarget, newOnAttackSequenceCompleted);
            }
            else if (salvoDamageActionType == DamageActionEffectType.Charge)
            {
                PlayChargeAttackSequence(newAttackTarget, newOnAttackSequenceCompleted);
            }
            else if (salvoDamageActionType == DamageActionEffectType.Spawn)
            {
                PlaySpawnAttackSequence(newAttackTarget, newOnAttackSequenceCompleted);
            }
            else if (salvoDamageActionType == DamageActionEffectType.Normal)
            {
                PlayNormalAttackSequence(newOnAttackSequenceCompleted);
            }
            else if (salvoDamageActionType == DamageActionEffectType.Scare)
            {
                PlayScareSequence(newAttackTarget, newOnAttackSequenceCompleted);
            }
            else
            {
                PlayRangeAttackSequence(newAttackTarget, salvoDamageActionType, newOnAttackSequenceCompleted);
            }
        }

        /// <summary>
        /// Prefers TransitionToDead when this entity defines one, then chains into Dead; otherwise
        /// it plays Dead directly.
        /// </summary>
        public virtual void PlayDeadSequence()
        {
            var animationDescs = _hbdAnimation.FindAnimationDesc(AnimationType.TransitionToDead);
            if (animationDescs.Count > 0)
            {
                PlayTransitionToDeadSequence();
            }
            else
            {
                PlayDeadSequenceCore();
            }
        }

        private void PlayDeadSequenceCore()
        {
            _hbdAnimation.PlayAnimation(AnimationType.Dead, _skeletonAnimation);
        }

        public virtual void PlayTransitionToDeadSequence()
        {
            _hbdAnimation.PlayAnimation(AnimationType.TransitionToDead, _skeletonAnimation,
                OnTransitionToDeadCompleted);
        }

        private void OnTransitionToDeadCompleted(int animationId)
        {
            PlayDeadSequenceCore();
        }

        /// <summary>
        /// Parameterless overload so it fits LeanTween's setOnComplete, which takes an Action; -1
        /// stands in for the animation id.
        /// </summary>
        protected virtual void OnMeleeAttackEnded()
        {
            OnMeleeAttackEnded(-1);
        }

        /// <summary>
        /// The callback is invoked before the attacker returns to idle, and only when one is set.
        /// </summary>
        protected virtual void OnMeleeAttackEnded(int animationId)
        {
            if (_onAttackSequenceCompleted != null)
            {
                _onAttackSequenceCompleted(this);
            }

            OnAttackAnimationCompleted(animationId);
        }

        /// <summary>
        /// A null event or the configured event name fires the projectile; other events are
        /// ignored.
        /// </summary>
        protected virtual void OnRangeAttackAnimationEvent(int animationId, Spine.Event e)
        {
            if (e == null || e.data.Name == CreateAttackAnimationEvent)
            {
                PlayBulletSequence();
            }
        }

        protected virtual void OnWoundAnimationCompleted(int animationId)
        {
            // Returns to idle first, then invokes and clears the callback so a later wound cannot
            // reuse it.
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation);
            if (_onResolveWoundAnimationCompleted != null)
            {
                _onResolveWoundAnimationCompleted();
                _onResolveWoundAnimationCompleted = null;
            }
        }

        // check StopAttackAnimalation when change this method
        protected virtual void OnAttackAnimationCompleted(int animationId)
        {
            PlayIdleAnimation();
        }

        // check StopAttackAnimalation when change this method
        public void PlayIdleAnimation()
        {
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation, null, UnityEngine.Random.Range(0.0f, 1.0f));
        }

        // revert PlayIdleAnimation settings
        public void StopAttackAnimation()
        {
            _hbdAnimation.StopAttackAnimations(_skeletonAnimation);
        }

        protected virtual void OnHealBeginAnimationCompleted(int animationId)
        {
            // HealEnd is optional; without it healing finishes directly after HealBegin.
            if (_hbdAnimation.DoesTypeOfAnimationExist(AnimationType.HealEnd))
            {
                _hbdAnimation.PlayAnimation(AnimationType.HealEnd, _skeletonAnimation, OnHealEndAnimationCompleted);
            }
            else
            {
                FinishHealing();
            }
        }

        protected virtual void OnHealEndAnimationCompleted(int animationId)
        {
            FinishHealing();
        }

        protected virtual void FinishHealing()
        {
            // Idle starts before the callback runs; the callback is then cleared so it fires once.
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation);
            if (_onHealSequenceCompleted != null)
            {
                _onHealSequenceCompleted();
                _onHealSequenceCompleted = null;
            }
        }

        /// <summary>
        /// Fires from the fire-source bone toward the current target's transform position, using
        /// this entity's rotation.
        /// </summary>
        protected virtual void PlayBulletSequence()
        {
            var attackTarget = _attackTargets[_currentAttackIndex];
            DisplayAttackSymbol(FireSourceWorldPosition(), transform.rotation, attackTarget.transform.position,
                attackTarget);
        }

        protected virtual void PlayScareBulletSequence()
        {
            DisplayScareSymbol(ScareSymbolPosition.position, ScareSymbolPosition.rotation);
        }

        /// <summary>
        /// Bone WorldX and WorldY are in the skeleton's space, so TransformPoint converts them into
        /// a world position.
        /// </summary>
        protected virtual Vector3 FireSourceWorldPosition()
        {
            if (FireSourceName == string.Empty)
            {
                return transform.position;
            }

            var fireSource = _skeletonAnimation.skeleton.FindBone(FireSourceName);
            return transform.TransformPoint(new Vector3(fireSource.WorldX, fireSource.WorldY, 0));
        }

        protected virtual void DisplayScareSymbol(Vector3 position, Quaternion rotation)
        {
            // Requires a UI_ScareSymbol component on the scare prefab.
            var attackSymbolTransform = CreateAttackSymbol(ScareSymbolPrefab.transform, _combatPoolObjectsParent,
                position, rotation);

            var scareSymbol = attackSymbolTransform.gameObject.GetComponent<UI_ScareSymbol>();
            scareSymbol.PlayScareAnimation(OnAnimateScareSymbol);
        }

        protected virtual void OnAnimateScareSymbol(UI_ScareSymbol scareSymbol)
        {
            // The symbol goes back to the pool before the attack is reported complete.
            PathologicalGames.PoolManager.Pools["GUI"].Despawn(scareSymbol.transform);
            _onAttackSequenceCompleted(this);
        }

        protected virtual void DisplayAttackSymbol(Vector3 position, Quaternion rotation, Vector3 destination,
            UI_CombatEntity destCombatEntity)
        {
            var attackSymbolTransform = CreateAttackSymbol(AttackSymbolPrefab.transform, _combatPoolObjectsParent,
                position, rotation);

            AnimateAttackSymbol(attackSymbolTransform.gameObject, destination, destCombatEntity);
        }

        /// <summary>
        /// Spawns from the "GUI" pool under the given parent and copies the prefab's local scale
        /// onto the instance at every spawn.
        /// </summary>
        protected virtual Transform CreateAttackSymbol(Transform prefab, Transform parent, Vector3 position,
            Quaternion rotation)
        {
            Transform attackSymbol = null;
            attackSymbol = PathologicalGames.PoolManager.Pools["GUI"].Spawn(prefab, position, rotation, parent);
            attackSymbol.transform.localScale = new Vector3(
                prefab.transform.localScale.x,
                prefab.transform.localScale.y,
                prefab.transform.localScale.z);
            return attackSymbol;
        }

        protected virtual void AnimateAttackSymbol(GameObject attackSymbol, Vector3 destination,
            UI_CombatEntity destCombatEntity)
        {
            // Bundles the symbol and its target so the shared completion handler knows what to
            // despawn and who shows the hit.
            var attackSymbolParameter = new AttackSymbolParameters();
            attackSymbolParameter.AttackSymbol = attackSymbol;
            attackSymbolParameter.Destination = destCombatEntity;
            LeanTween.move(attackSymbol, destination, _animateAttackSymbolTime)
                .setDelay(UnityEngine.Random.Range(-DisplayAttackSymbolDelaySpan, DisplayAttackSymbolDelaySpan))
                .setEase(AnimateAttackSymboleTweenType)
                .setLoopOnce()
                .setOnComplete(OnAnimateAttackSymbol, attackSymbolParameter);
        }

        /// <summary>
        /// The hit effect is shown only while _shotCount is 1, that is for the last outstanding
        /// shot. It comes from the target's DisplayHitEffect, so the target's HitEffectPrefab and
        /// pool parent are used. Example: count 1 shows the hit, drops to 0 and completes.
        /// </summary>
        protected virtual void OnAnimateAttackSymbol(object onCompleteParam)
        {
            var attackSymbolParameter = onCompleteParam as AttackSymbolParameters;
            if (_shotCount == 1)
            {
                attackSymbolParameter.Destination.DisplayHitEffect(attackSymbolParameter.AttackSymbol.transform);
            }

            PathologicalGames.PoolManager.Pools["GUI"].Despawn(attackSymbolParameter.AttackSymbol.transform);

            _shotCount--;
            if (_shotCount <= 0)
            {
                _onAttackSequenceCompleted(this);
            }
        }

        /// <summary>
        /// Requires a HitEffect component on the spawned prefab.
        /// </summary>
        protected virtual HitEffect CreateHitEffect(Transform prefab, Transform parent, Vector3 position,
            Quaternion rotation)
        {
            Transform hitEffect = null;
            hitEffect = PathologicalGames.PoolManager.Pools["GUI"].Spawn(prefab, position, rotation, parent);
            return hitEffect.GetComponent<HitEffect>();
        }

        /// <summary>
        /// Public so an attacker can show this entity's hit effect at a projectile's position and
        /// rotation.
        /// </summary>
        public void DisplayHitEffect(Transform target)
        {
            var hitEffect =
                CreateHitEffect(HitEffectPrefab.transform, _combatPoolObjectsParent, target.position, target.rotation);
            AnimateHitEffect(hitEffect);
        }

        protected virtual void AnimateHitEffect(HitEffect hitEffect)
        {
            hitEffect.PlaySequence(OnHitEffectAnimationCompleted);
        }

        /// <summary>
        /// Returns the finished effect to the "GUI" pool it was spawned from.
        /// </summary>
        protected void OnHitEffectAnimationCompleted(HitEffect hitEffect)
        {
            PathologicalGames.PoolManager.Pools["GUI"].Despawn(hitEffect.transform);
        }
    }
}
