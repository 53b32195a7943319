/*
 * Resolves a reroll paid with command points in two steps. During the choose-operation request the
 * chosen index is reset to -1. When the command-points target at index 0 reports a die index, the
 * handler marks the operation RerollDice, keeps the index, removes that die from the free pool and
 * responds. The later reroll request receives the kept index.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Evsalor.Fsm.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindChooseDiceToRerollByCommandPointsHandler : CombatHandler
    {
        [Inject]
        private UI_CommandPointsView _uiCommandPointsView;

        [Inject]
        private UI_FreeDicePool _uiFreeDicePool;

        /// <summary>
        /// -1 means no die has been chosen since the last choose-operation request; a reroll
        /// request processed in that state receives -1.
        /// </summary>
        private int _choosenDiceIndex;

        protected ChooseDiceToRerollByCommandPointsRequest ChooseDiceToRerollByCommandPointsRequest()
        {
            return Request as ChooseDiceToRerollByCommandPointsRequest;
        }

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationInAssignDiceRequest
                || request is ChooseDiceToRerollByCommandPointsRequest;
        }

        protected ChooseOperationInAssignDiceRequest ChooseOperationInAssignDiceRequest()
        {
            return Request as ChooseOperationInAssignDiceRequest;
        }

        public override void Activate()
        {
            _uiCommandPointsView.UICommandPointsTargets[0].OnCommandPointsUsedWithDiceIndex += OnDropOnSlot;
        }

        public override void Deactivate()
        {
            _uiCommandPointsView.UICommandPointsTargets[0].OnCommandPointsUsedWithDiceIndex -= OnDropOnSlot;
        }

        public override void ProcessRequest()
        {
            // A null result means the current request is the reroll request.
            if (ChooseOperationInAssignDiceRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessRerollDiceByCommandPointsRequest();
            }
        }

        private void ProcessChooseOperationInAssignDiceRequest()
        {
            _choosenDiceIndex = -1;
        }

        private void ProcessRerollDiceByCommandPointsRequest()
        {
            ChooseDiceToRerollByCommandPointsRequest().DiceIndex = _choosenDiceIndex;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }

        private void OnDropOnSlot(int diceIndex)
        {
            // Writes into the choose-operation request, which the accessor returns only while that
            // request is current.
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.RerollDice;

            _choosenDiceIndex = diceIndex;

            // The die is looked up by index in the free pool and removed here, before the reroll
            // request arrives.
            _uiFreeDicePool.RemoveDice(_uiFreeDicePool.GetDiceControllerForDiceIndex(diceIndex), true);

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
    }
}
