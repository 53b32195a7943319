/*
 * Lets the human player pick a die to revalue with command points by dropping it on an increase or
 * a decrease target. It accepts two requests that come in order. For a
 * ChooseOperationInAssignDiceRequest it resets the stored die index to -1; a drop on target 1 or 2
 * then sets the operation to increase or decrease, remembers the die index and answers. The later
 * RevalueDiceByCommandPointsRequest receives that remembered index and is answered at once.
 */
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindRevalueDiceByCommandPointsHandler : CombatHandler
    {
        #region fields & properties

        [Inject] private UI_CommandPointsView _uiCommandPointsView;

        /// <summary>
        /// Carries the dropped die from one request to the next; -1 means no die has been dropped
        /// since the last choose-operation request.
        /// </summary>
        private int _choosenDiceIndex;
        
        #endregion

        #region funcs

        public HumanMankindRevalueDiceByCommandPointsHandler()
        {
        }

        protected RevalueDiceByCommandPointsRequest RevalueDiceByCommandPointsRequest()
        {
            return Request as RevalueDiceByCommandPointsRequest;
        }

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationInAssignDiceRequest _ || request is RevalueDiceByCommandPointsRequest _;
        }

        protected ChooseOperationInAssignDiceRequest ChooseOperationInAssignDiceRequest()
        {
            return Request as ChooseOperationInAssignDiceRequest;
        }

        public override void Activate()
        {
           // Target 1 means increase and target 2 means decrease; Deactivate removes these
           // handlers, so drops are ignored while the handler is inactive.
           _uiCommandPointsView.UICommandPointsTargets[1].OnCommandPointsUsedWithDiceIndex += OnDropOnSlotForIncrease;
           _uiCommandPointsView.UICommandPointsTargets[2].OnCommandPointsUsedWithDiceIndex += OnDropOnSlotForDecrease;
        }

        public override void Deactivate()
        {
           _uiCommandPointsView.UICommandPointsTargets[1].OnCommandPointsUsedWithDiceIndex -= OnDropOnSlotForIncrease;
           _uiCommandPointsView.UICommandPointsTargets[2].OnCommandPointsUsedWithDiceIndex -= OnDropOnSlotForDecrease;
        }

        public override void ProcessRequest()
        {
            if (ChooseOperationInAssignDiceRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessRevalueDiceByCommandPointsRequest();
            }
        }
        
        private void ProcessChooseOperationInAssignDiceRequest()
        {            
            _choosenDiceIndex = -1;
        }
        
        private void ProcessRevalueDiceByCommandPointsRequest()
        {
            // Gets -1 if no drop happened after the last choose-operation request.
            RevalueDiceByCommandPointsRequest().DiceIndex = _choosenDiceIndex;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
        
        private void OnDropOnSlotForIncrease(int diceIndex)
        {
            // The current request must be a ChooseOperationInAssignDiceRequest here; otherwise the
            // cast yields null and this line throws.
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.IncreaseDiceValue;
            _choosenDiceIndex = diceIndex;
            
            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
        
        private void OnDropOnSlotForDecrease(int diceIndex)
        {
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.DecreaseDiceValue;
            _choosenDiceIndex = diceIndex;
            
            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
        #endregion
    }
}
