/*
 * Modifier that stores a health amount, fixed at construction, with the base duration of 10000.
 */
using System;

namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class HealthImpactModifier : BaseModifier
    {
        private int _modifiedHealth = 0;

        public HealthImpactModifier(int newModifiedHealth) : base(10000)
        {
            _modifiedHealth = newModifiedHealth;
        }

        public int ModifiedHealth => _modifiedHealth;
    }
}
