/*
 * Flow content that holds only the id of a monster guide entry.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class MonsterGuideFlowData : BaseScenarioFlowContentDetails
    {
        private string _monsterGuideDataId;

        public MonsterGuideFlowData(string newMonsterGuideDataId)
        {
            _monsterGuideDataId = newMonsterGuideDataId;
        }

        public string MonsterGuideDataId => _monsterGuideDataId;
    }
}
