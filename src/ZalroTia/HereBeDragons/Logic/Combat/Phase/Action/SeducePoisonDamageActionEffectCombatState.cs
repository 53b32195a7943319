/*
 * Adds a seduce-poison effect to the first current action target, then returns control to the
 * previous FSM state. The damages and duration come from the effect data.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    /// <summary>
    /// Execute overrides the inherited poison-damage Execute and does not call base.Execute, so
    /// only the seduce-poison path runs.
    /// </summary>
    public class SeducePoisonDamageActionEffectCombatState : PoisonDamageActionEffectCombatState
    {
        public SeducePoisonDamageActionEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, SeducePoisonDamageActionEffect newPoisonDamageActionEffect) : base(newFsmDispatcher, newActionCoordinate, newPoisonDamageActionEffect)
        {
        }

        /// <summary>
        /// Like KindIdActionTarget, this reads index 0 of the current target lists, so a target
        /// must be set before Execute runs or indexing throws.
        /// </summary>
        public string CombatEntityActionTarget => GetCombatData().CurrentCombatEntityIdActionTargets[0];

        public KindID KindIdActionTarget => GetCombatData().CurrentKindIdActionTargets[0];

        public SeducePoisonDamageActionEffect SeducePoisonDamageActionEffect() => ActionEffect as SeducePoisonDamageActionEffect;

        public override void Execute()
        {
            GetCombatRules().AddSeducePoisonEffect(KindIdActionTarget, CombatEntityActionTarget, SeducePoisonDamageActionEffect().Damages, SeducePoisonDamageActionEffect().Duration, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
