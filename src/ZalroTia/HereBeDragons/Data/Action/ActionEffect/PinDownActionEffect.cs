/*
 * Effect carrying a Time count, which is 1 when the caller gives none. It cannot change after
 * construction.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class PinDownActionEffect:BaseActionEffect
    {
        private int _time = 1;

        public PinDownActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, int newTime = 1)
            : base(newRange, newActionScopeType)
        {
            _time = newTime;
        }

        public int Time => _time;
    }
}
