/*
 * Asks the current kind's player to choose a booty prize, then applies booty prizes once the
 * response arrives and returns to the previous state.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public class ApplyBootyPrizeState : CombatState
    {
       
        private KindID _kindId;

        public ApplyBootyPrizeState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;

        }

        public override void Execute()
        {
            var request = new ChooseBootyPrizeRequest();
            // The request goes to the player of CombatData.CurrentKindID; BootyCombatState sets
            // that to the same kind before pushing this state.
            var player = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            var choseBootyPrizeRequest = request as ChooseBootyPrizeRequest;

            // ApplyBootyPrizes works from the campaign manager and combat data for the stored
            // kind, and only after it finishes does control go back.
            GetCombatRules().ApplyBootyPrizes(_kindId, GetCampaignManager(), GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
