/*
 * Asks the current kind's player which dice to reroll with command points, then pushes
 * RerollDiceByCommandPointsCombatState with the chosen index. The first Execute sends the request;
 * the next one, after the reroll state returns, goes back to the previous state.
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
    public class ChooseDiceToRerollByCommandPointsCombatState : CombatState
    {
        private bool _isChoseDice;
        private KindID _kindId = KindID.None;

        public ChooseDiceToRerollByCommandPointsCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public override void Execute()
        {
            // The flag is set before sending, so a later Execute is taken as the return from the
            // reroll state.
            if (!_isChoseDice)
            {
                _isChoseDice = true;

                var request = new ChooseDiceToRerollByCommandPointsRequest();
                // The player comes from CombatData.CurrentKindID, while the reroll state gets the
                // kind passed at construction.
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
            var chooseDiceRequest = request as ChooseDiceToRerollByCommandPointsRequest;

            // DiceIndex from the response is passed on unchanged; this state does no reroll
            // itself.
            _fsmDispatcher.ChangeState(new RerollDiceByCommandPointsCombatState(_fsmDispatcher, _kindId, chooseDiceRequest.DiceIndex));

        }
    }
}
