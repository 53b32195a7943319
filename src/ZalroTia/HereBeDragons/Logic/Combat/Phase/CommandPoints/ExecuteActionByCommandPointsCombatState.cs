/*
 * Lets the acting player spend command points to execute an action. Execute sends an
 * ExecuteActionByCommandPointsRequest for the stored kind to the player controlling the current
 * kind. ExecuteWithResponse passes the returned action coordinate to the combat rules and then
 * returns to the previous state.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using Evsalor.Fsm.Player;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class ExecuteActionByCommandPointsCombatState : CombatState
    {
        private KindID _kindId = KindID.None;

        public ExecuteActionByCommandPointsCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public override void Execute()
        {
            ExecuteActionByCommandPointsRequest request = new ExecuteActionByCommandPointsRequest(_kindId);
            BasePlayer requestedPlayer = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, requestedPlayer);
        }
        public override void ExecuteWithResponse(BaseRequest request)
        {
            ExecuteActionByCommandPointsRequest executeActionByCommandPointsRequest = request as ExecuteActionByCommandPointsRequest;
            GetCombatRules().ExecuteActionByCommandPoints(executeActionByCommandPointsRequest.ActionCoordinate, GetCombatData());
            // No further request is sent; control goes back as soon as the rules have applied the
            // action.
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
