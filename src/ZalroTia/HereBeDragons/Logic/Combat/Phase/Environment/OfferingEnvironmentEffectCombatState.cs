/*
 * Runs an offering-type environment effect as a combat state machine state. If the combat rules
 * report the offering fulfilled, it clears the activator when all dice are assigned and goes back
 * to the previous state. Otherwise it runs the inherited random-impact flow, which rewrites the
 * scope of the current effect before the base class changes state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public class OfferingEnvironmentEffectCombatState : RandomImpactEnvironmentEffectCombatState
    {

        public OfferingEnvironmentEffectCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId, OfferingEnvironmentEffectData newEnvironmentEffectData)
            : base(newFsmDispatcher, newKindId, newEnvironmentEffectData)
        {
        }

        public override void Execute()
        {
            if (GetCombatRules().IsOfferingFulfil(KindId, GetCombatData()))
            {
                GetCombatRules().ClearActivatorIfAllDiceAssigned(KindId, GetCombatData());
                _fsmDispatcher.BackToPreviousState();
            }
            else
            {
                base.Execute();
            }
        }

        protected override void ChangeStateBasedOnEffect()
        {
            KindID kindId = GetCombatRules().LastKindIdForCombatKinds(GetCombatData());
            ActionScopeType scopeName = GetCombatRules().GetScopeNameForKindId(KindId, kindId, GetCombatData());
            // Writes into the effect picked by the shared action coordinate, so the base call
            // below acts on the new scope.
            _effects[s_actionCoordinate.EffectIndex].Scope = scopeName;
            
            base.ChangeStateBasedOnEffect();
        }

    }
}
