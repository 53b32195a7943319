/*
 * Maps an action effect to the combat state that carries it out, building one state per effect for
 * use with the FSM dispatcher. Each branch tests the effect's runtime type and builds the matching
 * state from the shared dispatcher and action coordinate. A few states also receive the current
 * target lists from CombatData, and the stats state receives a modifier source type. Any effect
 * type not listed here gives null.
 */
using Evsalor.Fsm;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Combat.State.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action;


namespace ZalroTia.HereBeDragons.Logic.Combat.Helper
{
    public class CombatLogicHelper
    {
        /// <summary>
        /// Branches are tested from top to bottom, and `is` also matches derived types, so if one
        /// listed effect type derives from another, only the first matching branch runs and
        /// reordering them can change which state is built. combatData is read only by the
        /// DiceRemove, PinDown and Bleeding branches. newModifierSourceType is read only by the
        /// stats branch and defaults to ActionEffect.
        /// </summary>
        public CombatState GetEffectCombatState(ActionCoordinate actionCoordinate,BaseActionEffect effect,FsmDispatcher fsmDispatcher, CombatData combatData, ModifierSourceType newModifierSourceType=ModifierSourceType.ActionEffect)
        {
            if (effect is ExtraSalvoActionEffect)
            {
                return new ExtraSalvoEffectCombatState(fsmDispatcher,
                                                              actionCoordinate,
                                                              effect as ExtraSalvoActionEffect);
            }
            else if(effect is SeducePoisonDamageActionEffect)
            {
                return new SeducePoisonDamageActionEffectCombatState(fsmDispatcher,
                                                              actionCoordinate,
                                                              effect as SeducePoisonDamageActionEffect);
            }
            else if (effect is PoisonDamageActionEffect)
            {
                return new PoisonDamageActionEffectCombatState(fsmDispatcher,
                                                              actionCoordinate,
                                                              effect as PoisonDamageActionEffect);
            }
            else if (effect is SummonActionEffect)
            {
                return new SummonActionCombatState(fsmDispatcher,
                                                              actionCoordinate,
                                                              effect as SummonActionEffect);
            }
            else if (effect is SeduceActionEffect)
            {
                return new SeduceActionCombatState(fsmDispatcher,
                                                              actionCoordinate,
                                                              effect as SeduceActionEffect);
            }
            else if (effect is RemoveSeduceActionEffect)
            {
                return new RemoveSeduceActionCombatState(fsmDispatcher,
                                                              actionCoordinate,
                                                              effect as RemoveSeduceActionEffect);
            }
            else if(effect is DamageActionEffect)
            {
                // A generic damage effect reaches this branch only after none of the seduce,
                // poison, summon or seduce-removal checks has matched.
                return new AssignDamageEffectCombatState(fsmDispatcher,
                                                         actionCoordinate,
                                                         effect as DamageActionEffect);
            }
            else if(effect is DiceRemoveActionEffect)
            {
                // Gets the kind-id and combat-entity-id target lists currently held in combatData
                // along with the effect.
                return new DiceRemoveActionEffectCombatState(fsmDispatcher, 
                                                             actionCoordinate,
                                                             effect as DiceRemoveActionEffect,combatData.CurrentKindIdActionTargets, combatData.CurrentCombatEntityIdActionTargets);
            }
            else if(effect is MedicActionEffect)
            {
                return new MedicEffectCombatState(fsmDispatcher,
                                                  actionCoordinate,
                                                  effect as MedicActionEffect );
            }
            else if(effect is PinDownActionEffect)
            {
                // Gets the same two current target lists from combatData as the dice-removal
                // state.
                return new PinDownActionEffectCombatState(fsmDispatcher, 
                                                          actionCoordinate, 
                                                          effect as PinDownActionEffect,combatData.CurrentKindIdActionTargets, combatData.CurrentCombatEntityIdActionTargets);
            }
            else if(effect is SpawnCombatEntityActionEffect)
            {
                return new SpawnEntityEffectCombatState(fsmDispatcher, 
                                                        actionCoordinate, 
                                                        effect as SpawnCombatEntityActionEffect);
            }
            else if(effect is StatsActionEffect)
            {
                // The only branch that takes a modifier source type, passing on the caller's value
                // or the ActionEffect default.
                return new StatsEffectCombatState(fsmDispatcher, 
                                                  newModifierSourceType,
                                                  actionCoordinate,
                                                  effect as StatsActionEffect);
            }
            else if(effect is ChangeDiceValueActionEffect)
            {
                return new ChangeDiceValueActionCombatState(fsmDispatcher,
                                                actionCoordinate,
                                                effect as ChangeDiceValueActionEffect);
            }
            else if(effect is SkipSalvoActionEffect)
            {
                return new SkipSalvoEffectCombatState(fsmDispatcher,
                                                      actionCoordinate,
                                                      effect as SkipSalvoActionEffect);
            }
            else if(effect is TargetForEnemyActionEffect)
            {
                return new TargetForEnemyActionEffectCombatState(fsmDispatcher,
                                                             actionCoordinate,
                                                             effect as TargetForEnemyActionEffect);
            }
            else if(effect is StunnedEndActionEffect)
            {
                return new StunnedEndActionEffectCombatState(fsmDispatcher,
                                                             actionCoordinate,
                                                             effect as StunnedEndActionEffect);
            }
            else if(effect is KillAllActionEffect)
            {
                return new KillAllActionEffectCombatState(fsmDispatcher,
                                                         actionCoordinate,
                                                         effect as KillAllActionEffect);
            }
            else if(effect is BleedingActionEffect)
            {
                // The third and last branch that is given combatData's current target lists.
                return new BleedingEffectCombatState(fsmDispatcher,
                                                         actionCoordinate,
                                                         effect as BleedingActionEffect, combatData.CurrentKindIdActionTargets, combatData.CurrentCombatEntityIdActionTargets);
            }
            else if(effect is StunnedEndProcessingActionEffect)
            {
                // StunnedEndProcessingActionEffect maps to the finishing state, which is separate
                // from the StunnedEndActionEffect branch above.
                return new StunnedEndFinishingActionEffectCombatState(fsmDispatcher,
                                                         actionCoordinate,
                                                         effect as StunnedEndProcessingActionEffect);
            }
            // Reached for every other effect type and also for a null effect, because `is` is
            // false for null.
            return null;
        }
    }
}
