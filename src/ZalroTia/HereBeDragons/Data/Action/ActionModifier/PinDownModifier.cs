/*
 * Modifier whose duration the caller chooses; it adds no data.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class PinDownModifier : BaseModifier
    {
        public PinDownModifier(int duration) : base(duration)
        {

        }

        /// <summary>
        /// Hides ToString with new; GetName is not overridden, so it still returns "BaseModifier".
        /// </summary>
        public new string ToString()
        {
            return "Skill_PinDown";
        }
    }
}
