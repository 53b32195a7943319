// Effect that makes its targets bleed; it carries no value of its own.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class BleedingActionEffect : BaseActionEffect
    {
        public BleedingActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
            : base(newRange, newActionScopeType)
        {
        }
    }
}
