/*
 * Runs a remove-seduce action effect as one FSM state. Execute asks the combat rules to remove the
 * seduce effect identified by the action's coordinate, keeps whether that worked in IsApplied,
 * then returns the dispatcher to the previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class RemoveSeduceActionCombatState : EffectCombatState
    {
        private bool _isApplied;

        public RemoveSeduceActionCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, Data.Action.ActionEffect.RemoveSeduceActionEffect newRemoveSeduceActionEffect) : base(newFsmDispatcher, newActionCoordinate, newRemoveSeduceActionEffect)
        {
        }
        
        public bool IsApplied => _isApplied;
        
        public Data.Action.ActionEffect.RemoveSeduceActionEffect RemoveSeduceActionEffect() => ActionEffect as Data.Action.ActionEffect.RemoveSeduceActionEffect;

        public override void Execute()
        {
            // The kind, entity and action index from the coordinate select the seduce effect to
            // remove.
            _isApplied = GetCombatRules().RemoveSeduceEffect(ActionCoordinate.KindId, ActionCoordinate.CombatEntityId, ActionCoordinate.ActionIndex, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
