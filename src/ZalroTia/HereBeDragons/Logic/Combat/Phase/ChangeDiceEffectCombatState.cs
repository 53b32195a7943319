/*
 * Applies a dice special effect in one step: passes the stored dice value and the effect's
 * DiceActionEffect to the combat rules, then returns the dispatcher to its previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class ChangeDiceEffectCombatState : EffectCombatState
    {
        /// <summary>
        /// Given by the caller; this state does not check or change it.
        /// </summary>
        private int _diceValue;

        public ChangeDiceEffectCombatState(FsmDispatcher newFsmDispatcher, int newDiceValue,
            ActionCoordinate newActionCoordinate, DiceSpecialActionEffect newDiceSpecialActionEffect) : base(
            newFsmDispatcher, newActionCoordinate, newDiceSpecialActionEffect)
        {
            _diceValue = newDiceValue;
        }

        public DiceSpecialActionEffect DiceSpecialActionEffect()
        {
            // Null when the held effect is another kind of effect.
            return ActionEffect as DiceSpecialActionEffect;
        }

        public override void Execute()
        {
            GetCombatRules().AddDiceActionEffect(_diceValue, DiceSpecialActionEffect()
                .DiceActionEffect, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
