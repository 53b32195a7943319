/*
 * Drives a ship view through a chained embark sequence. Initialize caches the audio manager and
 * the animation, skeleton and portrait components, and the starting x scale. Setup then shows the
 * ship and resets its position, portraits, scale and skin. PlayEmbarkAnimations runs a chain in
 * which each step's completion callback starts the next: move-begin, aim-begin, a horizontal flip
 * tween, aim-end, then a charge animation with a leftward move, ending in idle and the caller's
 * callback.
 */
using System;
using Spine.Unity;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game.Europe
{
    public class UI_EuropeShip : MonoBehaviour
    {
        [SerializeField] private Transform _shipDefaultPosition;

        public PortraitsManager PortraitsManager => _portraitsManager;
        
        private Action _embarkCompleted;
        
        private HBDAudioManager _hbdAudioManager;
        private HBDAnimation _hbdAnimation;
        private SkeletonAnimation _skeletonAnimation;
        private PortraitsManager _portraitsManager;

        /// <summary>
        /// Captured in Initialize so Setup can undo the mirroring that the embark turn leaves on
        /// the transform.
        /// </summary>
        private float _defaultScaleX;

        private const float FlipTime = 0.1f;
        private const float ShipSpeed = 2.0f;
        private const string PlayerShipSkinName = "playerShip";
        private const string ColumbusSkinName = "santa maria";
        

        /// <summary>
        /// Must run before Setup or any embark call, because it fills the component fields those
        /// methods use.
        /// </summary>
        public virtual void Initialize(HBDAudioManager hbdAudioManager)
        {
            _hbdAudioManager = hbdAudioManager;
            
            _hbdAnimation = GetComponent<HBDAnimation>();
            _skeletonAnimation = GetComponent<SkeletonAnimation>();
            _portraitsManager = GetComponent<PortraitsManager>();
            _defaultScaleX = transform.localScale.x;
        }

        public void Setup()
        {
            Enable(true);
            
            transform.position = _shipDefaultPosition.position;

            PortraitsManager.Initialize();
            PortraitsManager.SilentClearData();
            
            // Restores the captured x scale, so a ship mirrored by an earlier embark (for example
            // 1 turned to -1) faces its default way again.
            transform.localScale = new Vector3(_defaultScaleX, transform.localScale.y, transform.localScale.z);
            
            SetType(EmbarkShipType.Default);
        }

        private void PlayIdleAnimation()
        {
            _hbdAnimation.PlayAnimation(AnimationType.Idle, _skeletonAnimation);
        }

        public void Enable(bool isEnable)
        {
            gameObject.SetActive(isEnable);
        }
        
        /// <summary>
        /// The callback is stored until the chain ends, so a second call before then replaces the
        /// first caller's callback.
        /// </summary>
        public void PlayEmbarkAnimations(Action onCompleted)
        {
            _embarkCompleted = onCompleted;
            
            _hbdAudioManager.PlaySound(SoundAssetID.CutsceneShipMoor);
            _hbdAnimation.PlayAnimation(AnimationType.MoveBegin, _skeletonAnimation, PlayJumpUpAnimation);
        }

        private void PlayJumpUpAnimation(int animationId)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.CutsceneShipTurn);
            _hbdAnimation.PlayAnimation(AnimationType.AimBegin, _skeletonAnimation, PlayTurnAnimation);
        }

        private void PlayTurnAnimation(int animationId)
        {
            // Mirrors the ship by tweening x scale to its negation over FlipTime, for example 1 to
            // -1 in 0.1 seconds.
            LeanTween.scaleX(gameObject, transform.localScale.x * -1, FlipTime)
                .setEase(LeanTweenType.easeInOutCubic)
                .setOnComplete(PlayJumpDownAnimation);
        }

        private void PlayJumpDownAnimation()
        {
            _hbdAnimation.PlayAnimation(AnimationType.AimEnd, _skeletonAnimation, PlaySwimAnimation);
        }

        private void PlaySwimAnimation(int animationId)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.CutsceneShipMove);
            _hbdAnimation.PlayAnimation(AnimationType.Charge, _skeletonAnimation);

            // Moves 5 units left; setSpeed sets the duration from distance over speed, so 5 / 2
            // gives about 2.5 seconds in place of the zero time passed here.
            LeanTween
                .moveX(gameObject, transform.position.x - 5, 0.0f)
                .setEaseLinear()
                .setOnComplete(EmbarkAnimationCompleted)
                .setSpeed(ShipSpeed);
        }

        private void EmbarkAnimationCompleted()
        {
            PlayIdleAnimation();
            // The null-conditional call means a null onCompleted just ends the sequence.
            _embarkCompleted?.Invoke();
        }

        public void SetType(EmbarkShipType embarkShipType)
        {
            var skinName = PlayerShipSkinName;
            // Every type other than Columbus falls back to the player ship skin.
            if (embarkShipType == EmbarkShipType.Columbus)
            {
                skinName = ColumbusSkinName;
            }
            
            _skeletonAnimation.Skeleton.SetSkin(skinName);
            // Resetting to the setup pose makes the slots show the newly set skin's attachments.
            _skeletonAnimation.Skeleton.SetToSetupPose();
        }
    }
}
