/*
 * Plays the ship's arrival and departure for the trailer. PlayArrive moors the ship, then three
 * morale animations play at staggered delays. The last one's completion waits two more seconds
 * before the ship sails off through a chain of LeanTween moves, each of which starts the next when
 * it completes. After the final leg the ship moors again, idles and raises OnEnd. _trackEntry
 * holds whichever Spine entry was last set on track 0.
 */
using System;
using System.Collections;
using Spine;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class ColumbusShip : MonoBehaviour
    {
        public Spine.Unity.SkeletonAnimation Shark;
        public Spine.Unity.SkeletonAnimation Renderer;
        public MoraleAnimation MoraleUp;
        public MoraleAnimation MoraleUp2;
        public MoraleAnimation MoraleUp3;

        public Action OnEnd;
        
        private const string LaunchAnimationName = "moorOut";
        private const string ArriveAnimationName = "moorIn";
        private const string ArriveIdleAnimationName = "mooredShip";
        private const string SwimAnimationName = "sail";

        private TrackEntry _trackEntry;

        public void PlayArrive()
        {
            // Cancels any tweens running on this object so an earlier move does not fight the new
            // arrival.
            LeanTween.cancel(gameObject);
            
            _trackEntry = Renderer.AnimationState.SetAnimation(0, ArriveAnimationName, false);
            _trackEntry.TimeScale = 1f;
            _trackEntry.Complete += OnCompleteMoorOut;
        }

        /// <summary>
        /// Runs when the moorIn animation completes and switches the ship to the looping moored
        /// idle.
        /// </summary>
        public void OnCompleteMoorOut(TrackEntry trackEntry)
        {
            _trackEntry = Renderer.AnimationState.SetAnimation(0, ArriveIdleAnimationName, true);
            _trackEntry.TimeScale = 1f;
            
            // The delays of 0.1, 0.3 and 0.5 seconds stagger the three animations. Only the third
            // passes a callback, so the departure is timed from it alone.
            MoraleUp.PlayUp(.1f);
            MoraleUp2.PlayUp(.3f);
            MoraleUp3.PlayUp(.5f, AfterBirdsDelay);
        }

        public void OnCompleteLastUp() 
        {
            _trackEntry = Renderer.AnimationState.SetAnimation(0, SwimAnimationName, true);
            // A TimeScale of 10 plays the sail animation ten times faster than normal.
            _trackEntry.TimeScale = 10f;
            
            // setSpeed(40) makes LeanTween work out each leg's time from its distance. The legs
            // run to x 10, then (16, 10), x 30, (90, 15) and (100, 30).
            LeanTween.moveLocalX(gameObject, 10f, 40f)
                .setEase(LeanTweenType.linear).setSpeed(40).setOnComplete(OnCompleteBack1);
        }

        public void OnCompleteBack1()
        {
            // The shark is hidden once the first leg ends.
            Shark.gameObject.SetActive(false);
            LeanTween.moveLocal(gameObject, new Vector3(16f, 10f, gameObject.transform.position.z), 40f)
                .setEase(LeanTweenType.linear).setSpeed(40).setOnComplete(OnCompleteBack2);
        }
        
        public void OnCompleteBack2()
        {
            LeanTween.moveLocalX(gameObject, 30f, 40f)
                .setEase(LeanTweenType.linear).setSpeed(40).setOnComplete(OnCompleteBack3);
        }
        
        public void OnCompleteBack3()
        {
            LeanTween.moveLocal(gameObject, new Vector3(90f, 15f, gameObject.transform.position.z), 40f)
                .setEase(LeanTweenType.linear).setSpeed(40).setOnComplete(OnCompleteBack4);
        }
        
        public void OnCompleteBack4()
        {
            LeanTween.moveLocal(gameObject , new Vector3(100f, 30f, gameObject.transform.position.z), 40f)
                .setEase(LeanTweenType.linear).setSpeed(40).setOnComplete(OnCompleteBack5);
        }
        
        public void OnCompleteBack5()
        {
            // On reaching the last point the ship plays moorIn again, with a separate completion
            // handler that ends the sequence.
            _trackEntry = Renderer.AnimationState.SetAnimation(0, ArriveAnimationName, false);
            _trackEntry.Complete += OnCompleteMoorOut2;
        }
        
        public void OnCompleteMoorOut2(TrackEntry trackEntry)
        {
            _trackEntry = Renderer.AnimationState.SetAnimation(0, ArriveIdleAnimationName, true);
            _trackEntry.TimeScale = 1f;
            
            // Invokes nothing if there are no subscribers; TrailerUpdater subscribes StartBattle
            // here.
            OnEnd?.Invoke();
        }

        private void AfterBirdsDelay()
        {
            StartCoroutine(AfterBirdsDelayCoroutine());
        }

        private IEnumerator AfterBirdsDelayCoroutine()
        {
            // WaitForSeconds counts scaled game time.
            yield return new WaitForSeconds(2f);
            OnCompleteLastUp();
            
        }
    }
}
