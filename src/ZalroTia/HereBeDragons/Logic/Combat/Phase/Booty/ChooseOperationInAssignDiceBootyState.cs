/*
 * Asks the current kind's player which operation to use for an assigned die in the booty phase,
 * then maps the answer to a follow-up state. Healing pushes HealByBootyState and chest pushes
 * AddDieToChestState. The other choices map to no state, and then this state returns to the
 * previous one instead of changing.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public class ChooseOperationInAssignDiceBootyState : CombatState
    {
        
        private KindID _kindId;

        public KindID KindId => _kindId;

        public ChooseOperationInAssignDiceBootyState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;

        }

        public override void Execute()
        {
            // The request carries the current kind id and goes to that kind's player.
            var request = new ChooseOperationByAssignDiceInBootyStateRequest(GetCombatData().CurrentKindID);
            var player = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            var choseOperationRequest = request as ChooseOperationByAssignDiceInBootyStateRequest;

            // A null result leads straight back to the previous state rather than a state change.
            BaseState baseState = StateForTarget(choseOperationRequest.AssignDiceTypeInBootyState);
            if (baseState != null)
                _fsmDispatcher.ChangeState(baseState);
            else
                _fsmDispatcher.BackToPreviousState();
        }

        /// <summary>
        /// Maps each choice to a new state; StayOnActivity, Treasure and any other value give null.
        /// HealByBootyState is built with CombatData.CurrentKindID, while AddDieToChestState gets
        /// the kind passed at construction.
        /// </summary>
        public BaseState StateForTarget(AssignDiceTypeInBootyState assignDiceTypeInBootyState)
        {
            switch (assignDiceTypeInBootyState)
            {
                case AssignDiceTypeInBootyState.HealCombatEntity:
                    return new HealByBootyState(_fsmDispatcher, GetCombatData().CurrentKindID);
                case AssignDiceTypeInBootyState.StayOnActivity:
                    return null; 
            case AssignDiceTypeInBootyState.Chest:
                    return new AddDieToChestState(_fsmDispatcher, KindId);
                case AssignDiceTypeInBootyState.Treasure:
                    return null;
                default:
                    return null;
            }
            
        }
    }
}
