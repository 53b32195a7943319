/*
 * Applies a dice-value change effect in one call: it gathers the effect's targets from its scope
 * and range, has the combat rules change those targets' dice values, keeps the returned dice-value
 * pairs for the public property, then returns the dispatcher to the previous state.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class ChangeDiceValueActionCombatState : EffectCombatState
    {
        /// <summary>
        /// Static, so one list is shared by every instance of this state; each Execute passes it to
        /// the combat rules to receive the targets.
        /// </summary>
        private static readonly List<InteractionCoordinate> _targets = new List<InteractionCoordinate>();
        private Dictionary<DiceCoordinate, int> _invalidDeletedDiceCoordinateDiceValuePairs;

        public ChangeDiceValueActionCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            ChangeDiceValueActionEffect newChangeDiceValueActionEffect) : base(newFsmDispatcher,
            newActionCoordinate, newChangeDiceValueActionEffect)
        {
        }

        /// <summary>
        /// Null until Execute has run; afterwards it holds the dictionary returned by
        /// ChangeAllDiceValues.
        /// </summary>
        public Dictionary<DiceCoordinate, int> InvalidDiceCoordinateDiceValuePairs => _invalidDeletedDiceCoordinateDiceValuePairs;

        public ChangeDiceValueActionEffect ChangeDiceValueActionEffect()
        {
            // The as cast yields null if the stored effect is of another type.
            return _actionEffect as ChangeDiceValueActionEffect;
        }

        public override void Execute()
        {
            GetCombatRules().GetEffectEntitiesTargets(ActionCoordinate, ChangeDiceValueActionEffect().Scope,
                ChangeDiceValueActionEffect().Range, _targets, GetCombatData());
            _invalidDeletedDiceCoordinateDiceValuePairs = GetCombatRules().ChangeAllDiceValues(_targets, ChangeDiceValueActionEffect().DiceValueToIncrease, GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
