/*
 * Runs LeanTween grow, shake and move animations on GameObjects and reports when each animation
 * finishes. Every call creates a TweenAnimationParams, records the object's starting transform in
 * it, and stores it in a static list shared by all instances. Each tween started is wrapped in a
 * LeanTweenProperties, which is handed back to the completion handler so it can find the owning
 * parameters by tween id. Once every tween of a parameter set has completed, its callback runs.
 * Unless the caller asked to reset externally, the set is then cleared so its slot can be reused.
 * Reset animations tween back to the recorded start scale or rotation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
    public class TweenAnimationsUtils : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance; an entry whose AnimatedObject is null is a free slot.
        /// </summary>
        private static List<TweenAnimationParams> _animationParams = new List<TweenAnimationParams>();
        public float GrowIncreaseScale = 1.5f;
        /// <summary>
        /// Degrees of each shake swing around the local X axis.
        /// </summary>
        public float ShakeRotateRange = 80;
        /// <summary>
        /// Seconds per shake swing.
        /// </summary>
        public float ShakingTime = 0.05f;
        public float ThrowFromSceneAnimationTime = 0.2f;
        public float ThrowToDestinationAnimationTime = 0.2f;
        public float FlashingTimeOn = 1.5f;
        public float FlashingTimeOff = 0.2f;
        public float DicePlungerFlashingTime = 1;
        public float DicePlungerFlashingRange = 0.4f;

        /// <summary>
        /// Passing willBeResetExternally as true keeps the parameters after completion, so
        /// ResetGrowAnimation can later tween back to the starting scale.
        /// </summary>
        public void AnimateGrow(GameObject animatedObject, float animationTime, global::System.Action<GameObject> onAnimationCompleted, bool willBeResetExternally = false)
        {
            TweenAnimationParams animationParams =
                SetAnimationParams(animatedObject, animationTime, willBeResetExternally, onAnimationCompleted);
            PlayGrowAnimation(animationParams);
        }

        public void AnimateShake(GameObject animatedObject, float animationTime, global::System.Action<GameObject> onAnimationCompleted, bool willBeResetExternally)
        {
            TweenAnimationParams animationParams =
                SetAnimationParams(animatedObject, animationTime, willBeResetExternally, onAnimationCompleted);
            PlayShakingAnimation(animationParams);
        }

        /// <summary>
        /// Needs a registered parameter set for the object that holds a scale tween. After the grow
        /// has finished, such a set remains only if the grow was started with willBeResetExternally
        /// true; otherwise its Reset clears AnimatedObject.
        /// </summary>
        public void ResetGrowAnimation(GameObject animatedObject, float animationTime, global::System.Action<GameObject> onAnimationCompleted)
        {
            TweenAnimationParams animationParams =
                _animationParams.Find(x => x.AnimatedObject == animatedObject && x.ContainsTweenActionType(TweenAction.SCALE));
            animationParams.OnResetAnimationCompleted = onAnimationCompleted;
            animationParams.AnimationTime = animationTime;
            int tweenID = animationParams.GetAnimationIdByTweenActionType(TweenAction.SCALE);
            PlayResetGrowAnimation(animationParams, tweenID);
        }

        /// <summary>
        /// Both tweens report to ResetShakingAndGrowAnimation instead of the caller, and the
        /// caller's callback is stored as the reset callback, which runs as the reset tweens end.
        /// willBeResetExternally is true so the data survives for those reset tweens.
        /// </summary>
        public void AnimateShakingAndGrowThanReset(GameObject animatedObject, float animationTime, global::System.Action<GameObject> onAnimationCompleted)
        {
            TweenAnimationParams animationParams =
                SetAnimationParams(animatedObject, animationTime, true, ResetShakingAndGrowAnimation, onAnimationCompleted);
            PlayShakingAnimation(animationParams);
            PlayGrowAnimation(animationParams);
        }

        public void AnimateShakingAndGrow(GameObject animatedObject, global::System.Action<GameObject> onAnimationCompleted, float animationTime, bool willBeResetExternally)
        {
            TweenAnimationParams animationParams =
                SetAnimationParams(animatedObject, animationTime, willBeResetExternally, onAnimationCompleted);
            PlayShakingAnimation(animationParams);
            PlayGrowAnimation(animationParams);
        }

        public void ThrowObjectOutOfTheScene(GameObject animatedObject, global::System.Action<GameObject> onAnimationCompleted)
        {
            bool willBeResetExternally = false;
            TweenAnimationParams animationParams =
                SetAnimationParams(animatedObject, ThrowFromSceneAnimationTime, willBeResetExternally, onAnimationCompleted);
            // LeanTween.move on a GameObject sets its world position, so (-200, -200, 0) is a
            // world-space point.
            var tween = LeanTween.move(animationParams.AnimatedObject, new Vector3(-200, -200, 0), animationParams.AnimationTime).setEase(LeanTweenType.easeInCubic);
            var leanTweenProperties = new LeanTweenProperties(tween.id, tween.type);
            animationParams.Tweens.Add(leanTweenProperties);
            tween.setOnComplete(OnAnimationCompleted, leanTweenProperties);
        }

        public void ThrowToDestination(GameObject animatedObject, Vector3 destination, global::System.Action<GameObject> onAnimationCompleted)
        {
            bool willBeResetExternally = false;
            TweenAnimationParams animationParams =
                SetAnimationParams(animatedObject, ThrowToDestinationAnimationTime, willBeResetExternally, onAnimationCompleted);
            var tween = LeanTween.move(animationParams.AnimatedObject, destination, animationParams.AnimationTime).setEase(LeanTweenType.easeInCubic);
            var leanTweenProperties = new LeanTweenProperties(tween.id, tween.type);
            animationParams.Tweens.Add(leanTweenProperties);
            tween.setOnComplete(OnAnimationCompleted, leanTweenProperties);
        }

        /// <summary>
        /// The target is the current local scale times GrowIncreaseScale; for example, (1, 1, 1)
        /// becomes (1.5, 1.5, 1.5) with the default.
        /// </summary>
        private void PlayGrowAnimation(TweenAnimationParams animationParams)
        {
            Vector3 animationScale = new Vector3(
                animationParams.AnimatedObject.transform.localScale.x * GrowIncreaseScale,
                animationParams.AnimatedObject.transform.localScale.y * GrowIncreaseScale,
                animationParams.AnimatedObject.transform.localScale.z * GrowIncreaseScale);
            var tween = LeanTween.scale(animationParams.AnimatedObject, animationScale, animationParams.AnimationTime).setEase(LeanTweenType.linear);
            var leanTweenProperties = new LeanTweenProperties(tween.id, tween.type);
            animationParams.Tweens.Add(leanTweenProperties);
            // Passing the properties object lets OnAnimationCompleted find this parameter set by
            // tween id.
            tween.setOnComplete(OnAnimationCompleted, leanTweenProperties);
        }

        private void PlayResetGrowAnimation(TweenAnimationParams animationParams, int tweenID)
        {
            // Reuses the original grow tween's properties as completion data, so
            // OnResetAnimationCompleted can find the set through the id still stored in Tweens.
            LeanTween.scale(animationParams.AnimatedObject, animationParams.StartScale,
                animationParams.AnimationTime).setEase(LeanTweenType.linear).setOnComplete(OnResetAnimationCompleted, animationParams.GetTween(tweenID));
        }

        private void PlayShakingAnimation(TweenAnimationParams animationParams)
        {
            // Number of ping-pong loops needed to fill AnimationTime, truncated to an integer: 0.5
            // seconds with ShakingTime 0.05 gives 0.5 / 0.05 / 2 = 5.
            int tweeningTime = (int)(animationParams.AnimationTime / ShakingTime / 2);
            var tween = LeanTween.rotateAroundLocal(animationParams.AnimatedObject, Vector3.right, ShakeRotateRange, ShakingTime)
                .setEase(LeanTweenType.pingPong)
                .setLoopPingPong(tweeningTime);
            var leanTweenProperties = new LeanTweenProperties(tween.id, tween.type);
            animationParams.Tweens.Add(leanTweenProperties);
            tween.setOnComplete(OnAnimationCompleted, leanTweenProperties);
        }

        /// <summary>
        /// Always builds a new instance, so TweenCompletedCount starts at 0. The starting position,
        /// rotation and scale are captured here, before any tween moves the object, for later reset
        /// tweens.
        /// </summary>
        private TweenAnimationParams SetAnimationParams(GameObject animatedObject, float animationTime, bool willBeResetExternally, global::System.Action<GameObject> onAnimationCompleted = null, global::System.Action<GameObject> onResetAnimationCompleted = null)
        {
            TweenAnimationParams animationParams = new TweenAnimationParams();
            animationParams.Reset();
            animationParams.AnimatedObject = animatedObject;
            animationParams.OnAnimationCompleted = onAnimationCompleted;
            animationParams.OnResetAnimationCompleted = onResetAnimationCompleted;
            animationParams.AnimationTime = animationTime;
            animationParams.StartPosition = animatedObject.transform.localPosition;
            animationParams.StartRotation = animatedObject.transform.localRotation;
            animationParams.StartScale = animatedObject.transform.localScale;
            animationParams.ResetDataOnAnimationsCompleted = !willBeResetExternally;

            // Reuses the first free slot instead of growing the list. Unity's null check is also
            // true for a destroyed GameObject, so that object's slot is reused as well.
            if (_animationParams.Exists(x => x.AnimatedObject == null))
            {
                int index = _animationParams.FindIndex(x => x.AnimatedObject == null);
                _animationParams[index] = animationParams;
            }
            else
            {
                _animationParams.Add(animationParams);
            }

            return animationParams;
        }

        /// <summary>
        /// Removes the finished tween's id and resets only once none remain, so the slot is freed
        /// after every reset tween has ended.
        /// </summary>
        private void ResetAnimationParams(TweenAnimationParams animationParams, int tweenID)
        {
            animationParams.RemoveTween(tweenID);
            if (animationParams.Tweens.Count == 0)
            {
                animationParams.Reset();
            }
        }

        private void PlayResetShakeAnimation(TweenAnimationParams animationParams, int tweenID)
        {
            // Rotates back to the starting rotation.
            LeanTween.rotateLocal(animationParams.AnimatedObject, animationParams.StartRotation.eulerAngles, 1f)
                .setEase(LeanTweenType.linear)
                .setOnComplete(OnResetAnimationCompleted, animationParams.GetTween(tweenID));
        }

        /// <summary>
        /// Tweens scale and rotation back to the values captured when the shake and grow started;
        /// both lookups find the same set because both tweens were recorded in it.
        /// </summary>
        private void ResetShakingAndGrowAnimation(GameObject animatedObject)
        {
            TweenAnimationParams animationParams =
                _animationParams.Find(x => x.AnimatedObject == animatedObject && x.ContainsTweenActionType(TweenAction.SCALE));
            int tweenID = animationParams.GetAnimationIdByTweenActionType(TweenAction.SCALE);
            PlayResetGrowAnimation(animationParams, tweenID);

            animationParams =
                _animationParams.Find(x => x.AnimatedObject == animatedObject && x.ContainsTweenActionType(TweenAction.ROTATE_AROUND_LOCAL));
            tweenID = animationParams.GetAnimationIdByTweenActionType(TweenAction.ROTATE_AROUND_LOCAL);
            PlayResetShakeAnimation(animationParams, tweenID);
        }

        /// <summary>
        /// Prefers the reset callback and uses the ordinary completion callback only when no reset
        /// callback is set. It runs as each reset tween completes, before that tween's id is
        /// removed.
        /// </summary>
        private void OnResetAnimationCompleted(object tweenObject)
        {
            LeanTweenProperties tween = tweenObject as LeanTweenProperties;
            TweenAnimationParams animationParams = _animationParams.Find(x => x.ContainsTweenID(tween.ID));

            if (animationParams.OnResetAnimationCompleted != null)
            {
                animationParams.OnResetAnimationCompleted.Invoke(animationParams.AnimatedObject);
            }
            else if (animationParams.OnAnimationCompleted != null)
            {
                animationParams.OnAnimationCompleted.Invoke(animationParams.AnimatedObject);
            }

            ResetAnimationParams(animationParams, tween.ID);
        }

        /// <summary>
        /// Counts one finished tween. When the count reaches the number of tweens and a callback is
        /// set, it invokes the callback and then resets the set unless it is to be reset
        /// externally. With no callback set, the set is neither reported nor reset here.
        /// </summary>
        private void OnAnimationCompleted(object tweenObject)
        {
            LeanTweenProperties tween = tweenObject as LeanTweenProperties;
            TweenAnimationParams animationParams = _animationParams.Find(x => x.ContainsTweenID(tween.ID));

            animationParams.TweenCompletedCount++;
            if (animationParams.IsAllTweensCompleted && animationParams.OnAnimationCompleted != null)
            {
                animationParams.OnAnimationCompleted.Invoke(animationParams.AnimatedObject);
                if (animationParams.ResetDataOnAnimationsCompleted)
                {
                    animationParams.Reset();
                }
            }
        }
    }
}
