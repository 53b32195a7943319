/*
 * A slider with a mute button for one volume. It keeps the mute state and the last nonzero volume,
 * and reports each change through a single listener with the volume, the mute flag and
 * IsMusicControl. Dragging the slider to zero mutes, and dragging it above zero unmutes. The mute
 * button toggles the state and moves the slider to zero or back to the remembered volume.
 * Subclasses react to slider changes through FireAdditionalVolumeBehaviour.
 */
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class UI_VolumeControl : MonoBehaviour
    {
        [Inject]
        protected HBDAudioManager _hbdAudioManager;

        public Slider VolumeSlider;
        public GenericButton MuteButton;
        public Image MuteShadowImage;
        public bool IsMusicControl;

        public Sprite MuteImage;
        public Sprite NotMutedImage;

        public Sprite MuteShadow;
        public Sprite NotMutedShadow;

        public delegate void ChangeVolumeEvent(float volume, bool isMuted, bool isMusicControll);
        private event ChangeVolumeEvent _onVolumeChanged;
        
        private bool _isMuted;
        /// <summary>
        /// The last nonzero slider value, restored when unmuting; values near zero never overwrite
        /// it.
        /// </summary>
        private float _volumeValue;

        public void Start()
        {
            MuteButton.Initialize();
            VolumeSlider.onValueChanged.AddListener(OnVolumeValueChanged);
            MuteButton.SetButtonClickListener(OnButtonMutePressed);
        }

        /// <summary>
        /// The fields are set before the slider, so a slider callback fired by that assignment sees
        /// the new state.
        /// </summary>
        public void SetInitialValue(float volume, bool isMuted)
        {
            _isMuted = isMuted;
            _volumeValue = volume;
            SetMuteButton(isMuted);
            SetVolumeSliderValue(volume);
        }

        /// <summary>
        /// Replaces any previous listener; only one is kept.
        /// </summary>
        public void SetChangeVolumeListener(ChangeVolumeEvent OnVolumeValueChanged)
        {
            _onVolumeChanged = OnVolumeValueChanged;
        }

        private void SetMuteButton(bool isMuted)
        {
            MuteButton.SetSprite(isMuted ? MuteImage : NotMutedImage);
            MuteShadowImage.sprite = isMuted ? MuteShadow : NotMutedShadow;
        }

        private void SetVolumeSliderValue(float volumeValue)
        {
            VolumeSlider.value = volumeValue;
        }

        /// <summary>
        /// True when b lies strictly within 0.01 of a: for a = 0, b = 0.005 matches and b = 0.01
        /// does not.
        /// </summary>
        private bool IsFloatEqual(float a, float b)
        {
            float ad = a + 0.01f;
            float bc = a - 0.01f;
            return b > bc && b < ad;
        }

        /// <summary>
        /// Example: muted with 0.6 remembered, dragging the slider to 0.3 fires the hook with 0.6,
        /// stores 0.3, unmutes and reports 0.3. A value near zero while muted returns early, which
        /// also absorbs the slider callback when the mute button sets the slider to 0.
        /// </summary>
        private void OnVolumeValueChanged(float value)
        {
            if (_isMuted && IsFloatEqual(value, 0.0f))
            {
                return;
            }

            if (_volumeValue > 0.0f)
            {
                // Passes the value stored before this change, not the new slider value.
                FireAdditionalVolumeBehaviour(_volumeValue);
            }

            if (!IsFloatEqual(value, 0.0f))
            {
                _volumeValue = value;
            }
            if ((IsFloatEqual(value, 0.0f) && !_isMuted)
                || (value > 0.0f && _isMuted))
            {
                ToggleMute();
            }

            if (_onVolumeChanged != null)
            {
                _onVolumeChanged(value, _isMuted, IsMusicControl);
            }
        }

        protected virtual void FireAdditionalVolumeBehaviour(float volumeValue)
        {
            //By default each UI_VolumeControl does not fire additional sound when the volume changes - it is only used by the UI_SoundVolumeControl
        }

        private void ToggleMute()
        {
            _isMuted = !_isMuted;
            SetMuteButton(_isMuted);
        }

        /// <summary>
        /// Toggles first, so the slider callback from muting finds the control muted and returns
        /// early. When unmuting to a nonzero volume, the slider callback reports once, and the
        /// listener is then called again here. If no nonzero volume was ever stored, unmuting
        /// leaves the slider at 0.
        /// </summary>
        public void OnButtonMutePressed()
        {
            _hbdAudioManager.PlaySound(SoundAssetID.GenericButton);
            ToggleMute();
            SetVolumeSliderValue(_isMuted ? 0.0f : _volumeValue);
            if(_onVolumeChanged != null)
            {
                _onVolumeChanged(VolumeSlider.value, _isMuted, IsMusicControl);
            }
        }
    }
}
