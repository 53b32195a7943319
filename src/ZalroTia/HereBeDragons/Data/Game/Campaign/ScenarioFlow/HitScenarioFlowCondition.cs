/*
 * Flow condition that passes once any recorded hit in the combat has landed on an entity with a
 * given raw id.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class HitScenarioFlowCondition : BaseScenarioFlowCondition
    {
        private string _combatEntityId;

        public HitScenarioFlowCondition(string newCombatEntityId)
        {
            _combatEntityId = newCombatEntityId;
        }

        public string CombatEntityId => _combatEntityId;

        /// <summary>
        /// Walks combatData.Hits, looks up each hit's destination kind and then the entity in it,
        /// and returns true at the first entity whose RawId equals the stored id. No hits gives
        /// false.
        /// </summary>
        public override bool IsFulfil(CombatData combatData, ICombatRules combatRules)
        {
            for (int j = 0; j < combatData.Hits.Count; j++)
            {
                Hit newHit = combatData.Hits[j];
                KindData destinationKindData = combatData.KindDataForID(newHit.DestinationCoordinate.KindId);
                CombatEntityData singleCombatEntityData = destinationKindData.CombatEntityForId(newHit.DestinationCoordinate.combatEntityId);
                if (singleCombatEntityData.RawId == _combatEntityId)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
