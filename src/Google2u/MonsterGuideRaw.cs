/*
 * A data-only row for a monster guide entry, tying a chapter number to several string IDs, plus a
 * container for the rows. Nothing here checks or resolves those IDs.
 */
using System.Collections.Generic;
using ZalroTia.Import;

namespace Google2u
{
    public class MonsterGuideRaw : IRawData
    {
        public MonsterGuideRaw()
        {
        }

        public string ID { get; set; }
        public int ChapterNumber { get; set; }
        public string ScenarioId { get; set; }
        public string CombatEntityId { get; set; }
        public string Lore { get; set; }
        public string EffectSpriteId { get; set; }
        public string EffectDescription { get; set; }
        public string EffectId { get; set; }

    }

    public class MonsterGuideRawDatabase
    {
        public MonsterGuideRawDatabase()
        {
        }

        public List<MonsterGuideRaw> MonsterGuideRaw { get; set; }

    }

}
