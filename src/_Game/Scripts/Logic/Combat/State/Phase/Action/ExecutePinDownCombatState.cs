/*
 * In one call, applies pin down to the acting kind, moves the action coordinate to that kind's
 * next combat entity with its ActionIndex reset to -1, and returns to the previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace _Game.Scripts.Logic.Combat.State.Phase.Action
{
    public class ExecutePinDownCombatState : CombatState
    {
        private ActionCoordinate _actionCoordinate;
        public ExecutePinDownCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate) : base(newFsmDispatcher)
        {
            // Kept as the caller's object, so the move to the next entity is seen by whoever
            // passed it.
            _actionCoordinate = newActionCoordinate;
        }

        public ActionCoordinate ActionCoordinate
        {
            get { return _actionCoordinate; }
        }

        public override void Execute()
        {
            GetCombatRules().ApplyPinDown(_actionCoordinate.KindId, GetCombatData());
            ActionCoordinate.CombatEntityId =
                GetCombatData().NextCombatEntityId(ActionCoordinate.KindId, ActionCoordinate.CombatEntityId);
            ActionCoordinate.ActionIndex = -1;
                
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
