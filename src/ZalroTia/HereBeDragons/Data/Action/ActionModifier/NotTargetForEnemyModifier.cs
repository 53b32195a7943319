/*
 * Marker modifier with no data of its own; duration 10000.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class NotTargetForEnemyModifier : BaseModifier
    {
        public NotTargetForEnemyModifier() : base(10000)
        {
        }
    }
}
