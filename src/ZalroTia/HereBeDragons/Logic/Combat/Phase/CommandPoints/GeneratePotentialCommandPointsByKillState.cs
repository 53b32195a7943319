/*
 * Adds potential command points earned by kills, reusing the base state's Execute flow with a
 * count the rules compute from the hits that killed entities.
 */
using Evsalor.Fsm;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class GeneratePotentialCommandPointsByKillState : GeneratePotentialCommandPointsState
    {
        /// <summary>
        /// Holds the list passed in, which is read when the count is computed.
        /// </summary>
        private List<Hit> _deadList;

        public GeneratePotentialCommandPointsByKillState(FsmDispatcher newFsmDispatcher, List<Hit> newDeadList) : base(newFsmDispatcher)
        {
            _deadList = newDeadList;
        }

        protected override int PotentialCommandPointsToGenerate()
        {
            return GetCombatRules().GetNumberOfCommandPointsByKilling(_deadList, GetCombatData());
        }
    }

}
