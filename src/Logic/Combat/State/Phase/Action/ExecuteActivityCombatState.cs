/*
 * Steps an activity through its effects one at a time: each Execute call either hands the
 * dispatcher the state of the next effect or ends the activity. Effects come first from the
 * condition picked by the action coordinate. Once those run out, they come from the first bonus
 * whose test accepts the activator's total. The coordinate passed in is changed in place: its
 * effect and bonus indexes advance, and it may be moved to the next combat entity. Ending goes
 * through ClearActivityCombatState, and the flags below carry progress between calls.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace Logic.Combat.State.Phase.Action
{
    public class ExecuteActivityCombatState : CombatState
    {
        /// <summary>
        /// Shared by all instances as scratch space, so the target ids can be walked while the live
        /// lists shrink.
        /// </summary>
        private static List<string> s_combatIdsHelper = new List<string>();
        private ActionCoordinate _actionCoordinate;
        private BaseActivity _activity;
        /// <summary>
        /// True once a bonus has been picked; from then on indexes come from BonusIndex and
        /// BonusEffectIndex instead of ConditionIndex and EffectIndex.
        /// </summary>
        private bool _isBonusAvailable;
        private bool _isEffectsProcessed;
        private bool _isChangeToNextCombatEntity;
        /// <summary>
        /// Makes the first effect run at the coordinate's current index without advancing it.
        /// </summary>
        private bool _isFirstLoop = true;

        public ExecuteActivityCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            BaseActivity newActivity) : base(newFsmDispatcher)
        {
            _actionCoordinate = newActionCoordinate;
            _activity = newActivity;
        }

        public override void Execute()
        {
            bool isFinishProcessingActivity = false;
            if (IsActivityProcessed(out isFinishProcessingActivity))
            {
                if (isFinishProcessingActivity)
                {
                    FinishProcessingActivity(_activity);
                }
                else
                {
                    if (_isChangeToNextCombatEntity)
                    {
                        // Only set when every target was dropped; the coordinate moves to the next
                        // entity of the same kind and its ActionIndex goes back to -1.
                        _actionCoordinate.CombatEntityId =
                            GetCombatData().NextCombatEntityId(_actionCoordinate.KindId, _actionCoordinate.CombatEntityId);
                        _actionCoordinate.ActionIndex = -1;
                    }

                    _fsmDispatcher.BackToPreviousState();
                }
            }
            else
            {
                if (IsEffectToExecute())
                {
                    ExecuteEffect(_actionCoordinate, _activity);
                }
                else
                {
                    FinishProcessingActivity(_activity);
                }
            }
        }
        
         private bool IsActivityProcessed(out bool isFinishProcessingActivity)
        {
            isFinishProcessingActivity = false;
            // A winning kind ends the activity at once, and once _isEffectsProcessed is set every
            // later call takes this branch, so the activity never restarts.
            if (_isEffectsProcessed || GetCombatRules().KindIdWinner(GetCombatData()) != ZalroTia.HereBeDragons.Data.Kind.KindID.None)
            {
                return true;
            }
            else if (!_isEffectsProcessed && GetCombatData().CurrentKindIdActionTargets.Count > 0)
            {
                //remove not existing target
                s_combatIdsHelper.Clear();
                s_combatIdsHelper.AddRange(GetCombatData().CurrentCombatEntityIdActionTargets);
                for (int i = 0; i < s_combatIdsHelper.Count; i++)
                {
                    string combatId = s_combatIdsHelper[i];
                    if (GetCombatData().CombatEntityForId(combatId) == null)
                    {
                        // Ids and kinds are parallel lists, so the same index is removed from both
                        // to keep them paired.
                        int index = GetCombatData().CurrentCombatEntityIdActionTargets.IndexOf(combatId);
                        GetCombatData().CurrentCombatEntityIdActionTargets.RemoveAt(index);
                        GetCombatData().CurrentKindIdActionTargets.RemoveAt(index);
                    }
                }

                if (GetCombatData().CurrentKindIdActionTargets.Count == 0)
                {
                    _isChangeToNextCombatEntity = true;
                    _isEffectsProcessed = true;
                    isFinishProcessingActivity = true;
                    return true;
                }
            }
            return false;
        }

        private bool IsEffectToExecute()
        {
            if (_isFirstLoop)
            {
                _isFirstLoop = false;
                return true;
            }
            
            BaseActionCondition condition = null;
            int effectIndex = -1;
            GetProperConditionAndEffectIndex(_actionCoordinate, _activity, out condition, out effectIndex);
            // Example: a condition with two effects and EffectIndex 0 runs effect 0 on the first
            // call and moves to 1 on the next. On the third call 1 + 1 >= 2 sends it to the bonus
            // search.
            if (effectIndex + 1 >= condition.Effects.Count)
            {
                // The bonus effects have run out too, so the activity ends.
                if (_isBonusAvailable)
                {
                    return false;
                }
                else if (_activity.Bonuses != null)
                {
                    for (int i = 0; i < _activity.Bonuses.Count; i++)
                    {
                        BaseActionCondition bonusCondition = _activity.Bonuses[i];
                        if (bonusCondition.IsFulfil(_activity.Activator.TotalValue()))
                        {
                            // The first bonus that accepts the total wins, and its effect 0 runs
                            // next without a further increment.
                            _actionCoordinate.BonusIndex = i;
                            _actionCoordinate.BonusEffectIndex = 0;
                            _isBonusAvailable = true;
                            break;
                        }
                    }

                    if (!_isBonusAvailable)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (_isBonusAvailable)
                {
                    _actionCoordinate.BonusEffectIndex = _actionCoordinate.BonusEffectIndex + 1;
                }
                else
                {
                    _actionCoordinate.EffectIndex = _actionCoordinate.EffectIndex + 1;
                }
            }
            return true;
        }

        private void GetProperConditionAndEffectIndex(ActionCoordinate actionCoordinate,
            BaseActivity activity,
            out BaseActionCondition condition, out int effectIndex)
        {
            if (_isBonusAvailable)
            {
                // Which list is indexed depends only on _isBonusAvailable, so the coordinate's
                // indexes must fit that list.
                condition = _activity.Bonuses[_actionCoordinate.BonusIndex];
                effectIndex = _actionCoordinate.BonusEffectIndex;
            }
            else
            {
                condition = _activity.Conditions[_actionCoordinate.ConditionIndex];
                effectIndex = _actionCoordinate.EffectIndex;
            }
        }

        private void FinishProcessingActivity(BaseActivity activity)
        {
            // Marks the activity done so any later Execute only goes back or moves to the next
            // entity.
            _isEffectsProcessed = true;
            _isBonusAvailable = false;
            _fsmDispatcher.ChangeState(new ClearActivityCombatState(_fsmDispatcher, _actionCoordinate, activity));
        }

        private void ExecuteEffect(ActionCoordinate actionCoordinate, BaseActivity activity)
        {
            BaseActionCondition condition = null;
            int effectIndex = -1;
            GetProperConditionAndEffectIndex(actionCoordinate, activity, out condition,
                out effectIndex);
            
            var effectToExecute = condition.Effects[effectIndex];
            var effectState =
                GetCombatLogicHelper().GetEffectCombatState(actionCoordinate, effectToExecute, _fsmDispatcher,
                    GetCombatData(), ZalroTia.HereBeDragons.Data.Action.ActionModifier.ModifierSourceType.ActionEffect);
            // With no state for this effect the dispatcher is left on this state, and the next
            // Execute moves on to the following effect.
            if (effectState != null)
            {
                _fsmDispatcher.ChangeState(effectState);
            }
        }
    }
}
