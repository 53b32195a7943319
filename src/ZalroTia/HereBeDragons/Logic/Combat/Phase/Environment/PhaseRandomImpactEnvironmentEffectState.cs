/*
 * Records whether the random-impact effect fired while this state ran. On leaving, it passes that
 * flag to the combat rules to adjust the phase activator's requirements, then returns to the
 * previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public class PhaseRandomImpactEnvironmentEffectState : RandomImpactEnvironmentEffectCombatState
    {
        private bool _isEffectActivated;

        public PhaseRandomImpactEnvironmentEffectState(FsmDispatcher newFsmDispatcher, KindID newKindId, RandomImpactEnvironmentEffectData newEnvironmentEffectData)
            : base(newFsmDispatcher, newKindId, newEnvironmentEffectData)
        {}

        protected override void ChangeStateBasedOnEffect()
        {
            // Set only on this path, so a leave without an effect change reports false.
            _isEffectActivated = true;
            base.ChangeStateBasedOnEffect();
        }

        protected override void BackToPreviousState()
        {
            // Uses the coordinate's kind id rather than this state's own, and the effect index one
            // below the current one.
            GetCombatRules().ModifyPhaseRandomImpactActivatorRequirements(s_actionCoordinate.KindId, s_actionCoordinate.EffectIndex - 1, _isEffectActivated, GetCombatData());
            base.BackToPreviousState();
        }
    }
}
