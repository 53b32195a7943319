/*
 * Runs condition effects for each die picked for removal. For each die in the list, the first
 * condition that accepts the die's value is chosen. Its effects are started one per Execute call
 * through state changes, and this state resumes after each one. When a condition's effects are
 * spent the walk moves to the next die, and it returns to the previous state once all dice are
 * done.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
    public class DiceRemoveConditionsCombatState : EffectCombatState
    {
        /// <summary>
        /// The same list object the removing state passes in, and from which it removes dice once
        /// this state goes back.
        /// </summary>
        private List<DiceCoordinate> _diceCoordinateList;
        private int _currentDiceCoordinateIndex = 0;
        private int _currentEffectIndex = 0;
        private BaseActionCondition _currentCondition;

        public DiceRemoveConditionsCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            DiceRemoveActionEffect newDiceRemoveActionEffect, List<DiceCoordinate> newDiceCoordinateList) : base(
            newFsmDispatcher, newActionCoordinate, newDiceRemoveActionEffect)
        {
            _diceCoordinateList = newDiceCoordinateList;
        }

        public BaseActionCondition CurrentCondition
        {
            get { return _currentCondition; }
        }

        public List<DiceCoordinate> DiceCoordinateList
        {
            get { return _diceCoordinateList; }
        }

        public DiceRemoveActionEffect DiceRemoveActionEffect()
        {
            return ActionEffect as DiceRemoveActionEffect;
        }

        public override void Execute()
        {
            // Reached on the call after a die's last effect came back. Example: a die whose
            // condition has two effects arrives here with index 2 and moves on.
            if (CurrentCondition != null && _currentEffectIndex >= CurrentCondition.Effects.Count)
            {
                _currentEffectIndex = 0;
                _currentCondition = null;
                _currentDiceCoordinateIndex++;
            }

            if (_currentDiceCoordinateIndex >= DiceCoordinateList.Count)
            {
                _fsmDispatcher.BackToPreviousState();
                return;
            }

            // A condition is chosen only at the start of a die, so it holds for all of that die's
            // effects.
            if (_currentEffectIndex == 0)
            {
                DiceCoordinate diceCoordinate = DiceCoordinateList[_currentDiceCoordinateIndex];
                HBDDiceData diceData = DiceHelper.GetHBDDiceData(diceCoordinate, GetCombatData());
                for (int i = 0; i < DiceRemoveActionEffect().Conditions.Count; i++)
                {
                    BaseActionCondition condition = DiceRemoveActionEffect().Conditions[i];
                    // The first accepting condition wins even if later ones would also accept the
                    // value.
                    if (condition.IsFulfil(diceData.Value))
                    {
                        _currentCondition = condition;
                        break;
                    }
                }
            }

            // A die that matches no condition is passed over and the walk goes on with the next die.
            if (CurrentCondition == null)
            {
                _currentDiceCoordinateIndex++;
                // Each die that matches nothing adds one level of nested call before the next die
                // is tried.
                Execute();
                return;
            }

            // If an effect gives no state, the whole walk ends here and later dice are skipped.
            if (CurrentCondition != null)
            {
                BaseActionEffect effectToExecute = CurrentCondition.Effects[_currentEffectIndex];
                CombatState combatState =
                    GetCombatLogicHelper().GetEffectCombatState(ActionCoordinate, effectToExecute, _fsmDispatcher,
                        GetCombatData(), ZalroTia.HereBeDragons.Data.Action.ActionModifier.ModifierSourceType.ActionEffect);
                if (combatState != null)
                {
                    // Advanced before the change of state so the next call picks the following
                    // effect.
                    _currentEffectIndex++;
                    _fsmDispatcher.ChangeState(combatState);
                    return;
                }
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
