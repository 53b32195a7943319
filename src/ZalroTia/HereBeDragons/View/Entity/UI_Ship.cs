/*
 * Combat view of a ship whose Spine skeleton has four cannon bones, cannon1 to cannon4, each with
 * a fire-source bone, boom1 to boom4. Ranged, sniper and many-target attacks store their targets
 * and callback and tween each cannon they use toward a target. ShipCannonRotateAnimationCompleted
 * counts those turns down, and the last one starts the attack animation with the shot count.
 * PlayBulletSequence fires one projectile per call from the matching cannon at the current target.
 * Salvo aim and its clean-up chain aim animations into a resting pose before calling back, and hit
 * effects get a random delay, tilt and scale.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ActionEffect = ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Entity {
    public class UI_Ship : UI_CombatEntity {
        #region Fields

        public delegate void ShipCannonRotateAnimationCompletedDelegate();
        private const string ShipCannonFireSourceName = "boom";
        private const string ShipCannonSlotName = "cannon";
        /// <summary>
        /// Cannon indexes run from 0 to 3 and become bone names with one added, so index 0 reads
        /// cannon1 and boom1.
        /// </summary>
        private const int GunCount = 4;
        private const float DefaultCannonAngle = 90f;
        private const float CannonRotateTime = 0.2f;
        /// <summary>
        /// Largest offset, in world units, added to a target position so that shots do not all land
        /// on one point.
        /// </summary>
        private const float DestinationPositionSpan = 0.6f;
        private const float SalvoAimRotateUpValue = 7f;
        private const float SalvoAimRotateUpTime = 0.50f;
        private const float SalvoAimRotateDepthValue = 30f;
        private const float SalvoAimRotateDepthTime = 0.50f;
        private const float SalvoAimPositionValue = 1f;
        private const float SalvoAimPositionTime = 0.50f;
        private const int SalvoAimAnimationCount = 2;
        private const float HitEffectDelayFrom = 0.0f;
        private const float HitEffectDelayTo = 0.30f;
        private const float HitEffectRotationZFrom = 0.0f;
        private const float HitEffectRotationZTo = 40.0f;
        private const float HitEffectScaleFrom = 1.0f;
        private const float HitEffectScaleTo = 1.5f;

        /// <summary>
        /// Counts the cannons still turning; it is set before the rotations start and each finished
        /// turn lowers it by one.
        /// </summary>
        private int _cannonRotateCount;
        /// <summary>
        /// Counts projectiles fired in the current attack and picks the cannon; unlike the target
        /// index, it keeps growing past the last target.
        /// </summary>
        private int _currentShotIndex;
        private int _salvoAimAnimationCount;
        private Action _onSalvoAimSequenceCompleted;
        private Action _onCleanUpSalvoAimSequenceCompleted;
        #endregion

        #region MonoBehaviour

        #endregion

        #region Public methods
        public override void Initialize(HBDAudioManager hbdAudioManager) {
            base.Initialize(hbdAudioManager);

            AnimationDescriptionData aimBegin = null;
            AnimationDescriptionData aimEnd = null;
            AnimationDescriptionData idle = null;
            AnimationDescriptionData move = null;

            // Only the first description found for each animation type is used to set up the
            // cross-fades below.
            List<AnimationDescriptionData> aimBeginS = _hbdAnimation.FindAnimationDesc(AnimationType.AimBegin, 1);
            if (aimBeginS != null && aimBeginS.Count > 0) {
                aimBegin = aimBeginS[default];
            }

            List<AnimationDescriptionData> aimEndS = _hbdAnimation.FindAnimationDesc(AnimationType.AimEnd, 1);
            if (aimEndS != null && aimEndS.Count > 0) {
                aimEnd = aimEndS[default];
            }

            List<AnimationDescriptionData> idleS = _hbdAnimation.FindAnimationDesc(AnimationType.Idle, -1);
            if (idleS != null && idleS.Count > 0) {
                idle = idleS[default];
            }

            List<AnimationDescriptionData> moveS = _hbdAnimation.FindAnimationDesc(AnimationType.MoveBegin, -1);
            if (moveS != null && moveS.Count > 0) {
                move = moveS[default];
            }

            // Sets 0.1-second cross-fades from idle into aim-begin, and back to idle from aim-end
            // and from move-begin.
            _skeletonAnimation.AnimationState.Data.SetMix(idle.Name, aimBegin.Name, 0.10f);
            _skeletonAnimation.AnimationState.Data.SetMix(aimEnd.Name, idle.Name, 0.10f);
            _skeletonAnimation.AnimationState.Data.SetMix(move.Name, idle.Name, 0.10f);
        }

        protected override void PlayRangeAttackSequence(UI_CombatEntity newAttackTarget, ActionEffect.DamageActionEffectType damageActionEffectType,
            Action<UI_CombatEntity> newOnAttackSequenceCompleted) {

            _attackTargets.Clear();
            _attackTargets.Add(newAttackTarget);
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            // All four cannons aim at the one target and four shots are fired, one from each
            // cannon, because the target index cannot move past a one-item list.
            _cannonRotateCount = _shotCount = GunCount;
            _currentAttackIndex = 0;
            _currentShotIndex = 0;
            _attackAnimationType = MapDamageActionEffectToAnimationType(damageActionEffectType);
            _animateAttackSymbolTime = AnimateAttackSymbolTime;

            for (int i = 0; i < GunCount; i++) {
                // The callback runs once per cannon; only the fourth completion brings the count
                // to zero and starts the attack animation.
                ShipCannonRotate(i, _attackTargets[0].transform.position, ShipCannonRotateAnimationCompleted, true);
            }
        }
        public override void PlaySniperSequence(UI_CombatEntity newAttackTarget, Action<UI_CombatEntity> newOnAttackSequenceCompleted) {
            _attackTargets.Clear();
            _attackTargets.Add(newAttackTarget);
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            // The sniper attack turns only the first cannon and fires once.
            _cannonRotateCount = _shotCount = 1;
            _currentAttackIndex = 0;
            _currentShotIndex = 0;
            _attackAnimationType = AnimationType.Sniper;
            _animateAttackSymbolTime = AnimateSniperSymbolTime;

            ShipCannonRotate(0, _attackTargets[0].transform.position, ShipCannonRotateAnimationCompleted, true);
        }
        public override void PlayAttackManySequence(List<UI_CombatEntity> newAttackTargets, ActionEffect.DamageActionEffectType damageActionEffectType, Action<UI_CombatEntity> newOnAttackSequenceCompleted) {

            _attackTargets.Clear();
            _attackTargets.AddRange(newAttackTargets);
            _onAttackSequenceCompleted = newOnAttackSequenceCompleted;
            // With six targets, four cannons turn (one each for targets 0 to 3) and six shots are
            // fired; with three targets, three cannons turn and three shots are fired.
            _cannonRotateCount = newAttackTargets.Count > GunCount ? GunCount : newAttackTargets.Count;
            _shotCount = newAttackTargets.Count;
            _currentAttackIndex = 0;
            _currentShotIndex = 0;
            _attackAnimationType = MapDamageActionEffectToAnimationType(damageActionEffectType);
            _animateAttackSymbolTime = AnimateAttackSymbolTime;

            // Targets beyond the gun count turn no cannon: the attack animation's range events fire
            // at them, all from the last cannon.
            for (int i = 0; i < _cannonRotateCount; i++) {
                ShipCannonRotate(i, _attackTargets[i].transform.position, ShipCannonRotateAnimationCompleted, true);
            }
        }
        protected void ShipCannonRotateAnimationCompleted() {
            // On the tween path each turn ends later, so the count reaches zero only after the
            // slowest cannon; on the no-tween path the callback runs at once inside each
            // ShipCannonRotate call.
            _cannonRotateCount--;
            if (_cannonRotateCount == 0) {
                // Passes the shot count and OnRangeAttackAnimationEvent along with the completion
                // handler, so the animation's events drive the shots.
                _hbdAnimation.PlayAnimation(_attackAnimationType, _skeletonAnimation, OnAttackAnimationCompleted, 0f, OnRangeAttackAnimationEvent, _shotCount);
            }
        }

        protected override void PlayBulletSequence() {
            UI_CombatEntity attackTarget = _attackTargets[_currentAttackIndex];
            // Shots past the fourth reuse the last cannon: shot indexes 4 and 5 both fire from
            // index 3.
            int cannonIndex = _currentShotIndex >= GunCount ? GunCount - 1 : _currentShotIndex;

            // One random value moves both x and y, so the aim point shifts along a diagonal by at
            // most 0.6 units either way.
            float randomSpan = UnityEngine.Random.Range(-DestinationPositionSpan, DestinationPositionSpan);
            Vector3 destinationPosition = new Vector3(attackTarget.transform.position.x + randomSpan, attackTarget.transform.position.y + randomSpan, attackTarget.transform.position.z);
            DisplayAttackSymbol(CannonFireSourceLocalPosition(cannonIndex), transform.rotation, destinationPosition, attackTarget);
            // The target index stops at the last target, so extra shots keep hitting it while the
            // shot index keeps counting.
            if (_currentAttackIndex + 1 < _attackTargets.Count) {
                _currentAttackIndex++;
            }
            _currentShotIndex++;
        }

        public float ShipCannonAngle(int cannonIndex) {
            Bone cannonBone = CannonBone(cannonIndex);

            float flipX = _skeletonAnimation.skeleton.flipX ? -1f : 1f;
            // Example: a bone rotation of 30 gives 60 when the skeleton is not flipped and -60
            // when it is flipped on x.
            return flipX * (DefaultCannonAngle - cannonBone.rotation);
        }

        public void ShipCannonRotate(int cannonIndex, Vector3 target, ShipCannonRotateAnimationCompletedDelegate shipCannonRotateAnimationComplete, bool isTween = true) {
            Vector3 cannonFireSource = CannonFireSourceLocalPosition(cannonIndex);

            // Angle in degrees from the fire source to the target, taken by Atan2 from the
            // positive x axis, so it lies between -180 and 180.
            float angle = Mathf.Atan2(target.y - cannonFireSource.y, target.x - cannonFireSource.x) * 180f / Mathf.PI;

            // For a mirrored ship the angle is reflected about the vertical: 30 becomes 150 and
            // -30 becomes -150. A ship that is both flipped and facing left is still reflected
            // only once.
            if (_skeletonAnimation.skeleton.flipX || !IsFaceRight) {
                if (angle >= 0) {
                    angle = 180 - angle;
                } else {
                    angle = -180 - angle;
                }
            }
            if (isTween) {
                ShipCannonRotateTween(cannonIndex, angle, shipCannonRotateAnimationComplete);
            } else {
                ShipCannonRotateNoTween(cannonIndex, angle, shipCannonRotateAnimationComplete);
            }
        }

        protected void ShipCannonRotateTween(int cannonIndex, float angle, ShipCannonRotateAnimationCompletedDelegate shipCannonRotateAnimationComplete) {
            Bone cannonBone = CannonBone(cannonIndex);

            // Tweens from the bone's current rotation to the target angle over 0.2 seconds with
            // sine easing, writing each step straight into the bone; the tween is tied to this
            // gameObject.
            LeanTween.value(gameObject, cannonBone.rotation, angle, CannonRotateTime).setEase(LeanTweenType.easeInOutSine).setOnUpdate(val => {
                cannonBone.rotation = val;
            }).setOnComplete(myObj => {
                if (shipCannonRotateAnimationComplete != null) {
                    shipCannonRotateAnimationComplete();
                }
            });
        }
        protected void ShipCannonRotateNoTween(int cannonIndex, float angle, ShipCannonRotateAnimationCompletedDelegate shipCannonRotateAnimationComplete) {
            Bone cannonBone = CannonBone(cannonIndex);

            cannonBone.rotation = angle;

            if (shipCannonRotateAnimationComplete != null) {
                shipCannonRotateAnimationComplete();
            }
        }

        public Vector3 CannonFireSourceLocalPosition(int gunNumber) {
            string cannonFireSourceName = ShipCannonFireSourceName + (gunNumber + 1).ToString();
            Bone cannonFireSourceBone = _skeletonAnimation.skeleton.FindBone(cannonFireSourceName);

            // Adds the fire-source bone's world coordinates to this transform's position and drops
            // z, giving the point used both for aiming and as the projectile's start.
            return new Vector3(transform.position.x + cannonFireSourceBone.WorldX, transform.position.y + cannonFireSourceBone.WorldY, 0f);
        }


        protected Bone CannonBone(int cannonNumber) {
            string cannonBoneName = ShipCannonSlotName + (cannonNumber + 1).ToString();
            return _skeletonAnimation.skeleton.FindBone(cannonBoneName);
        }

        #region SalvoAim

        public override bool PlaySalvoAimSequence(Action newOnSalvoAimSequenceCompleted) {
            _onSalvoAimSequenceCompleted = newOnSalvoAimSequenceCompleted;
            // When AimBegin finishes, the int overload below switches to AimIdle and invokes the
            // stored callback; this method always returns true.
            _hbdAnimation.PlayAnimation(AnimationType.AimBegin, _skeletonAnimation, SalvoAimAnimationCompleted, 0, null);
            return true;
        }

        public void SalvoAimAnimationCompleted(int animationId) {
            _hbdAnimation.PlayAnimation(AnimationType.AimIdle, _skeletonAnimation, null, 0, null);
            _onSalvoAimSequenceCompleted();
        }

        public void SalvoAimAnimationCompleted() {
            _salvoAimAnimationCount--;
            if (_salvoAimAnimationCount == 0) {
                _onSalvoAimSequenceCompleted();
            }
        }

        // SalvoAim CleanUp

        public override bool CleanUpSalvoAimSequence(Action newOnCleanUpSalvoAimSequenceCompleted) {
            _onCleanUpSalvoAimSequenceCompleted = newOnCleanUpSalvoAimSequenceCompleted;
            // Mirrors the aim sequence: AimEnd plays, then its int completion handler switches to
            // Idle and invokes the clean-up callback.
            _hbdAnimation.PlayAnimation(AnimationType.AimEnd, _skeletonAnimation, CleanUpSalvoAimSequenceCompleted, 0, null);
            return true;
        }

        public void CleanUpSalvoAimSequenceCompleted(int animationId) {
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation, null, 0, null);
            _onCleanUpSalvoAimSequenceCompleted();
        }

        public void CleanUpSalvoAimSequenceCompleted() {
            _salvoAimAnimationCount--;
            if (_salvoAimAnimationCount == 0) {
                _onCleanUpSalvoAimSequenceCompleted();
            }
        }
        #endregion
        protected override void AnimateHitEffect(HitEffect hitEffect) {
            // Each hit gets a delay of 0 to 0.3 seconds, a z tilt of 0 to 40 degrees and a uniform
            // scale of 1 to 1.5.
            float delay = UnityEngine.Random.Range(HitEffectDelayFrom, HitEffectDelayTo);
            float rotationZ = UnityEngine.Random.Range(HitEffectRotationZFrom, HitEffectRotationZTo);
            float hitEffectScale = UnityEngine.Random.Range(HitEffectScaleFrom, HitEffectScaleTo);

            hitEffect.transform.localScale = new Vector3(hitEffectScale, hitEffectScale, hitEffectScale);
            hitEffect.transform.localEulerAngles = new Vector3(0f, 0f, rotationZ);

            hitEffect.PlaySequence(OnHitEffectAnimationCompleted, delay);
        }

        #endregion
    }
}
