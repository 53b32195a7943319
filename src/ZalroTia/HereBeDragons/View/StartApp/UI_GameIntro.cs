/*
 * Plays an intro clip through the injected video controller, using the audio manager's current
 * audio source, and reports the end of the intro to the caller. Run must be called first: it
 * stores the callback and subscribes to the controller's prepared and completed events, and each
 * handler unsubscribes itself on its first call. When the video is prepared, the renderer object
 * is shown; when it completes, the renderer and raw image fade out over FadeOutAnimationTime and
 * the renderer is then deactivated. A pointer press stops playback early.
 */
using System;
using System.Collections;
using HereBeDragons.Video;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Zenject;

namespace ZalroTia.HereBeDragons.View.StartApp
{
    /// <summary>
    ///     Plays the intro video and fades it out once it has finished.
    /// </summary>
    public class UI_GameIntro : MonoBehaviour, IPointerDownHandler
    {
        public const float FadeOutAnimationTime = 1f;
        public GameObject Renderer;
        public RawImage IntroRawImage;
        public VideoClip IntroClip;
        public GameObject StartLoadingScreen;
        [Inject] private HBDAudioManager _hbdAudioManager;
        [Inject] private VideoController _videoController;
        private Action _onVideoStopped;

        public void Initialize()
        {
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Run(Action onVideoStopped = null)
        {
            // Null is allowed, because both places that invoke this callback use the
            // null-conditional call.
            _onVideoStopped = onVideoStopped;
            _videoController.RendererRawImage = IntroRawImage;
            _videoController.VideoToPlay = IntroClip;
            _videoController.AudioSource = _hbdAudioManager.CurrentAudioSource;
            _videoController.OnVideoPrepared += OnVideoPrepared;
            _videoController.OnVideoCompleted += OnIntroCompleted;
            StartCoroutine(_videoController.Play(false));
        }

        IEnumerator FadeOverlay()
        {
            yield return new WaitForSeconds(FadeOutAnimationTime);
        }
        
        public void OnVideoPrepared()
        {
            _videoController.OnVideoPrepared -= OnVideoPrepared;
            Renderer.SetActive(true);
        }
        
        public void OnIntroCompleted()
        {
            _videoController.OnVideoCompleted -= OnIntroCompleted;
            LeanTween.alpha(Renderer, 0f, FadeOutAnimationTime)
                .setOnComplete(FaceCompleted);
            IntroRawImage.CrossFadeAlpha(0f, FadeOutAnimationTime, false);
            // The callback fires straight away, without waiting for the one-second fade to finish.
            _onVideoStopped?.Invoke();
        }

        public void FaceCompleted()
        {
            Renderer.SetActive(false);
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (_videoController.IsPlaying())
            {
                _videoController.Stop();
            }
            // This runs on every press, even when nothing is playing, so a tap after completion
            // invokes the callback again.
            _onVideoStopped?.Invoke();
        }
    }
}
