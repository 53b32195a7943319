/*
 * Applies burn for an action through the combat rules, then hands off to HitResolverCombatState;
 * when that state returns, the next Execute goes back to the previous state.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
	public class BurnCombatState : CombatState
	{
        private ActionCoordinate _actionCoordinate;
        /// <summary>
        /// Separates the first Execute, which does the work, from the one that runs after the hit
        /// resolver returns.
        /// </summary>
        private bool _isStarted;

        public BurnCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate) : base(newFsmDispatcher)
        {
            _actionCoordinate = newActionCoordinate;
        }

        public ActionCoordinate ActionCoordinate => _actionCoordinate;

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                // Cleared first so that no entries from earlier steps remain when ApplyBurn runs
                // and the resolver follows.
                GetCombatData().Hits.Clear();
                GetCombatRules().ApplyBurn(ActionCoordinate, GetCombatData());

                _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
            }
            else
                _fsmDispatcher.BackToPreviousState();
        }
    }
}
