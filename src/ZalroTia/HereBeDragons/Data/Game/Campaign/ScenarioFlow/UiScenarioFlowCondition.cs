/*
 * A scenario flow condition that passes when the combat data's UI subphase equals the stored one.
 * A stored subphase of None always passes, and the rules argument is not used.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class UiScenarioFlowCondition : BaseScenarioFlowCondition
    {
        private UiSubphase _uiSubphase;
        
        public UiScenarioFlowCondition(UiSubphase newUiSubphase)
        {
            _uiSubphase = newUiSubphase;
        }
        
        public UiSubphase UiSubphase => _uiSubphase;

        public override bool IsFulfil(CombatData combatData, ICombatRules combatRules)
        {
            return _uiSubphase == UiSubphase.None || combatData.UiSubphase == _uiSubphase;
        }
    }
}
