/*
 * Marker modifier with no data of its own; duration 10000.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class LifeLinkModifier : BaseModifier
    {
        public LifeLinkModifier() : base(10000)
        {

        }
    }
}
