/*
 * Fills a dropdown with one localized entry per LanguageCode value and keeps the selection in step
 * with the stored language. Picking an entry plays a button sound, stores the code in the
 * application params, applies it through the locale manager and raises OnLanguageChanged.
 * RefreshLabels rebuilds the whole list, so calling it after a change shows the names in the new
 * language.
 */
using Evsalor.Locale;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Menu;
using ZalroTia.HereBeDragons.System.Audio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class LanguageSetter : MonoBehaviour
    {
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private ApplicationParamsData _applicationParamsData;
        [Inject]
        private HBDAudioManager _hbdAudioManager;

        public Dropdown Dropdown;

        public Action<LanguageCode> OnLanguageChanged;
        
        public void Start()
        {
            Dropdown.onValueChanged.AddListener(OnLanguageSelected);
            RefreshLabels();
        }

        public void RefreshLabels()
        {
            Dropdown.ClearOptions();
            SetDropdownLanguagesList();
            SelectValue(_applicationParamsData.Language);
            SetCurrentLanguage();
        }

        private void SetDropdownLanguagesList()
        {
            var options = new List<Dropdown.OptionData>();
            // The option index equals the enum's position, and OnLanguageSelected casts the index
            // straight back, so LanguageCode values must run 0, 1, 2 and onward in declaration
            // order. Each label is looked up with the enum name as its key.
            foreach (LanguageCode language in Enum.GetValues(typeof(LanguageCode)))
            {
                options.Add(new Dropdown.OptionData(_hbdLocaleManager.GetString(language.ToString())));
            }

            Dropdown.AddOptions(options);
        }

        private void SelectValue(LanguageCode languageCode)
        {
            // Setting the value without notify keeps a refresh from re-entering
            // OnLanguageSelected, which would replay the sound and raise the event again.
            Dropdown.SetValueWithoutNotify((int)languageCode);
        }

        private void SetCurrentLanguage()
        {
            _hbdLocaleManager.SetLanguage();
        }

        private void OnLanguageSelected(int optionIndex)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.GenericButton, false);
            // The code is stored before SetLanguage is called, and that call takes no argument.
            // Nothing in this class saves the params.
            _applicationParamsData.Language = (LanguageCode)optionIndex;
            SetCurrentLanguage();
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(_applicationParamsData.Language);
            }
        }
    }
}
