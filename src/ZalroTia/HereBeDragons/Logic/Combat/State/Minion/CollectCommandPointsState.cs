/*
 * Asks the player who owns the kind for command points by sending a request, and when the response
 * arrives it stores the reported count and raises the command points by that amount through the
 * combat rules.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using _Game.Scripts.Logic.Combat.Request;
using _Game.Scripts.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Minion
{
    public class CollectCommandPointsState : CombatMinionState
    {
        private string _currentCombatEntitySalving;

        private KindID _kindId;
        private int _count;

        public CollectCommandPointsState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public int Count => _count;

        public override void Execute()
        {
            // The player is looked up by kind id on each Execute; neither method here changes or
            // leaves the state.
            BasePlayer player = PlayerHelper.PlayerForKindID(_kindId, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(new _Game.Scripts.Logic.Combat.Request.CollectCommandPointsRequest(), player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            _Game.Scripts.Logic.Combat.Request.CollectCommandPointsRequest cpRequest = request as _Game.Scripts.Logic.Combat.Request.CollectCommandPointsRequest;
            // The count comes from the response request and is also exposed through Count.
            _count = cpRequest.Count;

            // The value is passed to the rules exactly as the response gave it.
            GetCombatRules().IncreaseCommandPoints(_count, GetCombatData());
        }
    }
}
