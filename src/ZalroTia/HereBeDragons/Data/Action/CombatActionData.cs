/*
 * Concrete action type that the factory builds; it passes name, setup type and activities to
 * BaseAction unchanged.
 */
using System;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Action
{
    public class CombatActionData : BaseAction
    {
        public CombatActionData(string newName, ActionSetupType newActionSetupType, List<Activity.BaseActivity> newActivities) : base(newName, newActionSetupType, newActivities)
        {
        }
    }
}
