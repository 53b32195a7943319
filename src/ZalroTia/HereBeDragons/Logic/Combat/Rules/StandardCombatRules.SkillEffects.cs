/*
 * Implements the skill effects of the standard combat rules: pin down, seduce, bleeding, poison
 * and the not-target-for-enemy marker, plus the search for dice- or turn-triggered action effects.
 * Every effect lives as a modifier in a combat entity's BaseModifiers list, and the methods add,
 * tick, query or remove those modifiers. ApplyPinDown zeroes pin-down durations for a kind, and
 * RemovePinDown later strips those that report expired and returns their entity IDs. Seduce swaps
 * one of the target's actions for a replacement action, keeps both in a SeduceModifier, and swaps
 * back on expiry. Several methods share the _baseModifiers scratch list, clearing it before each
 * use.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules {
    public partial class StandardCombatRules : ICombatRules {
        /// <summary>
        /// Returns false and changes nothing when the target already carries a pin-down modifier,
        /// so a second pin does not stack or refresh. Otherwise it adds a modifier lasting the
        /// effect's Time and logs one entry pointing from the acting entity to the pinned one.
        /// </summary>
        public bool AddPinDown(Data.Combat.ActionCoordinate sourceActionCoordinate, PinDownActionEffect pinDownActionEffect, KindID kindIdActionTarget, string combatEntityActionTarget, Data.Combat.CombatData combatData) {
            KindData targetKindData                                                                                                                                                                = combatData.KindDataForID(kindIdActionTarget);
            var      combatEntityData                                                                                                                                                              = targetKindData.CombatEntityForId(combatEntityActionTarget);
            var      lastPinDownModifier                                                                                                                                                           = combatEntityData.BaseModifiers.Find(
                x => x is PinDownModifier) as PinDownModifier;
            if (lastPinDownModifier != null)
                return false;
            combatEntityData.BaseModifiers.RemoveAll(x => x is PinDownModifier);
            combatEntityData.BaseModifiers.Add(new PinDownModifier(pinDownActionEffect.Time));
            PinDownCombatLogInfo combatLogInfo                                                                               = new PinDownCombatLogInfo(pinDownActionEffect.Time);
            // The log coordinate starts at the source action's kind and entity; the destination
            // fields are filled in afterwards.
            var                  targetCoordinate                                                                            = new Data.Combat.InteractionCoordinate(sourceActionCoordinate.KindId, sourceActionCoordinate.CombatEntityId, true);
            targetCoordinate.DestinationKindId   = targetKindData.KindID;
            targetCoordinate.DestinationCombatId = combatEntityActionTarget;
            combatLogInfo.AddCoordinate(targetCoordinate);
            combatData.CombatLogInfos.Add(combatLogInfo);
            return true;
        }

        /// <summary>
        /// Zeroes the Duration of the first pin-down modifier on each entity of the kind. Entities
        /// without one are skipped, and nothing is removed here; removal is left to RemovePinDown.
        /// </summary>
        public void ApplyPinDown(KindID kindId, Data.Combat.CombatData combatData) {
            KindData kindData = combatData.KindDataForID(kindId);
            foreach (CombatEntityData combatEntityData in kindData.CombatEntities) {
                PinDownModifier pinDownModifier                                                        =
                    combatEntityData.BaseModifiers.Find(x => x is PinDownModifier) as PinDownModifier;
                if (pinDownModifier != null)
                    pinDownModifier.Duration = 0;
            }
        }
        /// <summary>
        /// Appends to the caller's list rather than a fresh one, so one list can collect IDs across
        /// several kinds; a null list is replaced by a new empty one. Only entities whose pin-down
        /// modifier reports IsExpired are cleared and listed.
        /// </summary>
        public List<string> RemovePinDown(KindID kindId, List<string> combatEntityIds, Data.Combat.CombatData combatData) {
            if (combatEntityIds == null)
                combatEntityIds = new List<string>();
            KindData kindData                                               = combatData.KindDataForID(kindId);
            foreach (CombatEntityData combatEntityData in kindData.CombatEntities) {
                PinDownModifier pinDownModifier = combatEntityData.BaseModifiers.Find(x => x is PinDownModifier) as PinDownModifier;
                if (pinDownModifier == null)
                    continue;
                if (pinDownModifier.IsExpired) {
                    combatEntityData.BaseModifiers.RemoveAll(x => x is PinDownModifier);
                    combatEntityIds.Add(combatEntityData.ID);
                }
            }
            return combatEntityIds;
        }

        /// <summary>
        /// Ticks every seduce modifier on every entity of the kind once and reverts the swapped
        /// action of each one that has expired.
        /// </summary>
        public void ApplySeduceEffect(KindID currentKindIdActionTarget, Data.Combat.CombatData combatData) {
            KindData kindData                                                = combatData.KindDataForID(currentKindIdActionTarget);
            for (var index = 0; index < kindData.CombatEntities.Count; index++) {
                CombatEntityData combatEntityData                           = kindData.CombatEntities[index];
                _baseModifiers.Clear();
                // Works on a copy in _baseModifiers because RemoveSeduceEffect removes modifiers
                // from the entity's own list during the inner loop.
                _baseModifiers.AddRange(combatEntityData.BaseModifiers.FindAll(x => x is SeduceModifier));
                for (var seduceModifierIndex = 0; seduceModifierIndex < _baseModifiers.Count; seduceModifierIndex++) {
                    SeduceModifier seduceModifier = _baseModifiers[seduceModifierIndex] as SeduceModifier;
                    seduceModifier.DecreaseDuration();
                    if (seduceModifier.IsExpired)
                        RemoveSeduceEffect(kindData, kindData.CombatEntities[index], seduceModifier.RemoveSeduceActionData);
                }
            } 
        }

        /// <summary>
        /// Passing true makes the entity targetable again by deleting the first
        /// NotTargetForEnemyModifier. Passing false adds one only if none exists, so repeated false
        /// calls leave a single marker.
        /// </summary>
        public void SetTargetForEnemyEffect(KindID destinationKindId, string destinationEntityId, bool newValue, Data.Combat.CombatData combatData) {
            KindData                                kindData                                        = combatData.KindDataForID(destinationKindId);
            CombatEntityData combatEntityData                = kindData.CombatEntityForId(destinationEntityId);
            var index                                        = combatEntityData.BaseModifiers.FindIndex(x => x is NotTargetForEnemyModifier);
            if (newValue) {
                if (index != -1)
                    combatEntityData.BaseModifiers.RemoveAt(index);
                
            } else {
                if (index == -1)
                    combatEntityData.BaseModifiers.Add(new NotTargetForEnemyModifier());
            }
        }

        /// <summary>
        /// Finds the first action slot not currently occupied by a seduce replacement and reports
        /// its position through actionIndex. For a mankind or monster kind it returns that action.
        /// Slots are matched by Name, so with actions [S, B] where S is an active replacement, the
        /// result is B with actionIndex 1. For any other kind it returns null, even though
        /// actionIndex may already have been set.
        /// </summary>
        BaseAction GetActionDataWithoutSeduce(KindData kindData, CombatEntityData targetCombatEntityData, ref int actionIndex) {
            List<SeduceModifier>
                seduceModifers                                                                                        = targetCombatEntityData.BaseModifiers.FindAll(x => x is SeduceModifier).Cast<SeduceModifier>().ToList();
            var inUseSeducedCombatActionData                                                                          = new List<BaseAction>();
            for (int modifierIndex                                                                                    = 0; modifierIndex < seduceModifers.Count; modifierIndex++) {
                inUseSeducedCombatActionData.Add(seduceModifers[modifierIndex].RemoveSeduceActionData);
            }
            for (int actionDataIndex = 0; actionDataIndex < targetCombatEntityData.Actions.Count; actionDataIndex++) {
                // Matching by name also skips an unseduced action that happens to share a
                // replacement's name.
                BaseAction isSeduced = inUseSeducedCombatActionData.Find(x => x.Name == targetCombatEntityData.Actions[actionDataIndex].Name);
                if (isSeduced == null) {
                    actionIndex                                         = actionDataIndex;
                    if (kindData is MankindData) 
                        return targetCombatEntityData.Actions[actionDataIndex];
                    if (kindData is MonsterKindData)
                        return targetCombatEntityData.Actions[actionDataIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Reverts one seduce. It finds the modifier whose replacement is the given action, using
        /// ==. It then writes the modifier's CombatActionData back into every slot holding that
        /// replacement and drops the modifier. It returns false when no modifier matches.
        /// </summary>
        bool RemoveSeduceEffect(KindData kindData, CombatEntityData combatEntityData, BaseAction removeEffectCombatActionData) {
            BaseModifier baseModifier                                              = combatEntityData.BaseModifiers.Find(x => x is SeduceModifier && ((SeduceModifier)x).RemoveSeduceActionData == removeEffectCombatActionData);
            if (baseModifier == null)
                return false;
            SeduceModifier seduceModifier = baseModifier as SeduceModifier;
            for(int actionIndex = 0; actionIndex < combatEntityData.Actions.Count; actionIndex++) {
                if (combatEntityData.Actions[actionIndex] == seduceModifier.RemoveSeduceActionData)
                    combatEntityData.Actions[actionIndex] = seduceModifier.CombatActionData;
            }
            combatEntityData.BaseModifiers.Remove(seduceModifier);
            // Mankind data keeps derived mate and action information that must be rebuilt after an
            // action slot changes.
            if (kindData is MankindData) {
                ((MankindData)kindData).RefreshMatesAndActions();
            }
            return true;
        }

        /// <summary>
        /// Keeps every kind except the source, including environment kinds, in the order of
        /// combatData.KindDatas.
        /// </summary>
        public List<KindID> GetAllEnemyTargetKindIDBesideSelf(KindID sourceKindId, Data.Combat.CombatData combatData) {
            return combatData.KindDatas.FindAll(x => x.KindID != sourceKindId).Select(x => x.KindID).ToList();
        }

        /// <summary>
        /// An environment source always targets the mankind kind and expects one to exist. Any
        /// other source gets the first kind in list order that is neither itself nor an
        /// environment, or KindID.None if there is none.
        /// </summary>
        public KindID GetEnemyTargetKindID(KindID sourceKindId, Data.Combat.CombatData combatData) {
            KindData sourceKindData = combatData.KindDataForID(sourceKindId);
            if (sourceKindData is EnvironmentKindData) {
                KindData mankindData = combatData.KindDatas.Find(x => x is MankindData);
                return mankindData.KindID;
            }
            for (int kindDataIndex = 0; kindDataIndex < combatData.KindDatas.Count; kindDataIndex++) {
                KindData kindData   = combatData.KindDatas[kindDataIndex];
                if (kindData.KindID == sourceKindId)
                    continue;
                if (kindData is EnvironmentKindData)
                    continue;
                return kindData.KindID;
            }
            return KindID.None;
        }
        
        /// <summary>
        /// Resolves the action in the given slot and reverts the seduce whose replacement it is.
        /// The index must be valid for the entity's Actions list. A slot that holds no replacement
        /// yields false.
        /// </summary>
        public bool RemoveSeduceEffect(KindID currentKindIdActionTarget, string currentCombatEntityId, int currentActionIndex, Data.Combat.CombatData combatData) {
            KindData    kindData                                              = combatData.KindDataForID(currentKindIdActionTarget);
            CombatEntityData fromCombatEntityData                             = kindData.CombatEntityForId(currentCombatEntityId);
            BaseAction removeEffectCombatActionData                           = fromCombatEntityData.Actions[currentActionIndex];
            return RemoveSeduceEffect(kindData, fromCombatEntityData, removeEffectCombatActionData);
        }

        /// <summary>
        /// Seduces the target's first unseduced action. It returns false when
        /// GetActionDataWithoutSeduce finds none, or when the target's kind is neither mankind nor
        /// monster.
        /// </summary>
        public bool AddSeduceEffect(KindID currentKindIdActionTarget, string currentCombatEntityIdActionTarget, CombatActionData removeSeduceCombatActionData, Data.Combat.CombatData combatData) {
            KindData kindData                                              = combatData.KindDataForID(currentKindIdActionTarget);
            CombatEntityData targetCombatEntityData                        = kindData.CombatEntityForId(currentCombatEntityIdActionTarget);
            int actionIndex                                                = 0;
            var targetActionData                                           = GetActionDataWithoutSeduce(kindData, targetCombatEntityData, ref actionIndex);
            if (targetActionData == null)
                return false;
            SeduceModifier seduceModifier                                  = new SeduceModifier(removeSeduceCombatActionData, targetActionData);
            targetCombatEntityData.BaseModifiers.Add(seduceModifier);
            // The slot now holds the replacement action. The modifier keeps what
            // RemoveSeduceEffect will put back, so both must stay in step.
            targetCombatEntityData.Actions[actionIndex]                   = seduceModifier.RemoveSeduceActionData; 
            if (kindData is MankindData) {
                ((MankindData)kindData).RefreshMatesAndActions();
            }
            return true;
        }

        /// <summary>
        /// Gives poison damage to the first seduce modifier whose Damages is zero or below. A call
        /// with no such modifier does nothing.
        /// </summary>
        public void AddSeducePoisonEffect(KindID currentKindIdActionTarget, string currentCombatEntityIdActionTarget, int poisonDamages, int poisonDuration, Data.Combat.CombatData combatData) {
            KindData kindData                                              = combatData.KindDataForID(currentKindIdActionTarget);
            CombatEntityData targetCombatEntityData                        = kindData.CombatEntityForId(currentCombatEntityIdActionTarget);
            var addedSeduceModifier                                        = targetCombatEntityData.BaseModifiers.Find(x => x is SeduceModifier && ((SeduceModifier) x).Damages <= 0);//There can be several modifiers so we need to do this;
            if (addedSeduceModifier == null)
                return;
            ((SeduceModifier)addedSeduceModifier).Damages = poisonDamages;
        }

        /// <summary>
        /// Each call adds another bleeding modifier, so bleeding stacks and ApplyBleedingHits sums
        /// all of them.
        /// </summary>
        public void AddBleeding(KindID destinationKindId, string destinationEntityId, Data.Combat.CombatData combatData) {
            KindData kindData                                              = combatData.KindDataForID(destinationKindId);
            CombatEntityData combatEntityData                              = kindData.CombatEntityForId(destinationEntityId);
            combatEntityData.BaseModifiers.Add(new BleedingModifier(1));
        }

        /// <summary>
        /// For each hit that dealt damage, adds one extra hit to the same destination and from the
        /// same sources, carrying the summed Damages of all bleeding modifiers on that destination.
        /// For example, two modifiers of damage 1 each turn a hit of 5 into an extra hit of 2. An
        /// entity hit twice gets two bleeding hits. A null bleedingHits list is replaced by a new
        /// one.
        /// </summary>
        public List<Data.Combat.Hit> ApplyBleedingHits(
            List<Data.Combat.Hit> hits, List<Data.Combat.Hit> bleedingHits, Data.Combat.CombatData combatData
        ) {
            if (bleedingHits == null)
                bleedingHits = new List<Data.Combat.Hit>();
            for (int hitIndex = 0; hitIndex < hits.Count; hitIndex++) {
                Data.Combat.Hit hit = hits[hitIndex];
                // Only a hit of exactly zero damage is skipped.
                if (hit.Damages == 0)
                    continue;
                // The destination is looked up by entity ID across the whole combat, not within
                // one kind.
                CombatEntityData combatEntityData   = combatData.CombatEntityForId(hit.DestinationCoordinate.combatEntityId);
                _baseModifiers.Clear();
                _baseModifiers.AddRange(combatEntityData.BaseModifiers.FindAll(x => x is BleedingModifier));
                var sumBleedingDamages = 0;
                for (var index = 0; index < _baseModifiers.Count; index++) {
                    BleedingModifier bleedingModifier = _baseModifiers[index] as BleedingModifier;
                    sumBleedingDamages               += bleedingModifier.Damages;
                }
                // Entities without bleeding produce no extra hit.
                if (sumBleedingDamages > 0) {
                    bleedingHits.Add(new Data.Combat.Hit(hit.DestinationCoordinate, hit.SourceCoordinates, sumBleedingDamages));
                }
            }
            return bleedingHits;
        }

        /// <summary>
        /// Every entity of the kind gets its own new poison modifier, stacking with any it already
        /// has.
        /// </summary>
        public void AddPoisonToAll(KindID currentKindIdActionTarget, int poisonDamages, int poisonDuration, Data.Combat.CombatData combatData) {
            KindData kindData                                                         = combatData.KindDataForID(currentKindIdActionTarget);
            for (var index = 0; index < kindData.CombatEntities.Count; index++) {
                CombatEntityData combatEntityData                                     = kindData.CombatEntities[index];
                AddPoisonModifier(combatEntityData, poisonDamages, poisonDuration);
            }
        }

        public void AddPoison(KindID destinationKindId, string destinationEntityId, int poisonDamages, int poisonDuration, Data.Combat.CombatData combatData) {
            KindData kindData                                              = combatData.KindDataForID(destinationKindId);
            CombatEntityData combatEntityData                              = kindData.CombatEntityForId(destinationEntityId);
            AddPoisonModifier(combatEntityData, poisonDamages, poisonDuration);
        }

        private void AddPoisonModifier(CombatEntityData targetCombatEntityData, int poisonDamages, int poisonDuration) {
            targetCombatEntityData.BaseModifiers.Add(new PoisonedModifier(poisonDamages, poisonDuration));
        }

        /// <summary>
        /// Ticks each poison modifier on every entity of the kind and deals that modifier's Damages
        /// through DamageOne. Stacked poisons therefore hit separately. It returns true if at least
        /// one poison modifier was found.
        /// </summary>
        public bool ApplyPoison(KindID currentKindIdActionTarget, Data.Combat.CombatData combatData) {
            KindData kindData                                              = combatData.KindDataForID(currentKindIdActionTarget);
            bool isPoison                                                  = false;
            for (var index = 0; index < kindData.CombatEntities.Count; index++) {
                CombatEntityData combatEntityData                                         = kindData.CombatEntities[index];
                _baseModifiers.Clear();
                _baseModifiers.AddRange(combatEntityData.BaseModifiers.FindAll(x => x is PoisonedModifier));
                for (var poisonModifierIndex = 0; poisonModifierIndex < _baseModifiers.Count; poisonModifierIndex++) {
                    PoisonedModifier poisonedModifier = _baseModifiers[poisonModifierIndex] as PoisonedModifier;
                    // Duration is lowered before the damage is dealt, and the modifier stays in
                    // the list after this method.
                    poisonedModifier.DecreaseDuration();
                    DamageOne(new Data.Combat.InteractionCoordinate(currentKindIdActionTarget, combatEntityData.ID, false), poisonedModifier.Damages, combatData);
                    isPoison = true;
                } 
            } 
            return isPoison;
        }

        /// <summary>
        /// Reports whether the kind has pending work. That means any poison or seduce modifier, or
        /// a pin-down modifier that reports expired. An unexpired pin-down alone does not count.
        /// </summary>
        public bool InAnySkillEffectToApply(KindID kindId, Data.Combat.CombatData combatData) {
            KindData    kindData                                                = combatData.KindDataForID(kindId);
            _baseModifiers.Clear();
            for (var index = 0; index < kindData.CombatEntities.Count; index++) {
                // _baseModifiers grows across entities, but any non-empty result returns at once,
                // so the accumulation never changes the answer.
                _baseModifiers.AddRange(kindData.CombatEntities[index].BaseModifiers.FindAll(x => x is PoisonedModifier));
                if (_baseModifiers.Count > 0)
                    return true;
                _baseModifiers.AddRange(kindData.CombatEntities[index].BaseModifiers.FindAll(x => x is SeduceModifier));
                if (_baseModifiers.Count > 0)
                    return true;
                PinDownModifier pinDownModifier    = kindData.CombatEntities[index].BaseModifiers.Find(x => x is PinDownModifier) as PinDownModifier;
                if (pinDownModifier != null && pinDownModifier.IsExpired)
                    return true;
            }
            return false;
        }

        public bool IsEveryTurnImpactEnvironmentActionToExecuteExists(KindID kindId, Data.Combat.CombatData combatData) {
            KindData    kindData                                                     = combatData.KindDataForID(kindId);
            Data.Combat.ActionCoordinate actionCoordinate                            = new Data.Combat.ActionCoordinate();
            // The coordinate starts cleared, and an ActionIndex of 0 or more afterwards means some
            // entity has an effect ready. Dice sums and every-turn counters are not reset by this check.
            actionCoordinate.Clear();
            for (var index = 0; index < kindData.CombatEntities.Count; index++) {
                // Passing false keeps the check from consuming the trigger, and the first entity
                // with a ready effect ends the scan.
                GetActionEffectsForFulfiledDiceRequirement(kindData.CombatEntities[index], actionCoordinate, combatData, false);
                if (actionCoordinate.ActionIndex >= 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks actions, then activities, then conditions, then the activator's dice requirements.
        /// It returns the effects of the first condition that fires and records its position in
        /// actionCoordinate. When nothing fires it returns an empty list and leaves
        /// actionCoordinate untouched, so callers clear it first.
        /// </summary>
        public List<BaseActionEffect> GetActionEffectsForFulfiledDiceRequirement(CombatEntityData combatEntityData, Data.Combat.ActionCoordinate actionCoordinate, Data.Combat.CombatData combatData, bool resetData = true    
        ) {
            for (int actionIndex = 0; actionIndex < combatEntityData.Actions.Count; actionIndex++) {
                for (int activityIndex = 0; activityIndex < combatEntityData.Actions[actionIndex].Activities.Count; activityIndex++) {
                    Data.Action.Activity.BaseActivity activity   = combatEntityData.Actions[actionIndex].Activities[activityIndex];
                    for (int conditionIndex = 0; conditionIndex < activity.Conditions.Count; conditionIndex++) {
                        // The activity's activator must exist whenever it has conditions, since
                        // its requirements are read for each condition.
                        Data.Action.Activity.DiceActivation.DiceActivator diceActivator   = activity.Activator;
                        for (int dicerequimentIndex = 0; dicerequimentIndex < diceActivator.DiceRequirements.Count; dicerequimentIndex++) {
                            // Only sum requirements are considered; other requirement types are
                            // ignored.
                            SumDiceActivatorRequirement sumDiceActivatorRequirement = diceActivator.DiceRequirements[dicerequimentIndex] as SumDiceActivatorRequirement;
                            if (sumDiceActivatorRequirement != null) {
                                BaseActionCondition actionCondition   = activity.Conditions[conditionIndex];
                                // A NoneActionCondition fires when the sum requirement itself is
                                // fulfilled. Any other condition is asked whether the current dice
                                // sum satisfies it.
                                if (
                                    actionCondition is NoneActionCondition && sumDiceActivatorRequirement.IsFulfil()
                                    || !(actionCondition is NoneActionCondition)
                                    && actionCondition.IsFulfil(
                                        sumDiceActivatorRequirement.CurrentSumValue)
                                ) {
                                    // Zeroing the sum means the same accumulated dice cannot
                                    // trigger the condition again on the next call.
                                    if (resetData)
                                        sumDiceActivatorRequirement.CurrentSumValue                   = 0;
                                    // Bonus indices of -1 mark the coordinate as pointing at a
                                    // condition's effects rather than a bonus.
                                    actionCoordinate.BonusIndex                                       = -1;
                                    actionCoordinate.BonusEffectIndex                                 = -1;
                                    actionCoordinate.ActionIndex                                      = actionIndex;
                                    actionCoordinate.ActivityIndex                                    = activityIndex;
                                    actionCoordinate.ConditionIndex                                   = conditionIndex;
                                    return activity.Conditions[conditionIndex].Effects;
                                }
                            }
                        }
                        // Every-turn conditions fire with no dice requirement. The turn counter is
                        // reset as soon as they match when resetData is true, so the next firing
                        // needs the full interval again.
                        if (activity.Conditions[conditionIndex] is EveryTurnActionCondition && activity.Conditions[conditionIndex].IsFulfil()) {
                            if (resetData)
                                ((EveryTurnActionCondition) activity.Conditions[conditionIndex]).ResetCurrentTurnIndex();
                            // Same coordinate layout as the dice branch, so callers read both
                            // kinds of trigger the same way.
                            actionCoordinate.BonusIndex                                       = -1;
                            actionCoordinate.BonusEffectIndex                                 = -1;
                            actionCoordinate.ActionIndex                                      = actionIndex;
                            actionCoordinate.ActivityIndex                                    = activityIndex;
                            actionCoordinate.ConditionIndex                                   = conditionIndex;
                            return activity.Conditions[conditionIndex].Effects;
                        }
                    }
                }
            }
            // A fresh empty list, never null, so callers can iterate the result without a check.
            return new List<BaseActionEffect>();
        }
    }
}
