/*
 * Holds one imported action row as plain settable properties, and a wrapper that lists every such
 * row. No field is checked or parsed here, so nulls and empty lists pass straight through to
 * whatever reads them.
 */
#region
using System;
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class ActionRaw : ZalroTia.Import.IRawData
    {
        public string ID
        {
            get;
            set;
        }

        public string Setup
        {
            get;
            set;
        }

        public int ActivitiesCount
        {
            get;
            set;
        }

        public string Activator
        {
            get;
            set;
        }

        public List<string> Conditions
        {
            get;
            set;
        }

        public List<string> Bonuses
        {
            get;
            set;
        }
    }

    public class ActionRawDatabase
    {
        public List<ActionRaw> ActionRaw
        {
            get;
            set;
        }
    }
}
