/*
 * Wraps another effect that is read back through DiceActionEffect. The wrapper's own range and
 * scope are stored separately from those of the wrapped effect.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class DiceSpecialActionEffect : BaseActionEffect
    {
        private BaseActionEffect _diceActionEffect;

        public DiceSpecialActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType,
            BaseActionEffect newActionEffect) : base(newRange, newActionScopeType)
        {
            _diceActionEffect = newActionEffect;
        }

        public BaseActionEffect DiceActionEffect => _diceActionEffect;
    }
}
