/*
 * A volume control that, when the slider moves, also plays a test sound at the chosen volume, at
 * most once per half second.
 */
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class UI_SoundVolumeControl : UI_VolumeControl
    {
        private float _fireSoundPreviousTime = 0.0f;

        public UI_SoundVolumeControl()
        {
        }

        protected override void FireAdditionalVolumeBehaviour(float volumeValue)
        {
            FireAdditionalSound(volumeValue);
        }

        /// <summary>
        /// Throttles by Time.time: with moves at 10.0 s, 10.3 s and 10.6 s, sounds play at 10.0 and
        /// 10.6. The previous time starts at 0, so moves in the first half second after startup
        /// play nothing. The base passes its volume as stored before the slider change.
        /// </summary>
        protected void FireAdditionalSound(float volumeValue)
        {
            if (Mathf.Abs(_fireSoundPreviousTime - Time.time) > 0.5f)
            {
                const bool resetPreviousSoundVariation = false;
                _hbdAudioManager.SetSoundVolume(volumeValue, resetPreviousSoundVariation);
                _hbdAudioManager.PlaySound(SoundAssetID.TestSound);
                _fireSoundPreviousTime = Time.time;
            }
        }
    }
}
