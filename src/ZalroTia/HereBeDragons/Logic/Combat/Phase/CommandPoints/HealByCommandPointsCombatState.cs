/*
 * Lets the acting player spend command points to heal one of the kind's own combat entities. The
 * first Execute sends a HealByCommandPointsRequest to the player controlling the current kind, and
 * the answer names the target entity. That ID is written into the interaction coordinate before
 * the rules apply the heal. Control then moves to HealResolverCombatState, and when this state
 * runs again, the started flag makes it return to the previous state.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using Evsalor.Fsm.Player;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class HealByCommandPointsCombatState : CombatState
    {
        /// <summary>
        /// Because the field is static, every instance of this state shares this coordinate, and
        /// each constructor overwrites its source and destination kind.
        /// </summary>
        private static InteractionCoordinate s_interactionCoordinateHelper = new InteractionCoordinate();

        private bool _isStarted;
        public HealByCommandPointsCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            // Source and destination kind are both set to the healer's kind, so the target is one
            // of its own entities.
            s_interactionCoordinateHelper.SourceKindId = newKindId;
            s_interactionCoordinateHelper.DestinationKindId = newKindId;
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                HealByCommandPointsRequest request = new HealByCommandPointsRequest(s_interactionCoordinateHelper.SourceKindId);
                BasePlayer requestedPlayer = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
                _fsmDispatcher.SendRequest(request, requestedPlayer);
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
        public override void ExecuteWithResponse(BaseRequest request)
        {
            HealByCommandPointsRequest healByCommandPointsRequest = request as HealByCommandPointsRequest;
            // The flag is set before the state change, so the next Execute on this instance
            // returns instead of sending a new request.
            _isStarted = true;
            GetCombatData().Heals.Clear();
            s_interactionCoordinateHelper.DestinationCombatId = healByCommandPointsRequest.CombatEntityId;
            GetCombatRules().HealByCommandPoints(s_interactionCoordinateHelper, GetCombatData());
            _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
        }
    }
}
