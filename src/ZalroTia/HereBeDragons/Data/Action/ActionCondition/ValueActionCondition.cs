/*
 * Inclusive range check on a given value.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class ValueActionCondition : BaseActionCondition
    {
        private int _max;
        private int _min;


        /// <summary>
        /// The constructor does not clamp its bounds. If newMin is greater than newMax, no value
        /// can pass IsFulfil.
        /// </summary>
        public ValueActionCondition(int newMin, int newMax, List<BaseActionEffect> newEffects) : base(newEffects)
        {
            _max = newMax;
            _min = newMin;
        }

        public int Max
        {
            get => _max;
            // Clamps so that Max never drops below Min. With Min 2, assigning Max = 1 stores 2.
            // IsDirty is set even when the value does not change.
            set
            {
                if (value < _min)
                    _max = _min;
                else
                    _max = value;
                IsDirty = true;
            }
        }

        public int Min
        {
            get => _min;
            // The mirror clamp of Max: with Max 5, assigning Min = 9 stores 5. It also marks the
            // condition dirty on every assignment.
            set
            {
                if (value > _max)
                    _min = _max;
                else
                    _min = value;
                IsDirty = true;
            }
        }

        public override bool IsFulfil(int valueToCheck)
        {
            // Both ends are included, so with Min 2 and Max 5, the values 2 and 5 pass and 6
            // fails.
            return valueToCheck >= Min && valueToCheck <= Max;
        }
    }
}
