/*
 * Views that can show or hide, animated or not, and expose their Transform.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
    public interface IAnimationView
    {
        void Show(bool isAnimated);
        void Hide(bool isAnimated);
        Transform GetTransform();
    }
}
