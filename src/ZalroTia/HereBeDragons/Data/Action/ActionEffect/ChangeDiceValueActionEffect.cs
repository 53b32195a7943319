/*
 * Effect that carries one integer amount, read through DiceValueToIncrease. It adds no behavior
 * beyond the base range and scope.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class ChangeDiceValueActionEffect : BaseActionEffect
    {
        private int _diceValueToIncrease;

        public ChangeDiceValueActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, int newDiceValueToIncrease) : base(newRange, newActionScopeType)
        {
            _diceValueToIncrease = newDiceValueToIncrease;
        }

        public int DiceValueToIncrease => _diceValueToIncrease;
    }
}
