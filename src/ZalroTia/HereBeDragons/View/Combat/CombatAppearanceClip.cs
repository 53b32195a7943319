/*
 * Plays a combat entity's entrance. Run records the final spot, shifts the entity 15 units
 * sideways and waits a random delay. It then plays the appearance sound and animation, and a tenth
 * of a second later moves the entity back and shows its renderer. When the animation completes, or
 * Finish cuts it short, the entity returns to idle and the completion callback fires. Initialize
 * must supply the audio manager before Run, because the delayed coroutine plays sound through it.
 */
using System.Collections;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.System.Audio;
using Spine.Unity;
using UnityEngine;


namespace ZalroTia.HereBeDragons.View.Combat
{
    public class CombatAppearanceClip : MonoBehaviour
    {
        #region - Variables -

        public AnimationType AnimationTypeToPlay;

        protected UI_CombatEntity _uiCombatEntity;
        protected global::System.Action  _onComplete;
        protected HBDAudioManager _hbdAudioManager;
        /// <summary>
        /// Sideways start offset in world units; for example, facing right gives direction -1, so x
        /// = 3 starts at 3 - 15 = -12.
        /// </summary>
        private const float _defaultOffset = 15f;
        protected Vector3 _destinationPosition;
        protected int _appearanceSoundIndex;
        public SoundAssetID AppearanceSoundAssetID = SoundAssetID.MonsterEmerged;

        /// <summary>
        /// Bounds in seconds of the random wait before the sound and animation start.
        /// </summary>
        public float PlayAnimationRangeTimeFrom = 1f;
        public float PlayAnimationRangeTimeTo = 3f;
        private IEnumerator _mainAnimation;
        private IEnumerator _displaySkeleton;
        #endregion

        #region - Properties -
        #endregion

        #region - Methods -
        #region - MonoBehaviour -
        private void Awake()
        {
            _uiCombatEntity = GetComponent<UI_CombatEntity>();
        }

        #endregion

        public void Initialize(HBDAudioManager newHbdAudioManager)
        {
            _hbdAudioManager = newHbdAudioManager;
        }
        
        /// <summary>
        /// An entity facing right starts on the negative-x side; any other entity starts on the
        /// positive-x side.
        /// </summary>
        public virtual void Run(global::System.Action newOnComplete)
        {
            _onComplete = newOnComplete;

            float direction = 1;
            if (_uiCombatEntity.IsFaceRight)
            {
                direction = -1;
            }

            _destinationPosition = new Vector3(transform.position.x,transform.position.y,transform.position.z);
            transform.position = new Vector3(transform.position.x + _defaultOffset * direction,transform.position.y,transform.position.z);
            
            var playAnimationDelay = Random.Range(PlayAnimationRangeTimeFrom, PlayAnimationRangeTimeTo);
            _mainAnimation = PlayMainAnimation(playAnimationDelay);
            StartCoroutine(_mainAnimation);
        }
        
        /// <summary>
        /// Stops both coroutines, places the entity at its final spot, shows it, and calls
        /// OnAnimationCompleted directly, so the callback fires even if the delay never ended.
        /// </summary>
        public virtual void Finish()
        {
            if (_mainAnimation != null)
            {
                StopCoroutine(_mainAnimation);
            }

            if (_displaySkeleton != null)
            {
                StopCoroutine(_displaySkeleton);
            }
            transform.position = _destinationPosition;
            _uiCombatEntity.Renderer.enabled = true;
            OnAnimationCompleted(0);
        }
        
        private IEnumerator PlayMainAnimation(float delay)
        {
            yield return new WaitForSeconds(delay);
            _appearanceSoundIndex = _hbdAudioManager.PlaySound(AppearanceSoundAssetID);
            _uiCombatEntity.Animation.PlayAnimation(AnimationTypeToPlay, _uiCombatEntity.SkeletonAnimation, OnAnimationCompleted);

            // Started once the animation is already playing, so the entity appears 0.1 s into it.
            _displaySkeleton = DisplaySkeleton();
            StartCoroutine(_displaySkeleton);

            yield return null;
        }

        private IEnumerator DisplaySkeleton()
        {
            yield return new WaitForSeconds(0.1f);
            transform.position = _destinationPosition;
            _uiCombatEntity.Renderer.enabled = true;
            yield return null;
        }
        
        /// <summary>
        /// Clears both coroutine handles so a later Finish has nothing to stop, switches to idle,
        /// then invokes the callback.
        /// </summary>
        private void OnAnimationCompleted(int animationId)
        {
            _mainAnimation = null;
            _displaySkeleton = null;
            _uiCombatEntity.Animation.PlayAnimation(AnimationType.Idle, _uiCombatEntity.SkeletonAnimation);

            if (_onComplete != null)
            {
                _onComplete();
            }
        }
        #endregion
    }
}
