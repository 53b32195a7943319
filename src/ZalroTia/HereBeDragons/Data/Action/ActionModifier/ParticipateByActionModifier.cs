/*
 * Marker modifier with no data of its own; duration 10000.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class ParticipateByActionModifier : BaseModifier
    {
        public ParticipateByActionModifier() : base(10000)
        {

        }
    }
}
