/*
 * Handles spending command points to run an entity's action, in two steps. The choose-operation
 * request clears the stored action. When the execute-action target reports an ActionCoordinate,
 * the handler marks the operation ExecuteAction, keeps the coordinate and responds. The following
 * execute request gets the kind, entity and action index copied from it.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Evsalor.Fsm.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindExecuteActionByCommandPointsHandler : CombatHandler
    {
        [Inject]
        private UI_CommandPointsView _uiCommandPointsView;

        private ActionCoordinate _actionCoordinate;

        protected ExecuteActionByCommandPointsRequest ExecuteActionByCommandPointsRequest()
        {
            return Request as ExecuteActionByCommandPointsRequest;
        }

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationInAssignDiceRequest
                || request is ExecuteActionByCommandPointsRequest;
        }

        protected ChooseOperationInAssignDiceRequest ChooseOperationInAssignDiceRequest()
        {
            return Request as ChooseOperationInAssignDiceRequest;
        }

        /// <summary>
        /// Subscribes through a cast of the target at index 3 to
        /// UI_ExecuteActionByCommandPointsTarget, so that entry must be of this type or the cast
        /// throws InvalidCastException; Deactivate repeats the same cast.
        /// </summary>
        public override void Activate()
        {
            ((UI_ExecuteActionByCommandPointsTarget)(_uiCommandPointsView.UICommandPointsTargets[3])).OnExecuteActionCommandPointsUsed += OnDropOnSlot;
        }

        public override void Deactivate()
        {
            ((UI_ExecuteActionByCommandPointsTarget)(_uiCommandPointsView.UICommandPointsTargets[3])).OnExecuteActionCommandPointsUsed -= OnDropOnSlot;
        }

        public override void ProcessRequest()
        {
            if (ChooseOperationInAssignDiceRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessExecuteActionByCommandPointsRequest();
            }
        }

        private void ProcessChooseOperationInAssignDiceRequest()
        {
            // The execute request needs an action reported after this reset, because it reads
            // three fields of the stored coordinate.
            _actionCoordinate = null;
        }

        private void ProcessExecuteActionByCommandPointsRequest()
        {
            // Fields are copied one by one into the request's own ActionCoordinate; the stored
            // object is not handed over.
            ExecuteActionByCommandPointsRequest().ActionCoordinate.KindId = _actionCoordinate.KindId;
            ExecuteActionByCommandPointsRequest().ActionCoordinate.CombatEntityId = _actionCoordinate.CombatEntityId;
            ExecuteActionByCommandPointsRequest().ActionCoordinate.ActionIndex = _actionCoordinate.ActionIndex;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }

        private void OnDropOnSlot(ActionCoordinate actionCoordinate)
        {
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.ExecuteAction;

            _actionCoordinate = actionCoordinate;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
    }
}
