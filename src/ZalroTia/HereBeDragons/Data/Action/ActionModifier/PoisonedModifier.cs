/*
 * Modifier that pairs a damage amount with a caller-chosen duration; GetName reports "Poison".
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class PoisonedModifier : BaseModifier
    {
        private int _damages = 0;

        public PoisonedModifier(int damages, int duration) : base(duration)
        {
            _damages = damages;
        }

        /// <summary>
        /// Writable, so the damage can change while the modifier is active.
        /// </summary>
        public int Damages
        {
            get => _damages;
            set => _damages = value;
        }

        public override string GetName()
        {
            return "Poison";
        }
    }
}
