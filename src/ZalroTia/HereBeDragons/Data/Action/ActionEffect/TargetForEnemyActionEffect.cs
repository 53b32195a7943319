/*
 * Effect that carries one flag saying whether its target should count as a target for enemies.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class TargetForEnemyActionEffect : BaseActionEffect
    {
        private bool _isTarget;

        /// <summary>
        /// Range defaults to Self and scope to None, so callers usually pass only the flag.
        /// </summary>
        public TargetForEnemyActionEffect(bool newIsTarget, ActionRangeType newRange = ActionRangeType.Self, ActionScopeType newActionScopeType = ActionScopeType.None) : 
            base(newRange, newActionScopeType)
        {
            _isTarget = newIsTarget;
        }

        public bool IsTarget => _isTarget;

        /// <summary>
        /// Declared with new, so it hides the inherited ToString rather than overriding it; calls
        /// through a base-typed reference get the inherited version.
        /// </summary>
        public new string ToString()
        {
            return "TargetForEnemyActionEffect";
        }
    }
}
