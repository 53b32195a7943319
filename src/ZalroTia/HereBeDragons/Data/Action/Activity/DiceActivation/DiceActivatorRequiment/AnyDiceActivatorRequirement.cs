/*
 * Requirement that any value meets: in an AND activator its slot only needs a die, and in OR any
 * die placed there passes.
 */
using System;

namespace ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment
{
	public class AnyDiceActivatorRequirement : BaseDiceActivatorRequirement
	{
        /// <summary>
        /// The base value 0 is never used by this check.
        /// </summary>
        public AnyDiceActivatorRequirement() : base(0)
        {
        }

        public override bool IsFulfil(int valueToCheck)
        {
            return true;
        }
    }
}
