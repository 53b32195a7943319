/*
 * Holds one imported environment effect row and a wrapper that lists such rows. Increase and
 * decrease effects each come as a list of type strings beside a list of ints. The code here does
 * not check that the two lists in each pair have the same length, or that either list is non-null.
 */
#region
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class EnvironmentEffectRaw : ZalroTia.Import.IRawData
    {
        public string ID
        {
            get;
            set;
        }

        public string EffectType
        {
            get;
            set;
        }

        public List<string> TypeIncreaseHealth
        {
            get;
            set;
        }

        public List<int> HowMuchIncreaseHealth
        {
            get;
            set;
        }

        public List<string> TypeDecreaseHealth
        {
            get;
            set;
        }

        public List<int> HowMuchDecreaseHealth
        {
            get;
            set;
        }

        public string TargetKindId
        {
            get;
            set;
        }
    }

    public class EnvironmentEffectRawDatabase
    {
        public List<EnvironmentEffectRaw> EnvironmentEffectRaw
        {
            get;
            set;
        }
    }
}
