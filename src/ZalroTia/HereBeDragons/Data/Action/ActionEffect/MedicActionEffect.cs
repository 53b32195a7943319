/*
 * Effect carrying one integer health amount, read through HealthIncrease. The amount is fixed once
 * the effect is constructed.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class MedicActionEffect : BaseActionEffect
    {
        private int _healthIncrease;

        public MedicActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, int newHealthIncrease)
            : base(newRange, newActionScopeType)
        {
            _healthIncrease = newHealthIncrease;
        }

        public int HealthIncrease => _healthIncrease;
    }
}
