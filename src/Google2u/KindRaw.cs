/*
 * Property bags for one row of kind data and a list holding such rows. They contain only
 * auto-properties, so any parsing or validation happens in whatever code fills them.
 */
namespace Google2u
{
    using ZalroTia.Import;
    using System.Collections.Generic;

    public class KindRaw : IRawData
    {
        public KindRaw()
        {
        }

        public string ID { get; set; }
        public string Profile { get; set; }
        public string SubType { get; set; }
        /// <summary>
        /// Left null until assigned, so readers must handle a missing list.
        /// </summary>
        public List<string> EnvironmentEffects { get; set; }
        public int CurrentCommandPoints { get; set; }
        public int MaximalCommandPoints { get; set; }
        public int BeginCountIncreasingCommandPoints { get; set; }
        public int BeginFrequencyIncreasingCommandPoints { get; set; }

    }

    public class KindRawDatabase
    {
        public KindRawDatabase()
        {
        }

        public List<KindRaw> KindRaw { get; set; }

    }

}
