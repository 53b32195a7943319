/*
 * Applies an effect that the environment imposes every turn on one combat entity. It switches to a
 * dedicated combat state chosen by the runtime type of the effect at the current coordinate's
 * effect index. The type checks run in a fixed order and the first match wins; if none match, no
 * state change happens here. When the state returns to the previous one and fog at sea applies to
 * the entity's kind, it first clears the running sums of that entity's sum-based dice
 * requirements.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public class EveryTurnImpactEnvironmentEffectState : FindEffectEnvironmentEffectCombatState
    {
        public EveryTurnImpactEnvironmentEffectState(FsmDispatcher newFsmDispatcher, KindID newKindId,
            EveryTurnImpactEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher, newKindId,
            newEnvironmentEffectData)
        {
        }

        protected override void ChangeStateBasedOnEffect()
        {
            if (_effects[s_actionCoordinate.EffectIndex] is ChangeDiceValueActionEffect)
            {
                // Unlike the other branches, this one passes the ActionCoordinate property rather
                // than the shared s_actionCoordinate field.
                _fsmDispatcher.ChangeState(new ChangeDiceValueActionCombatState(_fsmDispatcher, ActionCoordinate,
                    _effects[s_actionCoordinate.EffectIndex] as ChangeDiceValueActionEffect));
            }
            else
            if (_effects[s_actionCoordinate.EffectIndex] is SpawnCombatEntityActionEffect)
            {
                _fsmDispatcher.ChangeState(new SpawnEntityEffectCombatState(_fsmDispatcher,
                    s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex] as SpawnCombatEntityActionEffect));
            }
            else
            if (_effects[s_actionCoordinate.EffectIndex] is DamageActionEffect)
            {
                _fsmDispatcher.ChangeState(new AssignDamageEffectCombatState(_fsmDispatcher, s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex] as DamageActionEffect));
            }
            else
            if (_effects[s_actionCoordinate.EffectIndex] is MedicActionEffect)
            {
                _fsmDispatcher.ChangeState(new MedicEffectCombatState(_fsmDispatcher, s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex] as MedicActionEffect));
            }
            else
            if (_effects[s_actionCoordinate.EffectIndex] is StatsActionEffect)
            {
                // Stat modifiers created here carry the RandomImpactEnvironmentEffect source type.
                _fsmDispatcher.ChangeState(new StatsEffectCombatState(_fsmDispatcher, ModifierSourceType.RandomImpactEnvironmentEffect, s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex] as StatsActionEffect));
            }
            else
            if (_effects[s_actionCoordinate.EffectIndex] is SkipSalvoActionEffect)
            {
                _fsmDispatcher.ChangeState(new SkipSalvoEffectCombatState(_fsmDispatcher, s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex] as SkipSalvoActionEffect));
            }
        }

        /// <summary>
        /// The fog reset runs before the base return, so the sums are already zeroed by the time
        /// the previous state resumes.
        /// </summary>
        protected override void BackToPreviousState()
        {
            ProcessFogAtSea();
            base.BackToPreviousState();
        }

        /// <summary>
        /// Walks every action, activity and dice requirement of the acting entity and sets each
        /// sum-based requirement's accumulated value back to 0, so progress toward a sum does not
        /// carry over under fog. An entity with no actions or requirements is left untouched.
        /// </summary>
        private void ProcessFogAtSea()
        {
            KindData kindData = GetCombatData().KindDataForID(KindId);
                        
            // Nothing is reset when fog at sea does not apply to this kind.
            if (GetCombatData().IsFogAtSea(kindData))
            {
                CombatEntityData data = kindData.CombatEntityForId(s_actionCoordinate.CombatEntityId);
                                                                                
                for (int actionIndex = 0; actionIndex < data.Actions.Count; actionIndex++)
                {
                    for (int activityIndex = 0; activityIndex < data.Actions[actionIndex].Activities.Count; activityIndex++)
                    {
                        for (int requirementIndex = 0; requirementIndex < data.Actions[actionIndex].Activities[activityIndex].Activator.DiceRequirements.Count; requirementIndex++)
                        {
                            // Other requirement types keep their state; only a
                            // SumDiceActivatorRequirement has its CurrentSumValue cleared.
                            if (data.Actions[actionIndex].Activities[activityIndex].Activator.DiceRequirements[requirementIndex] is SumDiceActivatorRequirement)
                            { 
                                (data.Actions[actionIndex].Activities[activityIndex].Activator.DiceRequirements[requirementIndex] as SumDiceActivatorRequirement).CurrentSumValue = 0;
                            }
                        }
                    }
                }
            }

        }
    }
}
