/*
 * Plays the animated intro shown at the start of combat and closes it after a fixed time or a
 * click. PlayIntro shows the renderer, tweens the player ship, the enemy and the fight logo from
 * their starting positions, recorded in Awake, to their destination objects, and then starts a
 * timer. Either the timer or a left click in Update calls StopIntro, which tweens the three
 * objects back. When the player ship's return tween completes, the music is stopped, the renderer
 * is hidden and OnCloseScreen is invoked.
 */
using ZalroTia.HereBeDragons.System.Audio;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class CombatIntroScreen : MonoBehaviour
    {
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        public AudioClip IntroTheme;

        public delegate void CloseScreen();

        public GameObject Renderer;
        public GameObject PlayerShip;
        public GameObject Enemy;
        public GameObject FightLogo;

        public GameObject LeftSideDestination;
        public GameObject RightSideDestination;

        public GameObject FightLogoDestination;

        private SkeletonGraphic _playerShipSkeletonAnimation;

        private Vector3 _playerShipHidePosition;
        private Vector3 _enemyHidePosition;
        private Vector3 _fightLogoHidePosition;

        private Coroutine _waitAndStopCoroutine;
        /// <summary>
        /// _isStopping lets StopIntro run only once per intro; PlayIntro resets it.
        /// </summary>
        private bool _isStopping;

        /// <summary>
        /// Number of seconds before the intro closes on its own; the show and hide speeds are
        /// LeanTween durations in seconds.
        /// </summary>
        public float DurationTime = 7.0f;

        public float AnimationShowSpeed = 1.5f;
        public float AnimationHideSpeed = 1.0f;

        public LeanTweenType AnimationShowTweenType = LeanTweenType.easeOutQuad;
        public LeanTweenType AnimationHideTweenType = LeanTweenType.easeOutQuad;

        /// <summary>
        /// Invoked without a null check when the intro finishes, so it must be assigned before
        /// PlayIntro is called.
        /// </summary>
        public CloseScreen OnCloseScreen;

        void Initialize()
        {

        }
        void Awake()
        {
            _playerShipSkeletonAnimation = PlayerShip.GetComponent<SkeletonGraphic>();

            // The positions the objects have in the scene at Awake are where they return to when
            // the intro stops.
            _playerShipHidePosition = PlayerShip.transform.position;
            _enemyHidePosition = Enemy.transform.position;
            _fightLogoHidePosition = FightLogo.transform.position;
        }

        void Update()
        {
            // Clicks are ignored while the intro is hidden.
            if (!Renderer.activeInHierarchy)
                return;

            // A click skips the rest of the intro; StopIntro queues the hide tweens only once per
            // intro.
            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                StopIntro();
            }
        }

        public void PlayIntro()
        {
            Show();
            _isStopping = false;

            AnimateShowPlayerShip();
            AnimateShowEnemy();
            AnimateShowFightLogo();

            _waitAndStopCoroutine = StartCoroutine(WaitAndStopIntro(DurationTime));
        }

        protected IEnumerator WaitAndStopIntro(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Clearing the handle first keeps StopIntro from calling StopCoroutine on the
            // coroutine that is running it.
            _waitAndStopCoroutine = null;
            StopIntro();
        }

        public void StopIntro()
        {
            if (_isStopping)
                return;
            _isStopping = true;

            if (_waitAndStopCoroutine != null)
            {
                StopCoroutine(_waitAndStopCoroutine);
                _waitAndStopCoroutine = null;
            }

            // Only the player ship's hide tween has a completion callback, so the screen closes
            // when that tween ends; with the default speeds all three hide tweens last the same
            // one second.
            AnimateHidePlayerShip();
            AnimateHideEnemy();
            AnimateHideFightLogo();
        }

        private void OnStopIntro()
        {
            _hbdAudioManager.StopMusic();

            Hide();

            OnCloseScreen();
        }

        private void AnimateShowPlayerShip()
        {
            // Play
            TrackEntry trackEntry = _playerShipSkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
            trackEntry.TimeScale = 2.0f;
            _playerShipSkeletonAnimation.AnimationState.SetAnimation(1, "cannonShot1", true);
            _playerShipSkeletonAnimation.AnimationState.SetAnimation(2, "cannonShot2", true);
            _playerShipSkeletonAnimation.AnimationState.SetAnimation(3, "cannonShot3", true);
            _playerShipSkeletonAnimation.AnimationState.SetAnimation(4, "cannonShot4", true);

            // Walk
            LeanTween.move(PlayerShip, LeftSideDestination.transform.position, AnimationShowSpeed).setEase(AnimationShowTweenType);
        }
        private void AnimateHidePlayerShip()
        {
            // Walk
            LTDescr lt = LeanTween.move(PlayerShip, _playerShipHidePosition, AnimationHideSpeed).setEase(AnimationHideTweenType);

            lt.setOnComplete(OnStopIntro);
        }

        private void AnimateShowEnemy()
        {
            LeanTween.move(Enemy, RightSideDestination.transform.position, AnimationShowSpeed).setEase(AnimationShowTweenType);
        }
        private void AnimateHideEnemy()
        {
            LeanTween.move(Enemy, _enemyHidePosition, AnimationHideSpeed).setEase(AnimationHideTweenType);
        }

        private void AnimateShowFightLogo()
        {
            LeanTween.move(FightLogo, FightLogoDestination.transform.position, AnimationShowSpeed).setEase(AnimationShowTweenType);
        }
        private void AnimateHideFightLogo()
        {
            LeanTween.move(FightLogo, _fightLogoHidePosition, AnimationHideSpeed).setEase(AnimationHideTweenType);
        }

        private void Show()
        {
            Renderer.SetActive(true);
        }

        private void Hide()
        {
            Renderer.SetActive(false);
        }
    }
}
