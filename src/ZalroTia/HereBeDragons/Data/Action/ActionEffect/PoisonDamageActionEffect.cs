/*
 * Damage effect with a Duration that can be changed after construction.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class PoisonDamageActionEffect : DamageActionEffect
    {
        private int _duration;

        /// <summary>
        /// No damage type is passed to the base, so every poison effect has type Normal.
        /// </summary>
        public PoisonDamageActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, int newDamages, int newDuration) : base(newRange, newActionScopeType, newDamages)
        {
            _duration = newDuration;
        }

        public int Duration
        {
            get => _duration;
            set => _duration = value;
        }

        /// <summary>
        /// This method hides object.ToString rather than overriding it. Only a call through a
        /// PoisonDamageActionEffect-typed reference returns this name; calls through a base or
        /// object reference use the inherited ToString.
        /// </summary>
        public new string ToString()
        {
            return "PoisonDamageActionEffect";
        }
    }
}
