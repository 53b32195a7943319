/*
 * Holds the state of one tweened animation of a GameObject: the tweens started for it, its
 * starting transform values, and the callbacks to run when all tweens finish or when a reset tween
 * finishes. Completion is tracked by incrementing TweenCompletedCount and comparing it with the
 * number of recorded tweens. Lookups by tween id or action type let completion handlers find the
 * owning parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
    /// <summary>
    /// Parameters that are needed for LeanTween animations.
    /// </summary>
    public class TweenAnimationParams
    {
        private List<LeanTweenProperties> _tweens;
        public GameObject AnimatedObject;
        public Action<GameObject> OnAnimationCompleted;
        public Action<GameObject> OnResetAnimationCompleted;
        public float AnimationTime;
        public Vector3 StartPosition;
        public Quaternion StartRotation;
        public Vector3 StartScale;
        /// <summary>
        /// When true, the completion handler resets this object once every tween has finished; when
        /// false, the data is kept for a later reset animation.
        /// </summary>
        public bool ResetDataOnAnimationsCompleted;
        public int TweenCompletedCount;

        public TweenAnimationParams()
        {
            _tweens = new List<LeanTweenProperties>();
        }

        public List<LeanTweenProperties> Tweens
        {
            get { return _tweens; }
        }

        /// <summary>
        /// True when the completed count reaches the number of tweens, e.g. 2 of 2 for a shake plus
        /// a grow.
        /// </summary>
        public bool IsAllTweensCompleted
        {
            get { return TweenCompletedCount == _tweens.Count; }
        }

        public bool ContainsTweenActionType(TweenAction tweenActionType)
        {
            return _tweens.Exists(x => x.TweenActionType == tweenActionType);
        }

        /// <summary>
        /// Returns the id of the first tween with that action, or -1 when none exists.
        /// </summary>
        public int GetAnimationIdByTweenActionType(TweenAction tweenActionType)
        {
            var tween = _tweens.Find(x => x.TweenActionType == tweenActionType);
            return tween != null ? tween.ID : -1;
        }

        public LeanTweenProperties GetTween(int animationID)
        {
            return _tweens.Find(x => x.ID == animationID);
        }

        public bool ContainsTweenID(int animationID)
        {
            return _tweens.Exists(x => x.ID == animationID);
        }

        /// <summary>
        /// Does nothing when no tween has that id.
        /// </summary>
        public void RemoveTween(int animationID)
        {
            int index = _tweens.FindIndex(x => x.ID == animationID);
            if (index < 0)
            {
                return;
            }

            _tweens.RemoveAt(index);
        }

        /// <summary>
        /// Clearing AnimatedObject marks this instance as a free slot for reuse;
        /// TweenCompletedCount and ResetDataOnAnimationsCompleted are left unchanged.
        /// </summary>
        public void Reset()
        {
            Tweens.Clear();
            AnimatedObject = null;
            OnAnimationCompleted = null;
            OnResetAnimationCompleted = null;
            AnimationTime = -1;
            StartPosition = Vector3.zero;
            StartRotation = Quaternion.identity;
            StartScale = Vector3.zero;
        }
    }
}
