/*
 * Drives dice assignment kind by kind in the order of KindOrder. On each Execute the loop either
 * picks the first kind or moves on from the current one, asks the rules to set its assign count,
 * and passes over kinds whose count is zero. A kind with assigns gets
 * ChooseOperationInAssignDiceCombatState. Coming back here with assigns left pushes
 * SuperBurnCombatState instead. The phase ends, marking the subphase Finish, once a winner exists
 * or no kind comes next.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class AssignDiceCombatState : CombatState
    {
        private bool _isStarted;

        public AssignDiceCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            // A decided winner ends the phase at once, checked again on every Execute.
            if (GetCombatRules().KindIdWinner(GetCombatData()) != KindID.None)
            {
                BackToPreviousState();
                return;
            }

            do
            {
                if (!_isStarted)
                {
                    // Indexing KindOrder[0] requires at least one kind in the order.
                    GetCombatData().CurrentKindID = GetCombatData().KindOrder[0];
                    GetCombatData().CombatSubphase = CombatSubphaseType.None;
                    _isStarted = true;
                }
                else
                {
                    if (GetCombatData().FreeDicePoolAssignsCount > 0)
                    {
                        // If the rules report a lack of offering for the current kind, one
                        // remaining assign is dropped; for example 1 left becomes 0, so play moves
                        // to the next kind instead of burning.
                        if (GetCombatRules().IsLackOfOfferingSituation(GetCombatData().CurrentKindID, GetCombatData()))
                            GetCombatData().FreeDicePoolAssignsCount--;

                        if (GetCombatData().FreeDicePoolAssignsCount > 0)
                        {
                            _fsmDispatcher.ChangeState(new SuperBurnCombatState(_fsmDispatcher, GetCombatData().CurrentKindID, GetCombatData().FreeDicePoolAssignsCount));
                            return;
                        }
                    }

                    KindID nextKindId = GetCombatRules().NextKindIdForCombatKinds(GetCombatData().CurrentKindID, GetCombatData());
                    // KindID.None marks the end of the order; the free dice pool is cleared before
                    // finishing.
                    if (nextKindId == KindID.None)
                    {
                        GetCombatData().FreeDicePoolData.Clear();
                        BackToPreviousState();
                        return;
                    }

                    GetCombatData().CurrentKindID = nextKindId;
                }

                GetCombatRules().SetAssignDiceCount(GetCombatData());
            }
            while (GetCombatData().FreeDicePoolAssignsCount == 0);

            _fsmDispatcher.ChangeState(new ChooseOperationInAssignDiceCombatState(_fsmDispatcher));
        }

        private void BackToPreviousState()
        {
            GetCombatData().CombatSubphase = CombatSubphaseType.Finish;
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
