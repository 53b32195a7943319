/*
 * Base for a condition that gates a list of action effects. Both IsFulfil overloads return false
 * here, so a subclass that overrides neither never reports itself as fulfilled.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public abstract class BaseActionCondition
    {
        protected List<BaseActionEffect> _effects;
        private bool _isDirty;


        public BaseActionCondition(List<BaseActionEffect> newEffects)
        {
            // The caller's list is kept by reference, so later changes to that list show through
            // Effects.
            _effects = newEffects;
        }
        /// <summary>
        /// ValueActionCondition sets this whenever a bound is assigned. Nothing in this class
        /// clears it.
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set => _isDirty = value;
        }

        public List<BaseActionEffect> Effects => _effects;

        public virtual bool IsFulfil(int valueToCheck)
        {
            return false;
        }
        public virtual bool IsFulfil()
        {
            return false;
        }
    }
}
