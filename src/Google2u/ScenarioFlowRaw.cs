/*
 * A data-only row with an ID, condition and content strings and a handler list, plus a container
 * for the rows. The list properties stay null until assigned.
 */
namespace Google2u
{
    using ZalroTia.Import;
    using System.Collections.Generic;

    public class ScenarioFlowRaw : IRawData
    {
        public ScenarioFlowRaw()
        {
        }

        public string ID { get; set; }
        public string Condition { get; set; }
        public string Content { get; set; }
        public List<string> Handlers { get; set; }

    }

    public class ScenarioFlowRawDatabase
    {
        public ScenarioFlowRawDatabase()
        {
        }

        public List<ScenarioFlowRaw> ScenarioFlowRaw { get; set; }

    }

}
