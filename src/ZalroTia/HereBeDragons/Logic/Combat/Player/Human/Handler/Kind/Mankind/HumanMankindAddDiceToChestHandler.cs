/*
 * Turns a die dragged onto a slot during the booty phase into a two-step answer. While the
 * choose-operation request is current, an accepted drop stores the source and destination
 * coordinates, marks the choice as Chest and responds. The following AddDieToChestRequest then
 * receives those stored coordinates. The drop listener is attached only between Activate and
 * Deactivate.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Evsalor.Fsm.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindAddDiceToChestHandler : CombatHandler
    {
        [Inject]
        private UI_DiceMovementDetector _uiDiceMovementDetector;

        [Inject]
        private UI_MankindCombatManager _uiMankindCombatManager;

        [Inject]
        private DiceHelper _diceHelper;

        [Inject]
        private UI_CombatManager _uiCombatManager;

        [Inject]
        private UI_FreeDicePool _uiFreeDicePool;

        /// <summary>
        /// Only holds the last accepted source and destination between the two requests; this class
        /// never sends the instance anywhere.
        /// </summary>
        private AddDieToChestRequest _addDieToChestRequest = new AddDieToChestRequest();

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationByAssignDiceInBootyStateRequest
                || request is AddDieToChestRequest;
        }

        protected ChooseOperationByAssignDiceInBootyStateRequest ChooseOperationByAssignDiceInBootyStateRequest()
        {
            return Request as ChooseOperationByAssignDiceInBootyStateRequest;
        }

        protected AddDieToChestRequest AddDieToChestRequest()
        {
            return Request as AddDieToChestRequest;
        }

        public override void Activate()
        {
            _uiDiceMovementDetector.OnDropOnSlot += OnDropOnSlot;
        }

        public override void Deactivate()
        {
            _uiDiceMovementDetector.OnDropOnSlot -= OnDropOnSlot;
        }

        public override void ProcessRequest()
        {
            // Both request types reach this method; a null result means the current request is the
            // AddDieToChestRequest.
            if (ChooseOperationByAssignDiceInBootyStateRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessAddDieToChestRequest();
            }
        }

        private void ProcessChooseOperationInAssignDiceRequest()
        {
            // Clearing both coordinates at the start of each choice means a chest request that
            // follows no accepted drop carries nulls, not a previous die.
            _addDieToChestRequest.Source = null;
            _addDieToChestRequest.Destination = null;
        }

        private void ProcessAddDieToChestRequest()
        {
            AddDieToChestRequest().Source = _addDieToChestRequest.Source;
            AddDieToChestRequest().Destination = _addDieToChestRequest.Destination;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }

        private void OnDropOnSlot(UI_DiceController uiDiceController, UI_DiceSlot destDiceSlot, bool isProperDropOnSlot)
        {
            // Source and destination are both built against the CurrentKindID in the combat data,
            // so they refer to the same kind.
            DiceCoordinate diceCoordinateSource = _diceHelper.CreateDiceCoordinate(uiDiceController, GetCombatData().CurrentKindID);
            DiceCoordinate diceCoordinateDestination = _diceHelper.CreateDiceCoordinate(destDiceSlot, GetCombatData().CurrentKindID);

            UI_DicePool diceController = _diceHelper.GetUIDicePool(diceCoordinateSource);

            // A rejected drop, or one on a taken slot, only returns the die to its pool; the FSM
            // stays paused and no response is sent.
            if (!isProperDropOnSlot || !GetCombatRules().IsAddDiceToChestPossible(diceCoordinateSource, diceCoordinateDestination, GetCombatData()))
            {
                diceController.AssignCancel(uiDiceController);
                return;
            }

            // On an accepted drop the die is completed in its pool, seated in the destination slot
            // and set to the assigned state before any request field changes.
            diceController.AssignCompleted(uiDiceController);

            destDiceSlot.PlaceDice(uiDiceController, false);
            uiDiceController.SetDiceToAssignedState();


            _addDieToChestRequest.Source = diceCoordinateSource;
            _addDieToChestRequest.Destination = diceCoordinateDestination;

            // Reaching this line needs the choose-operation request to be current, because the
            // accessor returns null while the AddDieToChestRequest is.
            ChooseOperationByAssignDiceInBootyStateRequest().AssignDiceTypeInBootyState = AssignDiceTypeInBootyState.Chest;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
    }
}
