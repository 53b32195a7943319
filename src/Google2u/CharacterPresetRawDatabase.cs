/*
 * Defines the raw shape of an imported character preset row, with every field a string except the
 * phrase list, and a wrapper that holds the list of rows. Nothing here validates ids or turns the
 * type text into anything typed.
 */
#region
using System;
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class CharacterPresetRaw : ZalroTia.Import.IRawData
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

        public string Type
        {
            get;
            set;
        }

        public string Appearance
        {
            get;
            set;
        }

        public List<string> Phrases
        {
            get;
            set;
        }

        public string TalkStyle
        {
            get;
            set;
        }
    }

    public class CharacterPresetRawDatabase
    {
        public List<CharacterPresetRaw> CharacterPresetRaw
        {
            get;
            set;
        }
    }
}
