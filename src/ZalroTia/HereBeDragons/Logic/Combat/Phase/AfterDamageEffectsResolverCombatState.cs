/*
 * Walks through action effects one at a time, pushing the combat state for each and continuing
 * when control returns here. FindEffects fills the list of action coordinates; subclasses override
 * it, and the base version leaves the list as it is. Each Execute advances a cursor of coordinate
 * and effect, moving to the next coordinate once the rules report no more effects for the current
 * one. When the list is used up, CleanupAndEndState returns to the previous state.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using Evsalor.Fsm.Player;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class AfterDamageEffectsResolverCombatState : CombatState
    {   
        private bool _isStarted;
        /// <summary>
        /// Static, so one list is shared by all instances and subclasses;
        /// AfterHitEffectResolverCombatState replaces it in its FindEffects.
        /// </summary>
        protected static List<ActionCoordinate> s_actionCoordinates = new List<ActionCoordinate>();

        /// <summary>
        /// Both indices start at -1. Execute sets the coordinate index to 0 on the first run, and
        /// the effect index is raised before it is used, so the first effect read is index 0.
        /// </summary>
        private int _currentEffectIndex = -1;
        private int _currentActionCoordinateIndex = -1;

        public AfterDamageEffectsResolverCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;

                FindEffects();

                _currentActionCoordinateIndex = 0;
            }

            GoToNextEffect();
        }

        protected void GoToNextEffect()
        {
            if (_currentActionCoordinateIndex < s_actionCoordinates.Count)
            {
                ActionCoordinate actionCoordinate = s_actionCoordinates[_currentActionCoordinateIndex];

                // Example: with two coordinates holding 2 and 1 effects, successive calls visit
                // (0,0), (0,1) and (1,0); the fourth call reaches effect 1 of coordinate 1, which
                // equals its count, so the state ends.
                _currentEffectIndex++;

                if (GetCombatRules().GetActionEffectsCountByActionCoordinate(actionCoordinate, GetCombatData()) <= _currentEffectIndex)
                {
                    _currentActionCoordinateIndex++;
                    // After moving to the next coordinate, effect 0 of that coordinate is used
                    // without checking its count first.
                    _currentEffectIndex = 0;

                    if (_currentActionCoordinateIndex >= s_actionCoordinates.Count)
                    {
                        CleanupAndEndState();
                        return;
                    }

                    actionCoordinate = s_actionCoordinates[_currentActionCoordinateIndex];
                }

                ChangeStateBasedOnEffect(actionCoordinate);
            }
            else
            {
                CleanupAndEndState();
            }
        }

        protected virtual void CleanupAndEndState()
        {
            _fsmDispatcher.BackToPreviousState();
        }

        protected virtual void FindEffects()
        {
        }

        protected void ChangeStateBasedOnEffect(ActionCoordinate actionCoordinate)
        {
            // The effect index is written into the coordinate before the lookup, because the rules
            // find the effect through the coordinate.
            actionCoordinate.EffectIndex = _currentEffectIndex;
            BaseActionEffect baseActionEffect = GetCombatRules().GetActionEffectByActionCoordinate(actionCoordinate, GetCombatData());

            var state = GetCombatLogicHelper().GetEffectCombatState(actionCoordinate, baseActionEffect, _fsmDispatcher, GetCombatData(), ModifierSourceType.ActionEffect);

            // If the helper returns no state for this effect, this call makes no state change.
            if (state != null)
                _fsmDispatcher.ChangeState(state);
        }
    }
}
