
/*
 * Marker modifier with no data of its own; duration 10000.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class HiveMemberModifier : BaseModifier
    {
        public HiveMemberModifier() : base(10000)
        {

        }
    }
}
