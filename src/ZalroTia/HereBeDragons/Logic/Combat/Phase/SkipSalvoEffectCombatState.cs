/*
 * Marks the salvo as skipped for the kinds in the effect's scope, then returns to the previous FSM
 * state. The scope is resolved relative to the acting kind from the action coordinate. Each
 * resolved kind then gets the Skip forbidden type.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class SkipSalvoEffectCombatState : EffectCombatState
    {
        /// <summary>
        /// Because this field is static, all instances share one list, and each Execute overwrites
        /// it with the kinds it just resolved.
        /// </summary>
        private static List<KindID> _targetKindIds;
        
        public SkipSalvoEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, SkipSalvoActionEffect newSkipSalvoActionEffect) : base(newFsmDispatcher, newActionCoordinate, newSkipSalvoActionEffect)
        {
        }
        
        private SkipSalvoActionEffect SkipSalvoActionEffect() => _actionEffect as SkipSalvoActionEffect;

        public override void Execute()
        {
            _targetKindIds = GetCombatRules().GetDestinationKindDatasByActionScopeType(ActionCoordinate.KindId, SkipSalvoActionEffect().Scope, GetCombatData());

            GetCombatRules().SetSalvoAvailabilityForKind(_targetKindIds, SalvoForbiddenType.Skip, GetCombatData());
            
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
