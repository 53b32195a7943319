/*
 * Applies skill effects kind by kind. It starts with the first entry of KindOrder and, after each
 * KindApplySkillEffectsState returns, asks the rules for the next kind. When the rules return
 * KindID.None, CurrentKindID is set back to the first kind before control returns, rather than
 * being left on the last kind visited.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects
{
    public class MainApplySkillEffectsState : CombatState
    {
        private bool _isStarted;

        public MainApplySkillEffectsState(FsmDispatcher newFsmDispatcher)
            : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            KindID nextKindID = KindID.None;

            if (!_isStarted)
            {
                // first state enter
                nextKindID = GetCombatData().KindOrder[0];
                // KindOrder must hold at least one kind, because index 0 is read without a check.
                _isStarted = true;
            }
            else
            {
                nextKindID = GetCombatRules().NextKindIdForCombatKinds(
                    GetCombatData().CurrentKindID,
                    GetCombatData());

                if (nextKindID == KindID.None)
                {
                    // no more kind to play
                    GetCombatData().CurrentKindID = GetCombatData().KindOrder[0];
                    _fsmDispatcher.BackToPreviousState();
                    return;
                }
            }

            // The rules step on from CurrentKindID, so it is written here before the next call
            // asks them.
            GetCombatData().CurrentKindID = nextKindID;
            _fsmDispatcher.ChangeState(new KindApplySkillEffectsState(_fsmDispatcher, GetCombatData().CurrentKindID));
        }
    }
}
