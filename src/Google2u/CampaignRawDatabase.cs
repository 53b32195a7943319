/*
 * Carries one imported campaign row and a list wrapper for such rows. Every field, including the
 * board coordinate, stays a raw string or string list, and any parsing happens in the code that
 * consumes these rows.
 */
#region
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class CampaignRaw : ZalroTia.Import.IRawData
    {
        public string ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public List<string> ScenarioDatas
        {
            get;
            set;
        }

        public string GameBoardType
        {
            get;
            set;
        }

        public string WorldBoardCoordinate
        {
            get;
            set;
        }

        public string PlaceName
        {
            get;
            set;
        }
    }

    public class CampaignRawDatabase
    {
        public List<CampaignRaw> CampaignRaw
        {
            get;
            set;
        }
    }
}
