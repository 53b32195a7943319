/*
 * A data-only row describing one scenario through strings and string lists, mostly identifiers and
 * configs, plus a container for the rows. Every list property is null until assigned, so consumers
 * must set or check them.
 */
namespace Google2u
{

    using System;
    using ZalroTia.Import;
    using System.Collections.Generic;

    public class ScenarioRaw : IRawData
    {
        public ScenarioRaw()
        {
        }

        public string ID { get; set; }
        public string Type { get; set; }
        public string CampaignBoardCoordinate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CaptainId { get; set; }
        public List<string> Mankind { get; set; }
        public List<string> Monsterkind { get; set; }
        public List<string> Environmentkind { get; set; }
        public List<string> Board { get; set; }
        public List<string> Map { get; set; }
        public List<string> PrologFlow { get; set; }
        public List<string> ScenarioFlow { get; set; }
        public List<string> ScenarioConfig { get; set; }
        public List<string> Booty { get; set; }
        /// <summary>
        /// The clouds config is a single string while the dice config is a list, so the two are
        /// read differently.
        /// </summary>
        public string CloudsConfig { get; set; }
        public List<string> DiceConfig { get; set; }

    }

    public class ScenarioRawDatabase
    {
        public ScenarioRawDatabase()
        {
        }

        public List<ScenarioRaw> ScenarioRaw { get; set; }

    }

}
