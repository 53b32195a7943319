/*
 * Base for a per-slot dice requirement: holds one integer whose meaning each subclass sets, and a
 * dirty flag.
 */
using System;

namespace ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment
{
    public abstract class BaseDiceActivatorRequirement
    {
        protected int _value = 0;
        /// <summary>
        /// The Sum requirement's CurrentSumValue setter sets this; nothing here clears it.
        /// </summary>
        private bool _isDirty = false;

        public BaseDiceActivatorRequirement(int newValue)
        {
            _value = newValue;
        }

        public bool IsDirty { get => _isDirty; set => _isDirty = value; }

        /// <summary>
        /// Defaults to false, so a subclass that does not override it never passes a value check.
        /// </summary>
        public virtual bool IsFulfil(int valueToCheck) { return false; }

    }
}
