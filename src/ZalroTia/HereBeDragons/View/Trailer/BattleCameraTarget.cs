/*
 * Scripts a trailer camera sequence by moving this object with LeanTween. Run starts the first
 * three battles and sends the object along a spline. Phase two then starts the fourth battle,
 * moves the object on in x, and launches two fake camera transforms from its position, both added
 * as ProCamera2D targets. When the phase-two move ends, phase three cancels the tweens on all
 * three objects and moves the cherub across. The cherub's completion plays its "blow" animation
 * once and then loops "idle".
 */
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using UnityEngine;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine.UI;
using Zenject;
using Data.Character;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class BattleCameraTarget : MonoBehaviour
    {
        public BattleOne BattleOne = null;
        public BattleTwo BattleTwo = null;
        public BattleThree BattleThree = null;
        public BattleFour BattleFour = null;

        public Transform BattleFakeCamera = null;
        public Transform BattleFakeCamera2 = null;
        
        public SkeletonAnimation Cherub = null;
        
        [Inject] private ProCamera2D _mainCamera = null;
        
        /// <summary>
        /// Countdown of pending cherub animations; OnShowCompleted runs when a completion callback
        /// brings it to zero.
        /// </summary>
        private int _animationCount = 0;
        
        private const float RotateTime = 0.5f;
        private const float RotateLevel = 20f;
        private const float ShowTime = 0.5f;

        public void Run()
        {
            BattleOne.Run();
            BattleTwo.Run();
            BattleThree.Run();
            
            // LeanTween splines treat the first and last points as control points, so the start is
            // repeated to begin the path at the current position.
            LTSpline ltSpline = new LTSpline(new Vector3[]
            {
                new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z),
                new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z),
                new Vector3(90f, 11f, this.gameObject.transform.position.z),
                new Vector3(87f, 11f, this.gameObject.transform.position.z),
                new Vector3(87f, 12f, this.gameObject.transform.position.z),
            });
            // setSpeed makes LeanTween derive the duration from path length and speed, so the time
            // argument does not set the pace.
            LeanTween.moveSpline(this.gameObject, ltSpline, 40)
                .setOrientToPath(true)
                .setEase(LeanTweenType.easeInOutSine)
                .setSpeed(2.5f)
                .setOnComplete(OnCompletePhaseTwo);
        }
        
        protected void OnCompletePhaseOne()
        {
            LeanTween.moveLocalX(this.gameObject, 75f, 40f)
                .setEase(LeanTweenType.notUsed)
                .setSpeed(1)
                .setOnComplete(OnCompletePhaseTwo);
        }
        
        protected void OnCompletePhaseTwo()
        {
            BattleFour.Run();
            
            LeanTween.moveLocalX(this.gameObject, 40f, 40f).setEase(LeanTweenType.easeInOutSine).setSpeed(4)
                .setOnComplete(OnCompletePhaseThree);
            // Both fake cameras first snap to this object's position, so their tweens start where
            // the spline ended.
            BattleFakeCamera.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            
            LeanTween.moveLocalY(BattleFakeCamera.gameObject, 32f, 40f)
                .setEase(LeanTweenType.easeInOutSine)
                .setSpeed(4);
            
            BattleFakeCamera2.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            
            LeanTween.moveLocal(BattleFakeCamera2.gameObject, new Vector3(40f, 12f, transform.position.z), 40f)
                .setEase(LeanTweenType.easeInOutSine)
                .setSpeed(8);
            
            // Adding the fake cameras as targets lets ProCamera2D frame the moving points
            // together.
            _mainCamera.AddCameraTarget(BattleFakeCamera);
            _mainCamera.AddCameraTarget(BattleFakeCamera2);
        }

        protected void OnCompletePhaseThree()
        {
            // Stops any tweens still running on the fake cameras and on this object before the
            // cherub takes over.
            LeanTween.cancel(this.gameObject);
            LeanTween.cancel(BattleFakeCamera.gameObject);
            LeanTween.cancel(BattleFakeCamera2.gameObject);
            
            CherubShow();
        }

        public void CherubShow()
        {
            // Set before the move starts so each completion callback can count it down.
            _animationCount = 2;

            LeanTween.move(Cherub.gameObject, new Vector3(26.68f, Cherub.transform.position.y, Cherub.transform.position.z), 140f).setEase(LeanTweenType.easeInOutSine)
                .setOnComplete(OnMoveCompleted)
                    .setSpeed(4);
        }

        public void OnRotateCompleted()
        {
            _animationCount--;
            if (_animationCount == 0)
            {
                OnShowCompleted();
            }
        }

        public void OnMoveCompleted()
        {
            _animationCount--;
            if (_animationCount == 0)
            {
                OnShowCompleted();
            }
        }

        public void OnShowCompleted()
        {
            // Track 0 plays "blow" once; its Complete event switches the same track to a looping
            // "idle".
            TrackEntry trackEntry = Cherub.state.SetAnimation(0, "blow", false);
            trackEntry.Complete += OnShowCompleted2;
        }

        public void OnShowCompleted2(TrackEntry trackEntry)
        {
            Cherub.state.SetAnimation(0, "idle", true);
        }
    }
}
