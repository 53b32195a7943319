/*
 * Handles healing an entity paid with command points, in two steps. The choose-operation request
 * clears the stored entity id. When the command-points target at index 4 reports an entity id, the
 * handler marks the operation Heal, keeps the id and responds. The following heal request receives
 * that id.
 */
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Evsalor.Fsm.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindHealByCommandPointsHandler : CombatHandler
    {
        [Inject]
        private UI_CommandPointsView _uiCommandPointsView;

        /// <summary>
        /// Holds an empty string after a choose-operation request until a target reports an id; a
        /// heal request processed in between receives the empty string.
        /// </summary>
        private string _combatEntityId;

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationInAssignDiceRequest
                || request is HealByCommandPointsRequest;
        }

        protected ChooseOperationInAssignDiceRequest ChooseOperationInAssignDiceRequest()
        {
            return Request as ChooseOperationInAssignDiceRequest;
        }

        protected HealByCommandPointsRequest HealByCommandPointsRequest()
        {
            return Request as HealByCommandPointsRequest;
        }

        public override void Activate()
        {
            _uiCommandPointsView.UICommandPointsTargets[4].OnCommandPointsUsedWithCombatId += OnDropOnSlot;
        }

        public override void Deactivate()
        {
            _uiCommandPointsView.UICommandPointsTargets[4].OnCommandPointsUsedWithCombatId -= OnDropOnSlot;
        }

        public override void ProcessRequest()
        {
            // A null result means the current request is the heal request.
            if (ChooseOperationInAssignDiceRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessHealByCommandPointsRequest();
            }
        }
        private void ProcessChooseOperationInAssignDiceRequest()
        {
            _combatEntityId = string.Empty;
        }

        private void ProcessHealByCommandPointsRequest()
        {
            HealByCommandPointsRequest().CombatEntityId = _combatEntityId;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }

        private void OnDropOnSlot(string combatEntityId)
        {
            // Writes into the choose-operation request, which the accessor returns only while that
            // request is current.
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.Heal;

            _combatEntityId = combatEntityId;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
    }
}
