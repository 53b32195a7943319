/*
 * An action effect type with no members of its own, passing its range and scope straight to the
 * base effect.
 */
using ZalroTia.HereBeDragons.Data.Action;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect {
    public class SkipSalvoActionEffect : BaseActionEffect {
        public SkipSalvoActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType) : 
            base(newRange, newActionScopeType) {

        }
    }
}
