/*
 * Runs a per-turn environment step: the combat rules refresh the turn's action conditions from the
 * current combat data, and control then returns to whichever state was active before.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public class BeforeEveryTurnImpactEnvironmentEffectState : EnvironmentEffectCombatState
    {
        public BeforeEveryTurnImpactEnvironmentEffectState(FsmDispatcher newFsmDispatcher, KindID newKindId,
            EveryTurnImpactEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher, newKindId,
            newEnvironmentEffectData)
        {
        }

        public override void Execute()
        {
            GetCombatRules().UpdateTurnActionCondition(GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
