/*
 * Walks through the combat's kinds in turn and runs the salvo phase for each one. The first call
 * starts with the first entry of KindOrder. Each later call, made after a KindSalvoCombatState
 * returns, asks the rules for the kind after CurrentKindID, and KindID.None ends the phase.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo
{
    public class MainSalvoCombatState : CombatState
    {
        private bool _isStarted;

        public MainSalvoCombatState(FsmDispatcher newFsmDispatcher)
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
                    _fsmDispatcher.BackToPreviousState();
                    return;
                }
            }

            // The chosen kind is written to CurrentKindID first, so the rules' next lookup steps
            // on from it.
            GetCombatData().CurrentKindID = nextKindID;
            _fsmDispatcher.ChangeState(new KindSalvoCombatState(_fsmDispatcher, GetCombatData().CurrentKindID));
        }
    }
}
