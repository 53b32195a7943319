/*
 * Starts looping animations on four Spine skeletons, two playing swimming and two playing
 * deadIdle. The second skeleton of each pair starts half a second later so the pair does not move
 * in step. The loop flag keeps them repeating after a single call to Run.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Entity;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class BattleTwo : MonoBehaviour
    {
        public SkeletonAnimation ManDeadEffect;
        public SkeletonAnimation ManDeadEffect2;
        
        public SkeletonAnimation TritonDead;
        public SkeletonAnimation TritonDead2;

        public void Run()
        {
            ManDeadEffect.state.SetAnimation(0,"swimming", true);
            var track = ManDeadEffect2.state.SetAnimation(0,"swimming", true);
            // Only the second skeleton of each pair gets a delay, and the first starts at once.
            track.delay = .5f;
            
            TritonDead.state.SetAnimation(0,"deadIdle", true);
            track = TritonDead2.state.SetAnimation(0,"deadIdle", true);
            track.delay = .5f;
        }
    }
}
