/*
 * A scenario condition that supplies fixed dice values, either for one combat turn or for every
 * turn. CampaignManager uses the first DiceConfig in the current scenario whose IsFulfil returns
 * true.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class DiceConfig: BaseScenarioFlowCondition
    {
        private int _turn; // -1 for all turns
        private List<int> _diceValues;

        public DiceConfig(int newTurn, List<int> newDiceValues)
        {
            _turn = newTurn;
            _diceValues = newDiceValues;
        }

        public List<int> DiceValues
        {
            get { return _diceValues; }
        }

        public int Turn
        {
            get { return _turn; }
        }

        /// <summary>
        /// Otherwise the combat's CurrentTurn must equal Turn exactly; Turn 2 matches only on turn
        /// 2. combatRules is not consulted.
        /// </summary>
        public override bool IsFulfil(CombatData combatData, ICombatRules combatRules)
        {
            return (Turn == -1 || combatData.CurrentTurn == Turn);
        }
    }
}
