/*
 * Abstract base for UI show and hide effects. It holds the RectTransform, the show and hide target
 * positions, the completion callbacks, and the tween durations and ease types that subclasses use.
 * Awake runs the virtual Initialize; subclasses override it and call the base first, so
 * _rectTransform is set before they read positions.
 */
using System;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
    /// <summary>
    /// Use it when you want to add show-up/hide effect over a gameobject.
    /// </summary>
    public abstract class UI_ShowHideAnimationView : BaseAnimationView
    {
        [SerializeField]
        protected RectTransform _showPosition;
        [SerializeField]
        protected RectTransform _hidePosition;
        /// <summary>
        /// Assigned in Initialize, so it is null before Awake runs.
        /// </summary>
        protected RectTransform _rectTransform;
        public Action OnShowAnimationCompleted;
        public Action OnHideAnimationCompleted;

        /// <summary>
        /// Seconds; subclasses draw a random time between the minimum and the maximum.
        /// </summary>
        public float ShowAnimationTimeMin = 0.3f;
        public float ShowAnimationTimeMax = 0.5f;
        public LeanTweenType ShowTweenType = LeanTweenType.easeOutBack;
        public RectTransform ShowPosition
        {
            get { return _showPosition; }
        }
        [Header("Hide")]
        public float HideAnimationTimeMin = 0.1f;
        public float HideAnimationTimeMax = 0.2f;
        public LeanTweenType HideTweenType;
        public RectTransform HidePosition
        {
            get { return _hidePosition; }
        }

        private void Awake()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            _rectTransform = GetComponent<RectTransform>();
        }
    }
}
