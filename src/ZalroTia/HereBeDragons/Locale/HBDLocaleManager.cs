/*
 * Resolves localized text by id through a LocaleDataFactory whose current language is copied from
 * injected application parameters. Initialize prepares the factory and then applies that language,
 * and GetString turns a missing entry into an empty string.
 */
using Evsalor.Command;
using Evsalor.Fsm;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Locale;


namespace ZalroTia.HereBeDragons.Locale
{
    public class HBDLocaleManager : IInitializable
    {
        
        [Inject]
        private ApplicationParamsData    _applicationParamsData;
        private LocaleDataFactory        _localeDataFactory = new LocaleDataFactory();
        

        public void SetLanguage()
        {
            // Copies the language from the application parameters, so calling this again after
            // that value changes switches later lookups to the new language.
            _localeDataFactory.CurrentLanguage = _applicationParamsData.Language;
        }

        public void Initialize()
        {           
            _localeDataFactory.Initialize();
            SetLanguage();
        }


        public string GetString(string id, bool isWarnAboutNull=true)
        {
            string localization = _localeDataFactory.GetConcreteData(id);
            // A missing id yields string.Empty instead of null, and the optional warning names
            // both the current language and the id that was not found.
            if (localization == null)
            {
                if(isWarnAboutNull)
                    Debug.LogWarning("[" + _localeDataFactory.CurrentLanguage + "] \"" + id + "\" - locale text doesn't exist.");
                
                return string.Empty;
            }

            return localization;
        }
    }
}
