/*
 * When an object named Cherub enters this trigger, plays its one-shot blow animation. When that
 * ends, it switches the cherub to looping idle and fades Title to full alpha over three seconds.
 * The skeleton found on entry is kept in _cherub for the completion handler.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class CherubTrigger :  MonoBehaviour
    {
        public GameObject Title;
        
        private Spine.Unity.SkeletonAnimation _cherub;
        private const float RotateTime = 0.5f;
        private const float RotateLevel = 20f;
    
        public void OnTriggerEnter2D(Collider2D other)
        {
            // The name match is exact and case-sensitive, and any other collider is ignored.
            if (other.gameObject.name == "Cherub")
            {
                _cherub = other.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
                OnShowCompleted();
            }
        }

        public void OnShowCompleted()
        {
            Spine.TrackEntry trackEntry = _cherub.state.SetAnimation(0, "blow", false);
            trackEntry.Event += OnShowCompleted2;
            trackEntry.Complete += OnShowCompleted3;
            trackEntry.TimeScale = 1;
        }

        public void OnShowCompleted2(Spine.TrackEntry trackEntry, Spine.Event e)
        {
        }

        /// <summary>
        /// Runs when blow completes. It relies on _cherub having been set in OnTriggerEnter2D.
        /// </summary>
        public void OnShowCompleted3(Spine.TrackEntry trackEntry)
        {
            _cherub.state.SetAnimation(0, "idle", true);
            
            LeanTween.alpha(Title, 1f, 3f);
        }
    }
}
