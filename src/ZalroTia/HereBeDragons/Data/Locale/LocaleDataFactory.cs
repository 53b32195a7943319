/*
 * Imports locale rows and turns each into its text for the language held in CurrentLanguage at the
 * time of creation.
 */
using Google2u;
using Evsalor.Locale;
using ZalroTia.Import;

namespace ZalroTia.HereBeDragons.Data.Locale
{
    public class LocaleDataFactory : RawDataFactory<LocaleRaw, string>
    {
        private LanguageCode _currentLanguage;

        public LocaleDataFactory() : base(true)
        {
        }

        public LanguageCode CurrentLanguage
        {
            get { return _currentLanguage; }
            set { _currentLanguage = value; }
        }

        public void Initialize()
        {
            ImportData();
        }

        /// <summary>
        /// Only en_US and pl_PL map to a column; any other language yields an empty string.
        /// </summary>
        protected override string CreateConcreteData(string id, LocaleRaw rawData)
        {
            if(CurrentLanguage == LanguageCode.en_US)
            {
                return rawData.en_US;
            }
            else if(CurrentLanguage == LanguageCode.pl_PL)
            {
                return rawData.pl_PL;
            }

            return string.Empty;
        }
    }
}
