/*
 * Rerolls one die for command points. Execute sends a RollingDiceByCommandPointsRequest with the
 * stored die index to the player controlling the current kind. ExecuteWithResponse turns the
 * returned result into a new D6 die, which the rules put in place of the old one, and then returns
 * to the previous state.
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
    public class RerollDiceByCommandPointsCombatState : CombatState
    {
        /// <summary>
        /// Stays -1 until the constructor sets it.
        /// </summary>
        private int _diceIndex = -1;
        private KindID _kindId = KindID.None;

        public RerollDiceByCommandPointsCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId, int newDiceIndex) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
            _diceIndex = newDiceIndex;
        }

        public override void Execute()
        {
            RollingDiceByCommandPointsRequest request = new RollingDiceByCommandPointsRequest(_diceIndex, 1);
            BasePlayer requestedPlayer = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, requestedPlayer);
        }
        public override void ExecuteWithResponse(BaseRequest request)
        {
            RollingDiceByCommandPointsRequest rollingDiceByCommandPointsRequest = request as RollingDiceByCommandPointsRequest;

            // Only the first result is read. The die index passed to the rules comes from the
            // answered request, not from the stored field.
            int shownValue = rollingDiceByCommandPointsRequest.DiceResults[0];
            HBDDiceData replacingDiceData = GetCombatFsm().HBDDiceDataFactory.D6(shownValue);
            GetCombatRules().RerollDiceByCommandPoints(_kindId, rollingDiceByCommandPointsRequest.DiceIndex, replacingDiceData, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
