// Plays a video clip on a raw image. Nothing decodes video here, so a clip plays for a fixed
// short time.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace HereBeDragons.Video
{
    public class VideoController : MonoBehaviour
    {
        /// <summary>
        /// Seconds a clip is taken to last, since its real length is not known.
        /// </summary>
        private const float ClipLength = 2f;

        public RawImage RendererRawImage { get; set; }
        public VideoClip VideoToPlay { get; set; }
        public AudioSource AudioSource { get; set; }

        public event Action OnVideoPrepared;
        public event Action OnVideoCompleted;

        private bool _isPlaying;

        public bool IsPlaying()
        {
            return _isPlaying;
        }

        /// <summary>
        /// Preparing takes a frame. A looping clip plays until Stop; a stopped clip does not raise
        /// OnVideoCompleted.
        /// </summary>
        public IEnumerator Play(bool isLooping)
        {
            yield return null;
            _isPlaying = true;
            if (OnVideoPrepared != null)
            {
                OnVideoPrepared();
            }

            do
            {
                yield return new WaitForSeconds(ClipLength);
            }
            while (_isPlaying && isLooping);

            if (_isPlaying)
            {
                _isPlaying = false;
                if (OnVideoCompleted != null)
                {
                    OnVideoCompleted();
                }
            }
        }

        public void Stop()
        {
            _isPlaying = false;
        }
    }
}
