namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    /// <summary>
    /// Damage-over-time modifier with the long 10000 duration. Damages is writable, so stacking
    /// code can change it in place.
    /// </summary>
    public class BleedingModifier : BaseModifier
    {
        // Works like a poisoned modifier, but has no limited doing durations
        private int _damages = 0;

        public BleedingModifier(int damages) : base(10000)
        {
            _damages = damages;
        }

        public int Damages
        {
            get => _damages;
            set => _damages = value;
        }

        public override string GetName()
        {
            return "Bleeding";
        }
    }
}
