/*
 * Binds UI volume controls to the audio manager: each UI_VolumeControl starts with the current
 * music or sound volume and mute state, and every change it reports goes back to the audio manager
 * and is saved at once. Initialize runs from Start only when _isInitializedSelf is set. Otherwise
 * another component must call it, and the injected fields must already be filled when it does.
 */
using ZalroTia.HereBeDragons.Logic.Menu;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Menu;
using UnityEngine;
using Zenject;

namespace Evsalor.DreamHome.View.Menu
{
    public class AudioReferences : MonoBehaviour
    {
        [Inject]
        private ApplicationDataSaver _applicationDataSaver;
        [Inject]
        private HBDAudioManager _hbdAudioManager;


        /// <summary>
        /// When false, Start does nothing and the controls stay unbound until Initialize is called
        /// from elsewhere.
        /// </summary>
        [SerializeField]
        private bool _isInitializedSelf;

        public UI_VolumeControl[] UIVolumeControl;

        public void Start()
        {
            if (_isInitializedSelf)
            {
                Initialize();
            }
        }

        public void Initialize()
        {
            SetVolumeControlListener();
        }

        private void SetVolumeControlListener()
        {
            // Each control reads the channel chosen by its own IsMusicControl flag, so music and
            // sound controls can share one array.
            foreach (UI_VolumeControl volumeControl in UIVolumeControl)
            {
                volumeControl.SetChangeVolumeListener(OnVolumeValueChanged);
                if (volumeControl.IsMusicControl)
                {
                    volumeControl.SetInitialValue(_hbdAudioManager.MusicVolume.Volume, _hbdAudioManager.MusicVolume.IsMuted);
                }
                else
                {
                    volumeControl.SetInitialValue(_hbdAudioManager.SoundVolume.Volume, _hbdAudioManager.SoundVolume.IsMuted);
                }
            }
        }

        /// <summary>
        /// Every reported change is saved immediately, so a slider drag writes data once per value
        /// the control sends.
        /// </summary>
        private void OnVolumeValueChanged(float volume, bool isMuted, bool isMusicControl)
        {
            if (isMusicControl)
            {
                _hbdAudioManager.SetMusicVolume(volume, isMuted);
            }
            else
            {
                _hbdAudioManager.SetSoundVolume(volume, isMuted);
            }

            _applicationDataSaver.SaveData();
        }
    }
}
