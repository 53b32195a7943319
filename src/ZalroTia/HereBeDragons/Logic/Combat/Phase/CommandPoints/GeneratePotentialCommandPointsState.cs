/*
 * Adds a computed number of potential command points to the combat data and immediately returns to
 * the previous state. Subclasses supply the number by overriding PotentialCommandPointsToGenerate.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class GeneratePotentialCommandPointsState : CombatState
    {
        /// <summary>
        /// Holds the amount added by the last Execute so callers can read it; zero before Execute
        /// runs.
        /// </summary>
        private int _generatedPotentialCommandPoints = 0;
        public int GeneratedPotentialCommandPoints => _generatedPotentialCommandPoints;

        public GeneratePotentialCommandPointsState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            _generatedPotentialCommandPoints = PotentialCommandPointsToGenerate();
            GetCombatData().PotentialCommandPoints += _generatedPotentialCommandPoints;
            _fsmDispatcher.BackToPreviousState();
        }

        /// <summary>
        /// The base returns 0, so an instance of this class itself leaves PotentialCommandPoints
        /// unchanged.
        /// </summary>
        protected virtual int PotentialCommandPointsToGenerate()
        {
            return 0;
        }
    }
}
