/*
 * Makes a UI object look active by scaling it up and rocking it endlessly around Z between
 * -RotateRange and RotateRange with LeanTween. Stop cancels the rocking and restores unit scale
 * and zero rotation.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
    /// <summary>
    /// Use it to animate an icon when it is active.
    /// </summary>
    public class UI_ActivatingAnimation : MonoBehaviour
    {
        private LTDescr _ltDescr;
        [SerializeField] private float _animationScale = 1.3f;
        public float RotateRange = 2f;
        public float Time = 1f;
        public LeanTweenType TweenType = LeanTweenType.easeInOutCirc;

        public void Play()
        {
            // Z scale stays 1, so only the 2D size grows.
            gameObject.transform.localScale = new Vector3(_animationScale, _animationScale, 1f);

            // Only one rocking tween runs at a time; repeated Play calls just reapply the scale.
            if (_ltDescr != null)
            {
                return;
            }

            // Starts at -RotateRange so the ping-pong swings symmetrically, e.g. from -2 to 2
            // degrees with the default.
            gameObject.transform.rotation = Quaternion.Euler(0f, 0f, -RotateRange);
            _ltDescr = LeanTween.rotateZ(gameObject, RotateRange, Time)
                .setEase(TweenType)
                .setLoopPingPong();
        }

        public void Stop()
        {
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            
            if (_ltDescr != null)
            {
                LeanTween.cancel(_ltDescr.uniqueId);
            }

            // Cleared so the next Play starts a new tween.
            _ltDescr = null;

            gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
    }
}
