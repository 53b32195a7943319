/*
 * Binds a resolution dropdown and a windowed toggle to the application params, and applies choices
 * through Screen.SetResolution. Initialize fills the dropdown with deduplicated wide-aspect
 * resolutions, selects the saved one, sets the toggle, and only then adds listeners. Each later
 * user change plays a click, skips choices that match the stored state, applies the screen mode
 * and raises OnScreenResolutionChanged with the stored size. OnDestroy removes both listeners.
 */
using ZalroTia.App;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class ResolutionSetter : MonoBehaviour
    {
        public Dropdown ResulotionDropdown;
        public Toggle WindowedToggle;

        [Inject]
        private ApplicationParamsData _applicationParamsData;
        [Inject]
        private HBDAudioManager _hbdAudioManager;

        public delegate void ResolutionChangeEvent(int width, int height);
        public event ResolutionChangeEvent OnScreenResolutionChanged;

        /// <summary>
        /// When true, Start calls Initialize. Keep it false when another component, such as
        /// OptionsMenuScreenManager, calls Initialize itself.
        /// </summary>
        public bool IsInitializeSelf = true;

        /// <summary>
        /// Entry i is the resolution shown as dropdown option i, since both are appended together
        /// in SetDropdownResolutionList.
        /// </summary>
        private List<Resolution> _supportedResolutionList = new List<Resolution>();

        public void Start()
        {
            if (IsInitializeSelf)
            {
                Initialize();
            }
        }

        /// <summary>
        /// The dropdown value and toggle are set before the listeners are attached, so these
        /// initial assignments do not play a click, resize the screen or raise the event.
        /// </summary>
        public void Initialize()
        {
            SetDropdownResolutionList();
            SelectResolutionDropdownValue(_applicationParamsData.ResolutionWidth, _applicationParamsData.ResolutionHeight);
            SetWindowedToggle(_applicationParamsData.IsApplicationWindowed);
            ResulotionDropdown.onValueChanged.AddListener(OnResolutionSelected);
            WindowedToggle.onValueChanged.AddListener(OnWindowedOptionToggled);
        }

        public void OnDestroy()
        {
            ResulotionDropdown.onValueChanged.RemoveListener(OnResolutionSelected);
            WindowedToggle.onValueChanged.RemoveListener(OnWindowedOptionToggled);
        }

        private void SetWindowedToggle(bool isOn)
        {
            WindowedToggle.isOn = isOn;
        }

        private void SelectResolutionDropdownValue(int resolutionWidth, int resolutionHeight)
        {
            // When the saved size is not in the list, it falls back to the monitor's current
            // resolution and overwrites the saved size with it. If that size is not listed either,
            // the index stays -1.
            int index = _supportedResolutionList.FindIndex(x => x.width == resolutionWidth && x.height == resolutionHeight);
            if (index < 0)
            {
                index = _supportedResolutionList.FindIndex(x => x.width == Screen.currentResolution.width && x.height == Screen.currentResolution.height);
                _applicationParamsData.ResolutionWidth = Screen.currentResolution.width;
                _applicationParamsData.ResolutionHeight = Screen.currentResolution.height;
            }
            ResulotionDropdown.value = index;
        }
        
        private void OnWindowedOptionToggled(bool isOn)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.GenericButton);
            // The click has already played, so toggling to the stored state sounds but changes
            // nothing else.
            if (_applicationParamsData.IsApplicationWindowed == isOn)
            {
                return;
            }
            _applicationParamsData.IsApplicationWindowed = isOn;
            // The third argument is fullscreen, so windowed on means fullscreen off; the saved
            // size is reused.
            Screen.SetResolution(_applicationParamsData.ResolutionWidth, _applicationParamsData.ResolutionHeight, !isOn);
            if (OnScreenResolutionChanged != null)
            {
                OnScreenResolutionChanged.Invoke(_applicationParamsData.ResolutionWidth, _applicationParamsData.ResolutionHeight);
            }
        }

        private void OnResolutionSelected(int optionIndex)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.GenericButton);
            // Comparing with the stored size makes reselecting the current entry do nothing apart
            // from the click.
            if (_applicationParamsData.ResolutionWidth == _supportedResolutionList[optionIndex].width
                && _applicationParamsData.ResolutionHeight == _supportedResolutionList[optionIndex].height)
            {
                return;
            }
            // Keeps the current windowed setting. The new size is stored after the call and before
            // the event, so handlers read the updated params.
            Screen.SetResolution(_supportedResolutionList[optionIndex].width, _supportedResolutionList[optionIndex].height, !_applicationParamsData.IsApplicationWindowed);
            _applicationParamsData.ResolutionWidth = _supportedResolutionList[optionIndex].width;
            _applicationParamsData.ResolutionHeight = _supportedResolutionList[optionIndex].height;
            if (OnScreenResolutionChanged != null)
            {
                OnScreenResolutionChanged.Invoke(_applicationParamsData.ResolutionWidth, _applicationParamsData.ResolutionHeight);
            }
        }
        
        /// <summary>
        /// Keeps only aspect ratios strictly between 1.55 and 1.91: 1920 x 1080 (1.78) and 1440 x
        /// 900 (1.6) pass, while 1280 x 1024 (1.25) and 2560 x 1080 (2.37) do not. Entries whose
        /// text equals the last kept entry are skipped, so consecutive duplicates, such as one size
        /// at several refresh rates, appear once. A duplicate that is not adjacent still appears
        /// twice.
        /// </summary>
        private void SetDropdownResolutionList()
        {
            Resolution[] resolutions = Screen.resolutions;
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

            float widthRatioMin = 1.55f;
            float widthRatioMax = 1.91f;

            string previousResolutionText = string.Empty;
            foreach (var resolution in resolutions)
            {
                string resolutionText = $"{resolution.width} x {resolution.height}";
                float widthRatio = (float) resolution.width / resolution.height;
                if (previousResolutionText != resolutionText && widthRatio < widthRatioMax && widthRatio > widthRatioMin)
                {
                    _supportedResolutionList.Add(resolution);
                    options.Add(new Dropdown.OptionData(resolutionText));
                    previousResolutionText = resolutionText;
                }
            }
            // AddOptions appends, so each call of this method adds the options again after any the
            // dropdown already holds.
            ResulotionDropdown.AddOptions(options);
        }
    }
}
