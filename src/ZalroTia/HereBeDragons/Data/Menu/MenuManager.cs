/*
 * Gathers every credits entry from CreditsDataFactory into one list during DI initialization, so
 * menu code can read Credits instead of querying the factory.
 */
using System.Collections.Generic;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Menu
{
    public class MenuManager : IInitializable
    {
        [Inject] private CreditsDataFactory _creditsDataFactory;
        private List<CreditsData> _credits = new List<CreditsData>();

        public MenuManager(CreditsDataFactory newCreditsDataFactory)
        {
            _creditsDataFactory = newCreditsDataFactory;
        }

        public List<CreditsData> Credits
        {
            get { return _credits; }
        }

        /// <summary>
        /// Skips ids whose lookup returns null. The list is never cleared, so calling Initialize
        /// twice appends every entry again.
        /// </summary>
        public void Initialize()
        {
            List<string> allConcreteDataKeys = _creditsDataFactory.AllConcreteIdList();
            foreach (string key in allConcreteDataKeys)
            {
                CreditsData newData = _creditsDataFactory.GetConcreteData(key);
                if (newData != null)
                {
                    Credits.Add(newData);
                }
            }
        }
    }
}
