// Fades a screen's canvas group in (shown) and out (hidden) over a short time.
using System;
using UnityEngine;

namespace Evsalor.View
{
    public class ScreenFader : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private float _fadeTime = 0.5f;

        public void Hide()
        {
            LeanTween.cancel(gameObject);
            _canvasGroup.alpha = 0f;
        }

        public void FadeIn(Action onFaded)
        {
            Fade(1f, onFaded);
        }

        public void FadeOut(Action onFaded)
        {
            Fade(0f, onFaded);
        }

        /// <summary>
        /// A new fade replaces one still running, starting from the alpha reached so far.
        /// </summary>
        private void Fade(float alpha, Action onFaded)
        {
            LeanTween.cancel(gameObject);
            LeanTween.value(gameObject, _canvasGroup.alpha, alpha, _fadeTime)
                .setOnUpdate((float value) => { _canvasGroup.alpha = value; })
                .setOnComplete(() =>
                {
                    if (onFaded != null)
                    {
                        onFaded();
                    }
                });
        }
    }
}
