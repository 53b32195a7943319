/*
 * Base for an action effect, holding its range and scope. Range is fixed at construction, while
 * Scope can be reassigned afterwards.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public   abstract class BaseActionEffect
    {
        private ActionRangeType _range;
        private ActionScopeType _scope;


        public BaseActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
        {
            _range = newRange;
            _scope = newActionScopeType;
        }

        public ActionRangeType Range => _range;

        public ActionScopeType Scope
        {
            get => _scope;
            set => _scope = value;
        }
    }
}
