/*
 * Asks the player who controls the current kind which command-point operation to perform while
 * assigning dice, then moves the state machine on according to the answer. Execute sends a
 * ChooseOperationInAssignDiceRequest to that player through the dispatcher, and the dispatcher
 * later hands the answered request to ExecuteWithResponse. StateForTarget maps the chosen
 * operation to a freshly built state, and a null result sends the machine back to the previous
 * state instead of forward.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using Evsalor.Fsm.State;
using Evsalor.Fsm.Player;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class ChooseOperationInAssignDiceCombatState : CombatState
    {
        public ChooseOperationInAssignDiceCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            ChooseOperationInAssignDiceRequest request = new ChooseOperationInAssignDiceRequest(GetCombatData().CurrentKindID);
            // The request and its recipient both come from CurrentKindID, so the player asked is
            // the one controlling the acting kind.
            BasePlayer requestedPlayer = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, requestedPlayer);
        }
        public override void ExecuteWithResponse(BaseRequest request)
        {
            ChooseOperationInAssignDiceRequest chooseOperationInAssignDiceRequest = request as ChooseOperationInAssignDiceRequest;
            // None means no operation was chosen: the method returns without a state change, so
            // this state stays active.
            if (chooseOperationInAssignDiceRequest.OperationInAssignDiceType == OperationInAssignDiceType.None)
            {
                return;
            }
            BaseState newState = StateForTarget(chooseOperationInAssignDiceRequest.OperationInAssignDiceType);
            if (newState != null)
            {
                _fsmDispatcher.ChangeState(newState);
            }
            else
            {
                // End, and any value StateForTarget does not handle, produce null here, so the
                // machine returns to the previous state.
                _fsmDispatcher.BackToPreviousState();
            }
        }

        /// <summary>
        /// Every case except End builds a new state object. AssignDice gets no kind ID, while the
        /// other operations receive the CurrentKindID read at the moment of the call. Increase and
        /// decrease use one state type, told apart by its boolean flag.
        /// </summary>
        public BaseState StateForTarget(OperationInAssignDiceType operationInAssignDiceType)
        {
            switch (operationInAssignDiceType)
            {
                case OperationInAssignDiceType.AssignDice:
                    return new SingleAssignDiceCombatState(_fsmDispatcher);
                case OperationInAssignDiceType.RerollDice:
                    return new ChooseDiceToRerollByCommandPointsCombatState(_fsmDispatcher, GetCombatData().CurrentKindID);
                case OperationInAssignDiceType.IncreaseDiceValue:
                    return new RevalueDiceByCommandPointsCombatState(_fsmDispatcher, GetCombatData().CurrentKindID, true);
                case OperationInAssignDiceType.DecreaseDiceValue:
                    return new RevalueDiceByCommandPointsCombatState(_fsmDispatcher, GetCombatData().CurrentKindID, false);
                case OperationInAssignDiceType.ExecuteAction:
                    return new ExecuteActionByCommandPointsCombatState(_fsmDispatcher, GetCombatData().CurrentKindID);
                case OperationInAssignDiceType.Heal:
                    return new HealByCommandPointsCombatState(_fsmDispatcher, GetCombatData().CurrentKindID);
                case OperationInAssignDiceType.End:
                    return null;
            }
            return null;
        }
    }
}
