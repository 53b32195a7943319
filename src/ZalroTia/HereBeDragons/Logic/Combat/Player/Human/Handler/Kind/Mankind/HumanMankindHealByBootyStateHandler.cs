/*
 * Lets the human heal an entity in the booty phase by dropping a die onto that entity's
 * command-points slot. Activate subscribes to drops and switches the mankind UI into its booty
 * state. While the choose-operation request is current, a drop on a slot whose parent has a
 * UI_CombatEntityCommandPointsSlot records the entity id and die coordinate, marks the choice
 * HealCombatEntity and responds. The later HealByBootyPhaseRequest receives both values.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Evsalor.Fsm.Request;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindHealByBootyStateHandler : CombatHandler
    {
        [Inject]
        private UI_DiceMovementDetector _uiDiceMovementDetector;

        [Inject]
        private UI_MankindCombatManager _uiMankindCombatManager;

        [Inject]
        private DiceHelper _diceHelper;

        private string _combatEntityId;
        private DiceCoordinate _source;

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationByAssignDiceInBootyStateRequest
                || request is HealByBootyPhaseRequest;
        }

        protected ChooseOperationByAssignDiceInBootyStateRequest ChooseOperationByAssignDiceInBootyStateRequest()
        {
            return Request as ChooseOperationByAssignDiceInBootyStateRequest;
        }

        protected HealByBootyPhaseRequest HealByBootyPhaseRequest()
        {
            return Request as HealByBootyPhaseRequest;
        }

        public override void Activate()
        {
            _uiDiceMovementDetector.OnDropOnSlot += OnDropOnSlot;

            _uiMankindCombatManager.ChangeStateOnBooty();
        }

        public override void Deactivate()
        {
            _uiDiceMovementDetector.OnDropOnSlot -= OnDropOnSlot;
        }

        public override void ProcessRequest()
        {
            if (ChooseOperationByAssignDiceInBootyStateRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessHealByBootyPhaseRequest();
            }
        }
        private void ProcessChooseOperationInAssignDiceRequest()
        {
            // Reset for each choice, so a heal request that follows no accepted drop gets an empty
            // id and a null source.
            _combatEntityId = string.Empty;
            _source = null;
        }

        private void ProcessHealByBootyPhaseRequest()
        {
            HealByBootyPhaseRequest().CombatEntityId = _combatEntityId;
            HealByBootyPhaseRequest().Source = _source;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }

        private void OnDropOnSlot(UI_DiceController uiDiceController, UI_DiceSlot uiDiceSlot, bool isProperDropOnSlot)
        {
            // A drop onto no slot, onto a slot without a parent, or onto a parent lacking the
            // entity command-points component is ignored: nothing is recorded and no response is
            // sent. The isProperDropOnSlot flag is not read here.
            if (uiDiceSlot != null && uiDiceSlot.transform.parent != null)
            {
                UI_CombatEntityCommandPointsSlot combatEntityCommadPointsSlot = uiDiceSlot.transform.parent.GetComponent<UI_CombatEntityCommandPointsSlot>();

                if (combatEntityCommadPointsSlot != null)
                {
                    // The entity is resolved from the slot component through the mankind combat
                    // manager. The die's coordinate uses the current kind from combat data.
                    _combatEntityId = _uiMankindCombatManager.GetEntityIdByCombatEntityCommandPointsSlot(combatEntityCommadPointsSlot);
                    _source = _diceHelper.CreateDiceCoordinate(uiDiceController, GetCombatData().CurrentKindID);

                    uiDiceSlot.PlaceDice(null, true);

                    ChooseOperationByAssignDiceInBootyStateRequest().AssignDiceTypeInBootyState = AssignDiceTypeInBootyState.HealCombatEntity;

                    _fsmDispatcher.Unpause();
                    _fsmDispatcher.SendRequestResponse();
                }
            }
        }
    }
}
