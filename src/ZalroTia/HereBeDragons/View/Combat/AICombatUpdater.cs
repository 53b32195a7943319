/*
 * Animates dice moves made by the AI during combat. It listens to the combat state machine's
 * response events. When the current player is an AI and the response is a single dice assignment,
 * it pauses the machine and flies the die from the free pool to the target entity's slot. When the
 * flight completes, it snaps the die into the slot, removes it from the pool and unpauses. Pause
 * and Unpause bracket the flight so the machine doesn't advance while the die is moving, and
 * responses from non-AI players are ignored.
 */
using Data.Combat;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.Logic.Player.AI;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class AICombatUpdater : MonoBehaviour
    {
        #region - Variables -

        [Inject] private CombatFsm _combatFsm;
        [Inject] private UI_FreeDicePool _uiFreeDicePool;
        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private HBDAudioManager _hbdAudioManager;
        /// <summary>
        /// Seconds the die takes to fly to its slot, passed to ForceAnimateDie.
        /// </summary>
        private float AIAssignAnimationTime = 0.6f;

        #endregion

        #region - Methods -
        #region - MonoBehaviour -
        public void Start()
        {
            Initialize();
        }
        
        #endregion
        
        /// <summary>
        /// If injection left _combatFsm null, nothing subscribes and AI moves are never animated.
        /// </summary>
        public void Initialize()
        {
            if (_combatFsm != null)
            {
                _combatFsm.DidSendResponseEvent += DidSendResponseEvent;
            }
        }

        /// <summary>
        /// The player is found from the combat's current kind ID; non-AI players and other request
        /// types return without pausing.
        /// </summary>
        protected void DidSendResponseEvent(BaseRequest baseRequest)
        {
            BasePlayer player = PlayerHelper.PlayerForKindID(_combatFsm.CombatData.CurrentKindID, _combatFsm.Players);
            if (player as AIPlayer == null)
            {
                return;
            }

            if (baseRequest is SingleAssignDiceRequest)
            {
                FinishAssignSingleDice(baseRequest as SingleAssignDiceRequest);
            }
        }

        /// <summary>
        /// Pauses before anything else so the Unpause in OnAnimateAIAssign balances it. The
        /// destination's entity details (kind ID and slot index) locate the slot manager, and the
        /// source's pool details locate the die controller.
        /// </summary>
        private void FinishAssignSingleDice(SingleAssignDiceRequest singleAssignDiceRequest)
        {
            _combatFsm.Pause();

            UI_DiceActivationSlotsManager diceActivationManager = null;
            int diceIndex = -1;

            CombatEntityDiceCoordinateDetails combatEntityDiceCoordinateDetails = singleAssignDiceRequest.Destination.DiceCoordinateDetails as CombatEntityDiceCoordinateDetails;
            IKindCombatManager kindCombatManager = _uiCombatManager.GetKindCombatManagerForKindId(combatEntityDiceCoordinateDetails.KindId);
            diceActivationManager = kindCombatManager.GetDiceActivationSlotsManager(singleAssignDiceRequest.Destination);
            diceIndex = combatEntityDiceCoordinateDetails.DiceIndex;

            PoolDiceCoordinateDetails poolDiceCoordinateDetails = singleAssignDiceRequest.Source.DiceCoordinateDetails as PoolDiceCoordinateDetails;
            UI_DiceController diceController = _uiFreeDicePool.GetDiceControllerForDiceIndex(poolDiceCoordinateDetails.DiceIndex);
            AnimateAIAssign(diceController, diceActivationManager.SlotTransform(diceIndex), singleAssignDiceRequest);
        }

        private void AnimateAIAssign(UI_DiceController dice, Transform parent, SingleAssignDiceRequest request)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.DiceDrag);
            // The request travels as the completion parameter so the callback can resolve the same
            // slot and die again.
            dice.ForceAnimateDie(parent, AIAssignAnimationTime, OnAnimateAIAssign, request);
        }

        /// <summary>
        /// Rebuilds the slot manager, slot index and die controller from the request instead of
        /// keeping them in fields between the two calls.
        /// </summary>
        private void OnAnimateAIAssign(object onCompleteParam)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.AssignDice);
            SingleAssignDiceRequest request = onCompleteParam as SingleAssignDiceRequest;
            UI_DiceActivationSlotsManager diceActivationManager = null;
            int diceIndex = -1;
            CombatEntityDiceCoordinateDetails combatEntityDiceCoordinateDetails = request.Destination.DiceCoordinateDetails as CombatEntityDiceCoordinateDetails;
            IKindCombatManager kindCombatManager = _uiCombatManager.GetKindCombatManagerForKindId(combatEntityDiceCoordinateDetails.KindId);
            diceActivationManager = kindCombatManager.GetDiceActivationSlotsManager(request.Destination);
            diceIndex = combatEntityDiceCoordinateDetails.DiceIndex;
            PoolDiceCoordinateDetails poolDiceCoordinateDetails = request.Source.DiceCoordinateDetails as PoolDiceCoordinateDetails;
            UI_DiceController diceController = _uiFreeDicePool.GetDiceControllerForDiceIndex(poolDiceCoordinateDetails.DiceIndex);

            // The die is placed on the slot position, marked assigned, dropped on the slot and
            // taken out of the pool, in that order.
            Vector3 slotPos = diceActivationManager.SlotPosition(diceIndex);
            diceController.gameObject.transform.position = new Vector3(slotPos.x,slotPos.y,slotPos.z);

            diceController.SetDiceToAssignedState();

            diceActivationManager.DropOnSlot(diceIndex, diceController);
            _uiFreeDicePool.RemoveDice(diceController);
            // The paused machine continues only after the die is in its slot.
            _combatFsm.Unpause();
        }
        #endregion
    }
}
