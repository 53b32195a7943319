/*
 * Raises or lowers one free die by one point for command points, with the direction fixed at
 * construction. Execute sends a RevalueDiceByCommandPointsRequest carrying the direction to the
 * player controlling the current kind, and the response names the die. ExecuteWithResponse reads
 * that die's value from the free dice pool and shifts it by one. If the result is in range, the
 * rules replace the die with a new D6 of that value. Either way, the state returns to the previous
 * one.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using Evsalor.Fsm.Player;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints
{
    public class RevalueDiceByCommandPointsCombatState : CombatState
    {
        private bool _isIncreaseValue = false;
        public bool IsIncreaseValue => _isIncreaseValue;

        private KindID _kindId = KindID.None;

        public RevalueDiceByCommandPointsCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId, bool newIsIncreaseValue) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
            _isIncreaseValue = newIsIncreaseValue;
        }

        public override void Execute()
        {
            RevalueDiceByCommandPointsRequest request = new RevalueDiceByCommandPointsRequest(IsIncreaseValue);
            BasePlayer requestedPlayer = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, requestedPlayer);
        }
        public override void ExecuteWithResponse(BaseRequest request)
        {
            RevalueDiceByCommandPointsRequest revalueDiceByCommandPointsRequest = request as RevalueDiceByCommandPointsRequest;

            // The die is looked up in FreeDicePoolData by the index carried in the response.
            int newDiceValue = GetCombatData().FreeDicePoolData[revalueDiceByCommandPointsRequest.DiceIndex].Value;

            if (IsIncreaseValue) newDiceValue++;
            else newDiceValue--;

            // Results outside 0 to 6 skip the rules entirely. For example, increasing a die
            // showing 6 gives 7, so the state returns with the die unchanged.
            if (newDiceValue >= 0 && newDiceValue <= 6)
            {
                HBDDiceData replacingDiceData = GetCombatFsm().HBDDiceDataFactory.D6(newDiceValue);
                GetCombatRules().RevalueDiceByCommandPoints(_kindId, revalueDiceByCommandPointsRequest.DiceIndex, replacingDiceData, _isIncreaseValue, GetCombatData());
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
