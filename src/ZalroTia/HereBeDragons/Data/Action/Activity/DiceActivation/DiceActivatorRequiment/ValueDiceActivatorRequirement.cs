/*
 * Requirement that passes a value inside an inclusive range: the base value is the minimum and the
 * maximum is stored here.
 */
using System;

namespace ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment
{
    public class ValueDiceActivatorRequirement : BaseDiceActivatorRequirement
    {
        private int _max = 0;

        public ValueDiceActivatorRequirement(int newMin, int newMax) : base(newMin)
        {
            _max = newMax;
        }

        public int Max => _max;
        public int Min => _value;

        /// <summary>
        /// Both ends are inclusive. With min 3 and max 5, the values 3, 4 and 5 pass and 2 and 6
        /// fail. If min is above max, nothing passes.
        /// </summary>
        public override bool IsFulfil(int valueToCheck)
        {
            if (valueToCheck < Min)
                return false;

            if (valueToCheck > Max)
                return false;

            return true;
        }
    }
}
