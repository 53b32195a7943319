/*
 * Activity whose fulfilled conditions and bonuses are judged against 0 plus the added value
 * instead of the dice total.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Action.Activity
{
    public class OfferingActivity : BaseActivity
    {
        public OfferingActivity(DiceActivator newDiceActivator, List<BaseActionCondition> newConditions, 
            List<BaseActionCondition> newBonuses = null) : base(newDiceActivator, newConditions, newBonuses)
        {
        }

        /// <summary>
        /// Used only by GetFulfilledConditions and GetFulfilledBonuses. IsReadyToExecute reads the
        /// activator total directly, so this override does not change it.
        /// </summary>
        protected override int ConditionFulfillmentValue()
        {
            return 0;
        }
    }
}
