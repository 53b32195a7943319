/*
 * Read-only record for one monster guide entry: its id, chapter number, scenario id, combat entity
 * id, effect sprite, effect id and description, and lore text.
 */
using ZalroTia.HereBeDragons.View;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class MonsterGuideData
    {
        private string _id;
        private string _scenarioId;
        private int _chapterNumber;
        private string _combatEntityId;
        private HBDSpriteID _effectSpriteId;
        private string _effectDescription;
        private string _lore;
        private string _effectId;

        /// <summary>
        /// The parameter order (id, chapter, scenario, entity, sprite, description, lore, effect
        /// id) differs from the field order; MonsterGuideDataFactory passes arguments in this
        /// parameter order.
        /// </summary>
        public MonsterGuideData(string newId, int newChapterNumber, string newScenarioId, string newCombatEntityId, HBDSpriteID newEffectSpriteId, string newEffectDescription,
            string newLore, string newEffectId)
        {
            _chapterNumber = newChapterNumber;
            _scenarioId = newScenarioId;
            _combatEntityId = newCombatEntityId;
            _effectDescription = newEffectDescription;
            _effectSpriteId = newEffectSpriteId;
            _lore = newLore;
            _effectId = newEffectId;
            _id = newId;
        }

        public string CombatEntityId => _combatEntityId;

        public HBDSpriteID EffectSpriteId => _effectSpriteId;

        public string EffectDescription => _effectDescription;

        public string Lore => _lore;

        public string EffectId => _effectId;

        public string ScenarioId => _scenarioId;

        public int ChapterNumber => _chapterNumber;

        public string Id => _id;
    }
}
