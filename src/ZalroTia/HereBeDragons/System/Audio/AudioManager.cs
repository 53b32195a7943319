// Keeps the state of the game's sound, ambient and music channels and their volumes. No audio
// device is used: nothing is heard.
using System.Collections;
using System.Collections.Generic;
using ZalroTia.App;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.System.Audio
{
    public class AudioManager : MonoBehaviour
    {
        [Inject]
        private ApplicationParamsData _applicationParamsData;

        [SerializeField]
        private AudioSource _musicAudioSource;

        /// <summary>
        /// The clip held by each sound channel; a free channel holds null. As nothing is heard, a
        /// one-shot sound ends at once and only a looping sound keeps its channel until stopped.
        /// </summary>
        private readonly List<AudioClip> _soundChannels = new List<AudioClip>();
        private AudioClip _ambientClip;
        private AudioClip _musicClip;

        /// <summary>
        /// The volumes are the saved application parameters, so a change is saved with them.
        /// </summary>
        public VolumeCtrl MusicVolume => _applicationParamsData.MusicVolume;
        public VolumeCtrl SoundVolume => _applicationParamsData.SoundVolume;

        public AudioSource CurrentAudioSource => _musicAudioSource;

        /// <summary>
        /// Plays on the first free channel and returns its index, which StopSound takes.
        /// </summary>
        public int PlaySound(int soundId, AudioClip clip, bool loop, float startPoint)
        {
            int soundAudioIndex = _soundChannels.IndexOf(null);
            if (soundAudioIndex == -1)
            {
                soundAudioIndex = _soundChannels.Count;
                _soundChannels.Add(null);
            }
            PlaySound(soundId, clip, soundAudioIndex, loop, startPoint);
            return soundAudioIndex;
        }

        public void PlaySound(int soundId, AudioClip clip, int soundAudioIndex, bool loop, float startPoint)
        {
            while (_soundChannels.Count <= soundAudioIndex)
            {
                _soundChannels.Add(null);
            }
            _soundChannels[soundAudioIndex] = loop ? clip : null;
        }

        public int PlayAmbient(AudioClip clip, float startPoint)
        {
            _ambientClip = clip;
            return 0;
        }

        public IEnumerator ChangeMusicSmooth(AudioClip clip)
        {
            _musicClip = clip;
            yield break;
        }

        /// <summary>
        /// An index that is no channel (-1 for a sound never played) is ignored.
        /// </summary>
        public void StopSound(int soundAudioIndex)
        {
            if (soundAudioIndex >= 0 && soundAudioIndex < _soundChannels.Count)
            {
                _soundChannels[soundAudioIndex] = null;
            }
        }

        public void StopSound()
        {
            _soundChannels.Clear();
        }

        public void StopAmbient()
        {
            _ambientClip = null;
        }

        public void StopMusic()
        {
            _musicClip = null;
        }

        public void SetMusicVolume(float volume, bool isMuted)
        {
            MusicVolume.Volume = volume;
            MusicVolume.IsMuted = isMuted;
        }

        public void SetSoundVolume(float volume, bool isMuted)
        {
            SoundVolume.Volume = volume;
            SoundVolume.IsMuted = isMuted;
        }
    }
}
