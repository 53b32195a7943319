/*
 * Base for flow conditions; the default IsFulfil returns false, so subclasses must override it to
 * ever pass.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public abstract class BaseScenarioFlowCondition
    {
        protected BaseScenarioFlowCondition()
        {
        }

        public virtual bool IsFulfil(CombatData combatData, ICombatRules combatRules)
        {
            return false;
        }
    }
}
