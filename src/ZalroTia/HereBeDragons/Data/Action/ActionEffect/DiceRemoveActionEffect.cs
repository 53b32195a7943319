/*
 * Effect that carries a list of removal types and a list of conditions.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class DiceRemoveActionEffect : BaseActionEffect
    {
        private List<BaseActionCondition> _conditions;
        private List<DiceRemoveType> _diceRemoveTypes;


        /// <summary>
        /// Both lists default to null and are stored by reference without copying, so code reading
        /// DiceRemoveTypes or Conditions must handle null as well as empty lists.
        /// </summary>
        public DiceRemoveActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType,
            List<DiceRemoveType> newDiceRemoveTypes = null, List<BaseActionCondition> newConditions = null) : base(
            newRange, newActionScopeType)
        {
            _diceRemoveTypes = newDiceRemoveTypes;
            _conditions = newConditions;
        }

        public List<DiceRemoveType> DiceRemoveTypes => _diceRemoveTypes;
        public List<BaseActionCondition> Conditions => _conditions;
    }
}
