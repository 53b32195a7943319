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
        /// Whether each sound channel is busy. As nothing is heard, a one-shot sound ends at once
        /// and only a looping sound keeps its channel until stopped.
        /// </summary>
        private readonly List<bool> _soundChannels = new List<bool>();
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
            int soundAudioIndex = _soundChannels.IndexOf(false);
            if (soundAudioIndex == -1)
            {
                soundAudioIndex = _soundChannels.Count;
                _soundChannels.Add(false);
            }
            PlaySound(soundId, clip, soundAudioIndex, loop, startPoint);
            return soundAudioIndex;
        }

        public void PlaySound(int soundId, AudioClip clip, int soundAudioIndex, bool loop, float startPoint)
        {
            while (_soundChannels.Count <= soundAudioIndex)
            {
                _soundChannels.Add(false);
            }
            _soundChannels[soundAudioIndex] = loop;
        }

        /// <summary>
        /// The ambient has a single channel, index 0; a new ambient replaces the playing one.
        /// </summary>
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
                _soundChannels[soundAudioIndex] = false;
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
