/*
 * Rolls dice to refill the shared free dice pool for the kind whose turn it is. Execute asks the
 * rules how many dice are needed. When none are needed, it passes null results to the pool step at
 * once and returns to the previous state. Otherwise it sends a RollingDiceRequest to the player
 * for CurrentKindID, and ExecuteWithResponse hands that player's results to the rules to add to
 * the pool before returning.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class RollingDiceCombatState : CombatState
    {
        public RollingDiceCombatState(FsmDispatcher newFsmDispatcher)
            : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            int diceCount = GetCombatRules().GetDiceCountToRollForFreeDicePool(GetCombatData());
            if (diceCount == 0)
            {
                // Null results still go through AddDiceToFreeDicePool, so the pool step runs even
                // when no roll was asked for.
                GetCombatRules().AddDiceToFreeDicePool(
                    null,
                    GetCombatFsm().HBDDiceDataFactory,
                    GetCombatData());
                _fsmDispatcher.BackToPreviousState();
                return;
            }

            RollingDiceRequest request = new RollingDiceRequest(diceCount);
            KindID kindID = GetCombatData().CurrentKindID;
            BasePlayer player = PlayerHelper.PlayerForKindID(kindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            RollingDiceRequest rollingRequest = request as RollingDiceRequest;
            // Copies DiceResults into a plain array of the same length and order; for results 3,
            // 5, 6 the array becomes {3, 5, 6}.
            int[] diceResults = new int[rollingRequest.DiceResults.Count];
            for (int i = 0; i < rollingRequest.DiceResults.Count; i++)
            {
                int result = rollingRequest.DiceResults[i];
                diceResults[i] = result;
            }

            GetCombatRules().AddDiceToFreeDicePool(
                diceResults,
                GetCombatFsm().HBDDiceDataFactory,
                GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
