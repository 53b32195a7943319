/*
 * Holds one imported credits row of id, name, type and content strings, and a wrapper with the
 * list of rows. All values are unparsed text and stay null until assigned.
 */
#region
using System;
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class CreditsRaw : ZalroTia.Import.IRawData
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

        public string Content
        {
            get;
            set;
        }
    }

    public class CreditsRawDatabase
    {
        public List<CreditsRaw> CreditsRaw
        {
            get;
            set;
        }
    }
}
