/*
 * Lets a kind's player pick one of its entities to heal during the booty phase. The first Execute
 * sends the request. The response marks the state as started, clears recorded heals, has the rules
 * heal the chosen entity from the response's source, and pushes HealResolverCombatState. The next
 * Execute after that returns to the previous state.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class HealByBootyState : CombatState
    {
        /// <summary>
        /// Static, so the kind set by the most recent constructor is what any instance sends and
        /// heals with.
        /// </summary>
        private static InteractionCoordinate s_interactionCoordinateHelper = new InteractionCoordinate();

        private bool _isStarted;

        public HealByBootyState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            s_interactionCoordinateHelper.SourceKindId = newKindId;
            s_interactionCoordinateHelper.DestinationKindId = newKindId;
        }

        public override void Execute()
        {

            // _isStarted is set only in ExecuteWithResponse, so until a response arrives each
            // Execute sends the request again.
            if (!_isStarted)
            {
               
                var request = new HealByBootyPhaseRequest(s_interactionCoordinateHelper.SourceKindId);
                var player = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
                _fsmDispatcher.SendRequest(request, player);
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            var healByBootyPhaseRequest = request as HealByBootyPhaseRequest;

            _isStarted = true;

            // Heals is emptied so the heal resolver sees only what HealByBootyPhase records for
            // this choice.
            GetCombatData().Heals.Clear();

            // Only the destination entity id changes per response; source and destination kinds
            // stay those from the constructor.
            s_interactionCoordinateHelper.DestinationCombatId = healByBootyPhaseRequest.CombatEntityId;
           
            GetCombatRules().HealByBootyPhase(healByBootyPhaseRequest.Source, s_interactionCoordinateHelper, GetCampaignManager(), GetCombatData());
            _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
        }


    }
}
