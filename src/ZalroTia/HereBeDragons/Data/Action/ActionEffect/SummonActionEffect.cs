/*
 * Summon effect that carries a dice value and a dice count, both read-only after construction; the
 * variant below always passes value 0 and count 1.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class SummonActionEffect : BaseActionEffect
    {
        private int _diceNewValue = 1;
        private int _diceCount = 1;

        public SummonActionEffect(int newdiceValue, int newdiceCount = 1) : base(ActionRangeType.None, ActionScopeType.None)
        {
            _diceNewValue = newdiceValue;
            // The constructor always overwrites the field initializers of 1; the count defaults to
            // 1.
            _diceCount = newdiceCount;
        }

        public int DiceNewValue => _diceNewValue;
        public int DiceCount => _diceCount;
    }

    /// <summary>
    /// Sets no value of its own: the dice value is 0 and the count is 1.
    /// </summary>
    public class SummonByDiceActionEffect : SummonActionEffect
    {
        public SummonByDiceActionEffect() : base(0, 1)
        {
        }
    }
}
