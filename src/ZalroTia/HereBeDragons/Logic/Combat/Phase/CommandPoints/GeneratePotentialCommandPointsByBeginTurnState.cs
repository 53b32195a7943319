/*
 * Adds potential command points at the start of a turn, reusing the base state's Execute flow with
 * the count the rules return for the time-based increase.
 */
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class GeneratePotentialCommandPointsByBeginTurnState : GeneratePotentialCommandPointsState
    {
        public GeneratePotentialCommandPointsByBeginTurnState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        protected override int PotentialCommandPointsToGenerate()
        {
            return GetCombatRules().GetNumberOfIncreaseCommandPointsByTime(GetCombatData());
        }
    }
}
