/*
 * Stops any ship that enters this trigger by cancelling its LeanTween moves and switching it to
 * looping idle.
 */
using ZalroTia.HereBeDragons.View.Entity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class ShipTrigger :  MonoBehaviour
    {
        public ShipTrigger()
        {
            
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            // Only colliders whose GameObject also carries a UI_Ship are affected.
            if (other.GetComponent<UI_Ship>())
            {
                // This halts tweens on that object, such as the fleet drift started in
                // BattleFour.Run.
                LeanTween.cancel(other.gameObject);
                
                var skeletonAnimation = other.GetComponent<Spine.Unity.SkeletonAnimation>();
                skeletonAnimation.state.SetAnimation(0, "idle", true);
            }
        }
    }
}
