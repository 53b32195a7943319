/*
 * Specialises the effect resolver for hits: the hit list passed at construction is turned into
 * action coordinates by the combat rules. On finishing, it resets HitResolverCombatState's
 * IsAfterHitEffectResolved flag before returning.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class AfterHitEffectResolverCombatState : AfterDamageEffectsResolverCombatState
    {   
        private static List<Hit> _hitList = new List<Hit>();

        public AfterHitEffectResolverCombatState(List<Hit> newHitList, FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
            // The static list is replaced by the hits of each new instance.
            _hitList = newHitList;
        }

        protected override void FindEffects()
        {
            s_actionCoordinates = GetCombatRules().GetHitActionConditionCoordinates(_hitList, GetCombatData());
        }

        protected override void CleanupAndEndState()
        {
            HitResolverCombatState.IsAfterHitEffectResolved = false;

            base.CleanupAndEndState();           
        }
    }
}
