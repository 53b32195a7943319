// Effect that lifts the charm laid by the acting entity's seduce effect.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class RemoveSeduceActionEffect : BaseActionEffect
    {
        public RemoveSeduceActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
            : base(newRange, newActionScopeType)
        {
        }
    }
}
