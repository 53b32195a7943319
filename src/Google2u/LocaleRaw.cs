/*
 * A row type that pairs one ID with one string per locale column, plus a container holding the
 * rows. Both contain data only.
 */
namespace Google2u
{
    using ZalroTia.Import;
    using System.Collections.Generic;

    public class LocaleRaw : IRawData
    {
        public LocaleRaw()
        {
        }

        public string ID { get; set; }
        public string pl_PL { get; set; }
        public string en_US { get; set; }

    }

    public class LocaleRawDatabase
    {
        public LocaleRawDatabase()
        {
        }

        public List<LocaleRaw> LocaleRaw { get; set; }

    }

}
