/*
 * Shapes one imported captain row, which links a character preset id to a list of skill strings,
 * plus a wrapper whose list holds all such rows.
 */
#region
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class CaptainRaw : ZalroTia.Import.IRawData
    {
        public string ID
        {
            get;
            set;
        }

        public string CharacterPresetId
        {
            get;
            set;
        }

        public List<string> Skills
        {
            get;
            set;
        }
    }

    public class CaptainRawDatabase
    {
        public List<CaptainRaw> CaptainRaw
        {
            get;
            set;
        }
    }
}
