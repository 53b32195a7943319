/*
 * Moves a combat entity's view sideways with LeanTween to stage entrances and exits. Run is the
 * entrance: the view is pushed a random distance to the side opposite its facing, then walks back
 * to its original spot, returns to idle and calls the completion callback; Finish jumps straight
 * to that end. The other methods move the view by a fixed offset, past the right screen edge, or
 * at a given speed toward either edge, the last also firing a one-shot callback when the view
 * crosses a screen threshold. Each call replaces the stored completion callback, which like
 * _uiCombatEntity and _destinationPosition is inherited.
 */
using System;
using ZalroTia.HereBeDragons.Data.Animation;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ZalroTia.HereBeDragons.View.Combat {
    public class CombatMoveAppearanceClip : CombatAppearanceClip {
        #region Variables

        private float _pointCenterX;
        private bool _isRight;
        private Action<UI_CombatEntity> _onMoveAwayFromScreenCompleted;

        /// <summary>
        /// Offsets in world units. Run picks one at random between these two values; the exit
        /// methods use DefaultOffsetFrom as the distance to overshoot past the screen edge.
        /// </summary>
        public float DefaultOffsetFrom = 12.0f;
        public float DefaultOffsetTo = 15.0f;
        /// <summary>
        /// Durations in seconds. Run picks its tween time in this range, and MoveRangeTimeFrom is
        /// the fallback when a non-positive time is passed.
        /// </summary>
        public float MoveRangeTimeFrom = 2.5f;
        public float MoveRangeTimeTo = 3.0f;

        #endregion Variables

        #region Methods

        public void MoveDefaultOffset(float moveTime, float offset, Action newOnComplete) {
            if (moveTime <= 0) moveTime = MoveRangeTimeFrom;
            _onComplete = newOnComplete;

            _uiCombatEntity.Animation.PlayAnimation(AnimationTypeToPlay,
                _uiCombatEntity.SkeletonAnimation);
            var moveVector = new Vector3(transform.position.x + offset, transform.position.y,
                transform.position.z);
            LeanTween.move(gameObject, moveVector, moveTime).setEaseLinear()
                .setOnComplete(OnMoveCompleted);
        }

        public void MoveAwayFromScreen(float moveTime, Action newOnComplete) {
            if (moveTime <= 0) moveTime = MoveRangeTimeFrom;
            _onComplete = newOnComplete;

            _uiCombatEntity.Animation.PlayAnimation(AnimationTypeToPlay,
                _uiCombatEntity.SkeletonAnimation);

            // Top-right corner of the screen in world space; only its x is used, so the view ends
            // DefaultOffsetFrom units past the right edge.
            var screenEdgePoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,
                Screen.height,
                Camera.main.nearClipPlane));
            var moveVector = new Vector3(screenEdgePoint.x + DefaultOffsetFrom,
                transform.position.y, transform.position.z);
            LeanTween.move(gameObject, moveVector, moveTime).setEaseLinear()
                .setOnComplete(OnMoveCompleted);
        }

        /// <summary>
        /// Flips the skeleton when the travel direction differs from its facing. Only the leftward
        /// case calls the completion callback, and it does so at once, before the move plays out.
        /// The screen-passed callback fires through OnMoveCenterUpdate.
        /// </summary>
        public void MoveAwayFromScreenWithSpeed(float speed, bool newIsRight, Action newOnComplete,
            Action<UI_CombatEntity> newOnMoveAwayFromScreenCompleted) {
            _onMoveAwayFromScreenCompleted = newOnMoveAwayFromScreenCompleted;
            _onComplete = newOnComplete;
            _isRight = newIsRight;
            
            if ((!_isRight && _uiCombatEntity.IsFaceRight) || (_isRight && !_uiCombatEntity.IsFaceRight)) {
                _uiCombatEntity.SkeletonAnimation.skeleton.flipX = !_uiCombatEntity.SkeletonAnimation.skeleton.flipX;
            }
            
            _uiCombatEntity.Animation.PlayAnimation(AnimationTypeToPlay,
                _uiCombatEntity.SkeletonAnimation);

            Vector3 screenEdgePoint;
            Vector3 screenCenterPoint;
            
            if (_isRight) {
                screenEdgePoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,
                    Screen.height,
                    Camera.main.nearClipPlane));
                // Dividing by 2.3 places the rightward threshold about 43% across the screen, e.g.
                // near 835 px on a 1920 px wide screen.
                screenCenterPoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2.3f,
                    Screen.height / 2.3f,
                    Camera.main.nearClipPlane));
            }
            else {
                screenEdgePoint = Camera.main.ScreenToWorldPoint(new Vector3(0,
                    0,
                    Camera.main.nearClipPlane));
                screenCenterPoint = screenEdgePoint;
            }
            
            _pointCenterX = screenCenterPoint.x;
            
            // The target is DefaultOffsetFrom world units beyond the chosen edge in the direction of
            // travel, e.g. a left edge at x = 10 gives x = -2 with the default of 12.
            var moveVector = new Vector3(screenEdgePoint.x + (_isRight ? DefaultOffsetFrom : -DefaultOffsetFrom),
                transform.position.y, transform.position.z);
            // The zero duration is replaced by setSpeed, which makes LeanTween derive the time
            // from distance divided by speed.
            LeanTween.move(gameObject, moveVector, 0)
                .setEaseLinear().setOnUpdate(OnMoveCenterUpdate).setSpeed(speed);

            if (!_isRight) {
                _onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Run combatEntity appearance.
        /// </summary>
        public override void Run(Action newOnComplete) {
            _onComplete = newOnComplete;
            _uiCombatEntity.Renderer.enabled = true;
            _uiCombatEntity.Animation.PlayAnimation(AnimationTypeToPlay,
                _uiCombatEntity.SkeletonAnimation);

            // The view starts on the side it faces away from, e.g. facing right with a random
            // offset of 13, it starts 13 units to the left and walks right into place.
            var faceDirection = 1.0f;
            if (_uiCombatEntity.IsFaceRight) {
                faceDirection = -1.0f;
            }

            _destinationPosition = new Vector3(transform.position.x, transform.position.y,
                transform.position.z);
            var moveTOffset = Random.Range(DefaultOffsetFrom, DefaultOffsetTo);
            transform.position = new Vector3(transform.position.x + moveTOffset * faceDirection,
                transform.position.y,
                transform.position.z);

            // The random value is used as the tween duration in seconds.
            var moveDistance = Random.Range(MoveRangeTimeFrom, MoveRangeTimeTo);
            LeanTween.move(gameObject, _destinationPosition, moveDistance)
                .setEaseLinear().setOnComplete(OnMoveCompleted);
        }

        /// <summary>
        /// Cancels every tween on this object and snaps to the destination, so the completion
        /// callback still runs when the entrance is cut short.
        /// </summary>
        public override void Finish() {
            LeanTween.cancel(gameObject);
            gameObject.transform.position = _destinationPosition;
            OnMoveCompleted();
        }

        private void OnMoveCompleted() {
            _uiCombatEntity.Animation.PlayAnimation(AnimationType.Idle,
                _uiCombatEntity.SkeletonAnimation);
            _onComplete?.Invoke();
        }

        /// <summary>
        /// Runs on every tween update; the screen-passed callback fires once when the threshold
        /// is crossed.
        /// </summary>
        private void OnMoveCenterUpdate(Vector3 val, object go) {
            if (_isRight) {
                if (val.x > _pointCenterX) InvokeMoveAwayFromScreenCompleted();
            }
            else {
                if (val.x < _pointCenterX) InvokeMoveAwayFromScreenCompleted();
            }
        }

        /// <summary>
        /// The field is cleared before the call, so later update ticks past the threshold do
        /// nothing, and a callback that starts a new move can store a new one.
        /// </summary>
        private void InvokeMoveAwayFromScreenCompleted() {
            var callback = _onMoveAwayFromScreenCompleted;
            _onMoveAwayFromScreenCompleted = null;
            callback?.Invoke(_uiCombatEntity);
        }

        #endregion Methods
    }

    /// <summary>
    /// Plain holder pairing an attack symbol object with the view it is aimed at.
    /// </summary>
    public class AttackSymbolParameters {
        #region Variables

        private GameObject _attackSymbol;

        #endregion Variables

        #region Properties

        public GameObject AttackSymbol {
            get => _attackSymbol;
            set => _attackSymbol = value;
        }
        
        public UI_CombatEntity Destination { get; set; }

        #endregion Properties
    }
}
