/*
 * Applies a seduce effect to the first current action target, then returns control to the previous
 * FSM state. Before applying, Execute gets combat action data for the "ID_RemoveSeduce" id from
 * the FSM's factory and stores it on the effect. That data is then passed to AddSeduceEffect with
 * the target. IsApplied reports the boolean the rules return.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class SeduceActionCombatState : EffectCombatState
    {
        private bool _isApplied;

        public SeduceActionCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, SeduceActionEffect newSeduceActionEffect) : base(newFsmDispatcher, newActionCoordinate, newSeduceActionEffect)
        {
        }
        
        public bool IsApplied => _isApplied;

        /// <summary>
        /// Both target properties read slot 0 of the current target lists, so at least one target
        /// must exist or indexing throws.
        /// </summary>
        public string CombatEntityActionTarget => GetCombatData().CurrentCombatEntityIdActionTargets[0];

        public KindID KindIdActionTarget => GetCombatData().CurrentKindIdActionTargets[0];

        public SeduceActionEffect SeduceActionEffect() => ActionEffect as SeduceActionEffect;

        public override void Execute()
        {            
            SeduceActionEffect().CombatActionData = GetCombatFsm().CombatActionDataFactory.GetConcreteData("ID_RemoveSeduce");
            _isApplied = GetCombatRules().AddSeduceEffect(KindIdActionTarget, CombatEntityActionTarget, SeduceActionEffect().CombatActionData, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
