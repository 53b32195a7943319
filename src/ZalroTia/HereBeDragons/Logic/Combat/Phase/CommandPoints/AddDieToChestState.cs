/*
 * Asks the player of the stored kind to move a die into a chest, then applies the move using the
 * response's source and destination and returns.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class AddDieToChestState : CombatState
    {
        private KindID _kindId;

        public KindID KindId => _kindId;

        public AddDieToChestState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public override void Execute()
        {
            var request = new AddDieToChestRequest();
            // The player is found from the kind given at construction, not from
            // CombatData.CurrentKindID.
            var player = PlayerHelper.PlayerForKindID(KindId, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            var addDieToChestRequest = request as AddDieToChestRequest;

            GetCombatRules().AddDiceToChest(addDieToChestRequest.Source, addDieToChestRequest.Destination, GetCombatData());
            // The die is added first, then the rules make the kind's next booty prize unavailable,
            // and only then does control return.
            GetCombatRules().MakeNextBootyPrizeUnavailable(_kindId, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
