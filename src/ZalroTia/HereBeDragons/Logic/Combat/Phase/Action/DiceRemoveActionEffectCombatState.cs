/*
 * Removes dice from the action's targets in one Execute call, or in two when the effect has
 * conditions. The first call asks the combat rules to collect the dice to remove for each target
 * into one static list. If the effect has conditions, the dispatcher goes to
 * DiceRemoveConditionsCombatState with that same list and this state waits. The later call then
 * removes every collected die and returns to the previous state.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class DiceRemoveActionEffectCombatState : EffectCombatState
    {
        /// <summary>
        /// Static, so every instance and the conditions state share one list; it is cleared at the
        /// start of each removal.
        /// </summary>
        private static List<DiceCoordinate> s_diceCoordinateList = new List<DiceCoordinate>();
        private List<string> _combatEntityActionTargets; //use to pass temporary and lock action targte parameters
        private List<KindID> _kindIdActionTargets; //use to pass temporary and lock action targte parameters
        private bool _isApplyRemoveDiceProcessed;
        private bool _isConditionsProcessed;

        public DiceRemoveActionEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            DiceRemoveActionEffect newDiceRemoveActionEffect, List<KindID> newKindIdActionTargets,
            List<string> newCombatEntityActionTargets) : base(
            newFsmDispatcher, newActionCoordinate, newDiceRemoveActionEffect)
        {
            _combatEntityActionTargets = newCombatEntityActionTargets;
            _kindIdActionTargets = newKindIdActionTargets;
        }

        public List<DiceCoordinate> DiceCoordinateList
        {
            get { return s_diceCoordinateList; }
        }

        public DiceRemoveActionEffect DiceRemoveActionEffect()
        {
            return ActionEffect as DiceRemoveActionEffect;
        }

        public override void Execute()
        {
            if (!_isApplyRemoveDiceProcessed)
            {
                _isApplyRemoveDiceProcessed = true;
                s_diceCoordinateList.Clear();
                // The two target lists are read at the same index, so the entity list needs at
                // least as many entries as the kind list.
                for (int i = 0; i < _kindIdActionTargets.Count; i++)
                {
                    GetCombatRules().ApplyDiceRemove(ActionCoordinate, _kindIdActionTargets[i],
                        _combatEntityActionTargets[i], DiceRemoveActionEffect(),  s_diceCoordinateList, GetCombatData());
                    // With Any range the walk stops at the first target that yields dice, so later
                    // targets lose none.
                    if (_actionEffect.Range == ZalroTia.HereBeDragons.Data.Action.ActionEffect.ActionRangeType.Any &&
                        s_diceCoordinateList.Count > 0)
                    {
                        break;
                    }
                }
            }

            if (!_isConditionsProcessed)
            {
                _isConditionsProcessed = true;
                if (DiceRemoveActionEffect().Conditions != null)
                {
                    _fsmDispatcher.ChangeState(
                        new DiceRemoveConditionsCombatState(_fsmDispatcher, ActionCoordinate,
                            DiceRemoveActionEffect(), s_diceCoordinateList));
                    return;
                }
            }

            // Reached straight away when there are no conditions, or on the call after the
            // conditions state goes back.
            for (int i = 0; i < s_diceCoordinateList.Count; i++)
            {
                GetCombatRules().RemoveDice(s_diceCoordinateList[i], GetCombatData());
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
