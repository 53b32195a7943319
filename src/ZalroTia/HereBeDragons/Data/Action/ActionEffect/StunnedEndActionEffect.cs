/*
 * An action effect type that only adds a fixed text name and optional constructor arguments.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect {
    public class StunnedEndActionEffect : BaseActionEffect {
        /// <summary>
        /// Returns the same text whatever range or scope the instance holds.
        /// </summary>
        public override string ToString() {
            return "StunnedEndActionEffect";
        }
        /// <summary>
        /// Both arguments default to None, so `new StunnedEndActionEffect()` works with no
        /// arguments.
        /// </summary>
        public StunnedEndActionEffect(ActionRangeType newRange = ActionRangeType.None,
            ActionScopeType newActionScopeType = ActionScopeType.None) : base(newRange,
            newActionScopeType) {}
    }
}
