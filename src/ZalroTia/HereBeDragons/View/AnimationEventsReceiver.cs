// Sits next to an Animator: its clips' animation events call these methods by name, and they are
// passed on to the code as events carrying the animation's name.
using System;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View
{
    public class AnimationEventsReceiver : MonoBehaviour
    {
        public event Action<string> OnAnimationEnd;
        public event Action<string> OnHalfOfAnimation;

        public void AnimationEnd(string animationName)
        {
            if (OnAnimationEnd != null)
            {
                OnAnimationEnd(animationName);
            }
        }

        public void HalfOfAnimation(string animationName)
        {
            if (OnHalfOfAnimation != null)
            {
                OnHalfOfAnimation(animationName);
            }
        }
    }
}
