/*
 * Combat-rule operations that change the state held in CombatData: salvo attack and defence
 * modifiers, status modifiers (poison, bleeding, stun, seduce, pin-down, life link, swarm), dice
 * spending through command points, healing, spawning and reviving entities, and handing dice back
 * before the booty phase. Each method looks up a kind with KindDataForID and then walks or changes
 * that kind's entities in place. Several methods reuse the shared scratch lists _baseModifiers and
 * s_targets, so these calls must not be nested or run at the same time. Healing and damage go
 * through AddHeal and DamageOne, using an InteractionCoordinate that names source and destination.
 */
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    public partial class StandardCombatRules:ICombatRules
    {
        /// <summary>
        /// Returns true at the first activity of any entity of the kind that could fire. That is
        /// one that is forced to activate, whose conditions are met, or whose dice are all assigned
        /// with at least one die present. Returns false only after every action and activity has
        /// been checked.
        /// </summary>
        public bool IsAnyActionToExecute(KindID kindId, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            for (int i = 0; i < kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = kindData.CombatEntities[i];

                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    BaseAction action = combatEntityData.Actions[j];
                    for (int k = 0; k < action.Activities.Count; k++)
                    {
                        BaseActivity activity = action.Activities[k];

                        // A forced activator counts at once, without looking at its conditions or
                        // dice.
                        if(activity.Activator.IsForcedToActivate)
                        {
                            return true;
                        }

                        for (int l = 0; l < activity.Conditions.Count; l++)
                        {
                            BaseActionCondition condition = activity.Conditions[l];
                            // A NoneActionCondition has no threshold to test, so the activator's
                            // own requirement check is used instead. The activator's total value
                            // is never compared in this case.
                            if(condition is NoneActionCondition)
                            {
                                if(activity.Activator.IsFulfillRequiments(-1, -1))
                                {
                                    return true;
                                }
                            }
                            else if(condition.IsFulfil(activity.Activator.TotalValue()))
                            {
                                return true;
                            }
                        }

                        if(activity.Activator.IsAllDiceAssigned())
                        {
                            // An activator with no dice slots may report all dice as assigned.
                            // Requiring a count above zero stops an empty activator from counting
                            // as ready.
                            if(activity.Activator.DiceAssigned.Count>0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Removes expired poison modifiers from the listed entities of one kind and appends their
        /// IDs to combatEntityIdExpired. The same list is returned, or a new one when null was
        /// passed. An ID is appended once per expired modifier, so an entity with two expired
        /// poisons appears twice.
        /// </summary>
        public List<string> ExpirePoison(KindID currentKindIdActionTarget, List<string> combatEntityIdsToProcess, List<string> combatEntityIdExpired, CombatData combatData)
        {
            if (combatEntityIdExpired == null)
            {
                combatEntityIdExpired = new List<string>();
            }
            KindData kindData = combatData.KindDataForID(currentKindIdActionTarget);
            for (int j = 0; j < combatEntityIdsToProcess.Count; j++)
            {
                CombatEntityData combatEntityData = kindData.CombatEntityForId(combatEntityIdsToProcess[j]);
                // The matches are copied into the shared scratch list so the entity's own
                // BaseModifiers can be changed while this copy is iterated.
                _baseModifiers.Clear();
                // SeduceModifier is excluded explicitly, so seduce effects are never expired here
                // even if they pass the PoisonedModifier test.
                _baseModifiers.AddRange(combatEntityData.BaseModifiers.FindAll(x => x is PoisonedModifier && !(x is SeduceModifier)));
                for (int annotherJ = 0; annotherJ < _baseModifiers.Count; annotherJ++)
                {
                    PoisonedModifier poisonedModifier = _baseModifiers[annotherJ] as PoisonedModifier;
                    if (poisonedModifier.IsExpired)
                    {
                        combatEntityData.BaseModifiers.Remove(_baseModifiers[annotherJ]);
                        combatEntityIdExpired.Add(combatEntityData.ID);
                    }
                }
            }
            return combatEntityIdExpired;
        }
        /// <summary>
        /// Unlike ExpirePoison, bleeding is removed without any expiry check. Every processed ID is
        /// appended, whether or not that entity had a BleedingModifier.
        /// </summary>
        public List<string> ExpireBleeding(KindID currentKindIdActionTarget, List<string> combatEntityIdsToProcess, List<string> combatEntityIdExpired, CombatData combatData)
        {
            if (combatEntityIdExpired == null)
            {
                combatEntityIdExpired = new List<string>();
            }
            KindData kindData = combatData.KindDataForID(currentKindIdActionTarget);
            for (int j = 0; j < combatEntityIdsToProcess.Count; j++)
            {
                CombatEntityData combatEntityData = kindData.CombatEntityForId(combatEntityIdsToProcess[j]);
                combatEntityData.BaseModifiers.RemoveAll(x => x is BleedingModifier);
                combatEntityIdExpired.Add(combatEntityData.ID);
            }
            return combatEntityIdExpired;
        }
        /// <summary>
        /// Runs the single-kind overload for each listed kind in order, applying one modifier to
        /// every entity of each kind.
        /// </summary>
        public void AddSalvoModifierToAll(List<KindID> targetKindDatas, int modifierValue, StatsActionType statsActionType, ModifierSourceType modifierType, CombatData combatData) 
        {
            for (int i= 0; i< targetKindDatas.Count; i++)
            {
                AddSalvoModifierToAll(targetKindDatas[i], modifierValue, statsActionType, modifierType, combatData);
            }
        }

        /// <summary>
        /// Entities whose modifier is rejected (a null result) are skipped without notice, because
        /// the return values are discarded.
        /// </summary>
        public void AddSalvoModifierToAll(KindID destinationKindId, int modifierValue, StatsActionType statsActionType, ModifierSourceType modifierType, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(destinationKindId);
            for (int j = 0; j < kindData.CombatEntities.Count; j++)
            {
                AddSalvoModifierToEntity(destinationKindId, kindData.CombatEntities[j].ID, modifierValue, statsActionType, modifierType, combatData);
            }
        }

        /// <summary>
        /// Adds one salvo modifier to an entity and returns the flag it was stored with. Returns
        /// null when it would push the chosen stat below zero, and in that case nothing is added.
        /// </summary>
        public bool? AddSalvoModifierToEntity(KindID kindId, string combatEntityId, int modifierValue, StatsActionType statsActionType, ModifierSourceType modifierType, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            CombatEntityData combatEntity = kindData.CombatEntityForId(combatEntityId);
            // Both stats are reduced by the non-permanent salvo modifiers already applied.
            // Temporary boosts and penalties therefore do not count toward the stat choice or the
            // below-zero check.
            int defenseValue = combatEntity.Defence();
            int attackValue = combatEntity.Attack();
            defenseValue -= combatEntity.SalvoModifiers.Where(x => !x.IsAttack && !x.IsPermanent).Select(x => x.Value).Sum();
            attackValue -= combatEntity.SalvoModifiers.Where(x => x.IsAttack && !x.IsPermanent).Select(x => x.Value).Sum();
            // The flag stays true (the attack side) unless the request is Defence, or PreferHigher
            // picks defence.
            bool targetIsDefense = true;
            if (statsActionType == ZalroTia.HereBeDragons.Data.Action.ActionEffect.StatsActionType.Defence)
            {
                targetIsDefense = false;
            }
            else if (statsActionType == ZalroTia.HereBeDragons.Data.Action.ActionEffect.StatsActionType.PreferHigher)
            {
                // PreferHigher targets the larger stat. For example, defence 4 and attack 2 sets
                // the flag to false, so the modifier applies against defence.
                if (defenseValue > attackValue)
                {
                    targetIsDefense = false;
                }
                else if (defenseValue == attackValue)
                {
                    // The int overload of Random.Range excludes its upper bound, so this yields 0
                    // or 1 and breaks a tie evenly.
                    int value = UnityEngine.Random.Range(0, 2);

                    if (value == 1)
                    {
                        targetIsDefense = false;
                    }
                }
            }

            // Rejects a modifier that would drive the targeted stat negative. For example, defence
            // 3 with a modifier of -4 gives -1, so the method returns null and adds nothing.
            if (targetIsDefense)
            {
                if (attackValue + modifierValue < 0)
                {
                    return null;
                }
            }
            else
            {
                if (defenseValue + modifierValue < 0)
                {
                    return null;
                }
            }

            // Duration and permanence both come from the source type: ActionEffect modifiers are
            // permanent with a very long duration, and all others last one step.
            combatEntity.SalvoModifiers.Add(new SalvoModifier(modifierValue, targetIsDefense, modifierType, GetSalvoModifierDuration(modifierType), IsSalvoModifierPermanent(modifierType)));
            return targetIsDefense;
        }

        /// <summary>
        /// Sets SalvoForbidden on every entity of the listed kinds. Stunned entities are skipped,
        /// so their current value stays as it is.
        /// </summary>
        public void SetSalvoAvailabilityForKind(List<KindID> targetKindIds, SalvoForbiddenType salvoForbiddenValue, CombatData combatData)
        {
            for (int i = 0; i < targetKindIds.Count; i++)
            {
                KindData kindData = combatData.KindDataForID(targetKindIds[i]);
                for (int j = 0; j < kindData.CombatEntities.Count; j++)
                {
                    CombatEntityData combatEntityData = kindData.CombatEntities[j];
                    if (combatEntityData.BaseModifiers.Exists(x => x is StunnedModifier))
                    {
                        continue;
                    }
                    combatEntityData.SalvoForbidden = salvoForbiddenValue;
                }
            }
        }

        /// <summary>
        /// Only ActionEffect modifiers count as permanent. Permanent ones are left out of the stat
        /// sums in AddSalvoModifierToEntity and are removed only by
        /// ClearActionEffectSalvoModifiersEffect or once their long duration runs out.
        /// </summary>
        private bool IsSalvoModifierPermanent(ModifierSourceType modifierType)
        {
            return modifierType == ModifierSourceType.ActionEffect;
        }
        /// <summary>
        /// 10000 steps is the duration for ActionEffect modifiers. Every other source gets 1, so
        /// they expire after a short number of ClearSalvoModifiersEffect passes.
        /// </summary>
        private int GetSalvoModifierDuration(ModifierSourceType modifierType)
        {
            if(modifierType == ModifierSourceType.ActionEffect)
            {
                return 10000;
            }
            return 1;
        }

        /// <summary>
        /// Runs one duration step for the salvo modifiers of every entity in every kind.
        /// </summary>
        public void ClearAllSalvoModifiersEffect(CombatData combatData)
        {
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                for (int j = 0; j < combatData.KindDatas[i].CombatEntities.Count; j++)
                {
                    ClearSalvoModifiersEffect(combatData.KindDatas[i].CombatEntities[j]);
                }
            }
        }
        /// <summary>
        /// Decreases the duration of each salvo modifier on the entity and removes those that
        /// report expired. Permanent modifiers are decreased too; their duration is simply far
        /// longer.
        /// </summary>
        private void ClearSalvoModifiersEffect(CombatEntityData combatEntityData)
        {
            _baseModifiers.Clear();
            // Iterates a copy in the shared scratch list, because removing from SalvoModifiers
            // during a direct loop over it would skip elements.
            _baseModifiers.AddRange(combatEntityData.SalvoModifiers.Cast<BaseModifier>());
            for (int i = 0; i < _baseModifiers.Count; i++)
            {
                SalvoModifier salvoModifier = _baseModifiers[i] as SalvoModifier;
                salvoModifier.DecreaseDuration();
                if(salvoModifier.IsExpired)
                {
                    combatEntityData.SalvoModifiers.Remove(salvoModifier);
                }
            }
        }

        /// <summary>
        /// Removes every ActionEffect salvo modifier from the entity at once, whatever duration
        /// remains. Other salvo modifiers are not touched.
        /// </summary>
        public void ClearActionEffectSalvoModifiersEffect(CombatEntityData combatEntityData)
        {
            _baseModifiers.Clear();
            _baseModifiers.AddRange(combatEntityData.SalvoModifiers.Cast<BaseModifier>());
            for (int i = 0; i < _baseModifiers.Count; i++)
            {
                SalvoModifier salvoModifier = _baseModifiers[i] as SalvoModifier;
                if (salvoModifier.SourceType == ModifierSourceType.ActionEffect)
                {
                    combatEntityData.SalvoModifiers.Remove(salvoModifier);
                }
            }
        }
        /// <summary>
        /// Writes the rerolled die into the free pool at diceIndex, then takes the reroll ability's
        /// cost from the kind's command points. The kind must be a MankindData that has a Reroll
        /// ability, because both casts are used without checks.
        /// </summary>
        public void RerollDiceByCommandPoints(KindID kindId, int diceIndex, HBDDiceData hbdDiceData, CombatData combatData)
        {
            combatData.FreeDicePoolData[diceIndex] = hbdDiceData;
            KindData kindData = combatData.KindDataForID(kindId);
            MankindData mankindData = kindData as MankindData;
            RerollCommandPointsAbilityData rerollCommandPointsAbilityData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.Reroll) as RerollCommandPointsAbilityData;
            mankindData.CommandPoints.CurrentCommandPoints -= rerollCommandPointsAbilityData.ActivateCost;
        }
        /// <summary>
        /// Same flow as a reroll, but the cost comes from the increase or decrease ability, chosen
        /// by isIncrease.
        /// </summary>
        public void RevalueDiceByCommandPoints(KindID kindId, int diceIndex, HBDDiceData hbdDiceData, bool isIncrease, CombatData combatData)
        {
            combatData.FreeDicePoolData[diceIndex] = hbdDiceData;
            KindData kindData = combatData.KindDataForID(kindId);
            MankindData mankindData = kindData as MankindData;
            CommandPointsAbilityData commandPointsAbilityData=null;
            if (isIncrease)
            {
                commandPointsAbilityData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.IncreaseDiceValue);
            }
            else
            {
                commandPointsAbilityData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.DecreaseDiceValue);
            }
            mankindData.CommandPoints.CurrentCommandPoints -= commandPointsAbilityData.ActivateCost;
        }

        /// <summary>
        /// Heals every entity of the destination kind by the same amount. The passed coordinate is
        /// changed in place and keeps the last entity's ID afterwards.
        /// </summary>
        public void HealAll(InteractionCoordinate interactionCoordinate, int healValue, CombatData combatData)
        {
            KindData destinationKindData = combatData.KindDataForID(interactionCoordinate.DestinationKindId);
            for (int j = 0; j < destinationKindData.CombatEntities.Count; j++)
            {
                interactionCoordinate.DestinationCombatId = destinationKindData.CombatEntities[j].ID;
                AddHeal(interactionCoordinate, healValue, combatData);
            }
        }

        /// <summary>
        /// Spawns an entity from the factory into the kind, places it on the board and refreshes
        /// mates and actions for a MankindData. Returns false with the out value null when the kind
        /// already holds 3 or more entities or when the factory returns null.
        /// </summary>
        public bool AddCombatEntity(KindID kindId, string spawnCombatEntityID, CombatEntityDataFactory combatEntityDataFactory, CombatBoardFactory combatBoardFactory, CombatData combatData, ScenarioData scenarioData, out CombatEntityData spawnedCombatEntityData)
        {
            spawnedCombatEntityData = null;
            KindData kindData = combatData.KindDataForID(kindId);
            if(kindData.CombatEntities.Count>= 3)
            {
                return false;
            }
            spawnedCombatEntityData = combatEntityDataFactory.GetConcreteData(spawnCombatEntityID);
            if (spawnedCombatEntityData != null)
            {
                // The entity is added to combat data before board placement, so the placement call
                // sees the kind with the new entity already in it.
                combatData.AddCombatEntity(kindId, spawnedCombatEntityData);
                combatBoardFactory.PlaceEntity(combatData.CombatBoardData, kindData, spawnedCombatEntityData, scenarioData.EntityBoardPositions);
                if(kindData is MankindData)
                {
                    ((MankindData)kindData).RefreshMatesAndActions();
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Puts a cemetery entity back into combat. For a MankindData owner, the mate data saved
        /// with it is restored before the refresh, so the rebuilt actions include those mates.
        /// </summary>
        public void AddCombatEntityFromCementary(CombatData combatData, CemeteryEntityData cemeteryEntityData)
        {
            combatData.AddCombatEntityFromCementary(cemeteryEntityData);
            if (cemeteryEntityData.EntityData.KindOwner is MankindData)
            {
                MankindData mankindData = cemeteryEntityData.EntityData.KindOwner as MankindData;
                mankindData.MateDatas.AddRange(cemeteryEntityData.MateDatas);
                mankindData.RefreshMatesAndActions();
            }
        }
        /// <summary>
        /// Heals each entity of the destination kind by its own amount from
        /// AutomaticHealByBootyPhaseIncrease, reusing one coordinate whose destination ID is
        /// changed for each entity.
        /// </summary>
        public void HealAllEntitiesBootyPhase(InteractionCoordinate interactionCoordinate, CampaignManager campaignManager, CombatData combatData)
        {
            KindData destinationKindData = combatData.KindDataForID(interactionCoordinate.DestinationKindId);
            int healValue = 0;
            for (int j = 0; j < destinationKindData.CombatEntities.Count; j++)
            {
                healValue = AutomaticHealByBootyPhaseIncrease(destinationKindData.CombatEntities[j],campaignManager);
                interactionCoordinate.DestinationCombatId = destinationKindData.CombatEntities[j].ID;
                AddHeal(interactionCoordinate, healValue, combatData);
            }
        }
        /// <summary>
        /// Empties the free dice pool and then refills it with every die assigned to the kind's
        /// activities, extended attacks and extended defences. Each slot is set to null instead of
        /// being removed, so slot lists keep their length. For example, an activator holding [d1,
        /// null, d2] adds d1 and d2 to the pool and ends as [null, null, null].
        /// </summary>
        public void PreparingAssignBooty(KindID kindId, CombatData combatData)
        {
            // Clearing first means dice already in the pool are dropped, so afterwards the pool
            // holds only the dice taken back here.
            combatData.FreeDicePoolData.Clear();
            KindData kindData = combatData.KindDataForID(kindId);
            for (int j = 0; j < kindData.CombatEntities.Count; j++)
            {
                CombatEntityData entity = kindData.CombatEntities[j];
                for (int k = 0; k < entity.Actions.Count; k++)
                {
                    for (int l = 0; l < entity.Actions[k].Activities.Count; l++)
                    {
                        for (int m = 0; m < entity.Actions[k].Activities[l].Activator.DiceAssigned.Count; m++)
                        {
                            HBDDiceData diceData = entity.Actions[k].Activities[l].Activator.DiceAssigned[m];
                            if (diceData == null)
                            {
                                continue;
                            }
                            combatData.FreeDicePoolData.Add(diceData);
                            entity.Actions[k].Activities[l].Activator.DiceAssigned[m] = null;
                        }
                    }
                }

                // Extended attacks and defences may be null on entities that have none, so each
                // list is checked before walking it.
                if (entity.ExtendedAttacks != null)
                {
                    for (int k = 0; k < entity.ExtendedAttacks.Count; k++)
                    {
                        for (int m = 0; m < entity.ExtendedAttacks[k].DiceAssigned.Count; m++)
                        {
                            HBDDiceData diceData = entity.ExtendedAttacks[k].DiceAssigned[m];
                            if (diceData == null)
                            {
                                continue;
                            }
                            combatData.FreeDicePoolData.Add(diceData);
                            entity.ExtendedAttacks[k].DiceAssigned[m] = null;
                        }
                    }
                }
                if (entity.ExtendedDefences != null)
                {
                    for (int k = 0; k < entity.ExtendedDefences.Count; k++)
                    {
                        for (int m = 0; m < entity.ExtendedDefences[k].DiceAssigned.Count; m++)
                        {
                            HBDDiceData diceData = entity.ExtendedDefences[k].DiceAssigned[m];
                            if (diceData == null)
                            {
                                continue;
                            }
                            combatData.FreeDicePoolData.Add(diceData);
                            entity.ExtendedDefences[k].DiceAssigned[m] = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// An empty DestinationCombatId means the whole destination kind. Otherwise only the named
        /// entity has its modifiers removed.
        /// </summary>
        public void RemoveAllModifierEffects(InteractionCoordinate interactionCoordinate, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(interactionCoordinate.DestinationKindId);
            CombatEntityData entityData;
            if (interactionCoordinate.DestinationCombatId != string.Empty)
            {
                entityData = kindData.CombatEntityForId(interactionCoordinate.DestinationCombatId);
                RemoveModifiersEffectForEntity(kindData, entityData);
            }
            else
            {
                for (int j = 0; j < kindData.CombatEntities.Count; j++)
                {
                    entityData = kindData.CombatEntities[j];
                    RemoveModifiersEffectForEntity(kindData, entityData);
                }
            }
        }
        /// <summary>
        /// Removes all base modifiers from the entity. Each seduce effect is reversed through
        /// RemoveSeduceEffect with its stored data before the final Clear, because that data would
        /// be lost once the modifiers are gone.
        /// </summary>
        private void RemoveModifiersEffectForEntity(KindData kindData, CombatEntityData entityData)
        {
            entityData.BaseModifiers.RemoveAll(x => x is PinDownModifier);
            // FindAll returns a separate list, so RemoveSeduceEffect can change BaseModifiers
            // while this loop runs.
            List<BaseModifier> SeduceModifiers = entityData.BaseModifiers.FindAll(x => x is SeduceModifier);
            for (int i = 0; i < SeduceModifiers.Count; i++)
            {
                RemoveSeduceEffect(kindData, entityData, ((SeduceModifier)SeduceModifiers[i]).RemoveSeduceActionData);
            }
            entityData.BaseModifiers.Clear();
        }

        /// <summary>
        /// Adds to the dictionary, for each kind, every entity type that has at least one entity
        /// with a LifeLinkModifier. Existing entries are kept and extended, and each type is listed
        /// at most once per kind.
        /// </summary>
        public void GetLifeLinkDatas(Dictionary<KindID, List<CombatEntityType>> entitiesForTypeAndKind, CombatData combatData)
        {
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                KindData kindData = combatData.KindDatas[i];
                for (int j = 0; j < kindData.CombatEntities.Count; j++)
                {
                    CombatEntityData combatEntityData = kindData.CombatEntities[j];
                    List<CombatEntityType> combatEntityTypes = null;
                    if (entitiesForTypeAndKind.ContainsKey(kindData.KindID))
                    {
                        combatEntityTypes = entitiesForTypeAndKind[kindData.KindID];
                        // A type already recorded for this kind is skipped, so two linked entities
                        // of one type add it only once.
                        if (combatEntityTypes.IndexOf(combatEntityData.Type) != -1)
                        {
                            continue;
                        }
                    }

                    if (combatEntityData.BaseModifiers.Exists(x => x is LifeLinkModifier))
                    {
                        if (combatEntityTypes == null)
                        {
                            combatEntityTypes = new List<CombatEntityType>();
                            entitiesForTypeAndKind[kindData.KindID] = combatEntityTypes;
                        }
                        combatEntityTypes.Add(combatEntityData.Type);
                    }
                }
            }
        }
        /// <summary>
        /// Same collection pattern as GetLifeLinkDatas, but matching SwarmModifier, producing the
        /// kind-to-type groups that HealBySwarm works on.
        /// </summary>
        public void GetSwarmDatas(Dictionary<KindID, List<CombatEntityType>> entitiesForTypeAndKind, CombatData combatData)
        {
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                KindData kindData = combatData.KindDatas[i];
                for (int j = 0; j < kindData.CombatEntities.Count; j++)
                {
                    CombatEntityData combatEntityData = kindData.CombatEntities[j];
                    List<CombatEntityType> combatEntityTypes = null;
                    if (entitiesForTypeAndKind.ContainsKey(kindData.KindID))
                    {
                        combatEntityTypes = entitiesForTypeAndKind[kindData.KindID];
                        if (combatEntityTypes.IndexOf(combatEntityData.Type) != -1)
                        {
                            continue;
                        }
                    }

                    if (combatEntityData.BaseModifiers.Exists(x => x is SwarmModifier))
                    {
                        if (combatEntityTypes == null)
                        {
                            combatEntityTypes = new List<CombatEntityType>();
                            entitiesForTypeAndKind[kindData.KindID] = combatEntityTypes;
                        }
                        combatEntityTypes.Add(combatEntityData.Type);
                    }
                }
            }
        }

        /// <summary>
        /// Brings every entity of the given type in the kind up to the highest current health in
        /// that group, capped at each entity's own maximum. The healthiest entity is named as the
        /// heal source.
        /// </summary>
        public void HealByLifeLink(ZalroTia.HereBeDragons.Data.Kind.KindID kindId, CombatEntityType combatEntityType, CombatData combatData)
        {
            s_targets.Clear();
            combatData.CombatEntitiesForType(kindId, combatEntityType,s_targets);
            int maxHealth = 0;
            string targetId = string.Empty;
            for (int j = 0; j < s_targets.Count; j++)
            {
                CombatEntityData targetEntity = s_targets[j];
                // A strict comparison keeps the first entity found when several share the highest
                // health.
                if(targetEntity.Health.CurrentHealth>maxHealth)
                {
                    maxHealth = targetEntity.Health.CurrentHealth;
                    targetId = targetEntity.ID;
                }
            }

            for (int j = 0; j < s_targets.Count; j++)
            {
                CombatEntityData targetEntity = s_targets[j];
                if(maxHealth> targetEntity.Health.CurrentHealth)
                {
                    InteractionCoordinate interactionCoordinate = new InteractionCoordinate(kindId, targetId, kindId, targetEntity.ID);
                    int healValue = 0;
                    // Caps the heal at the entity's maximum. For example, with a group maximum of
                    // 7, an entity at 3 of max 6 is healed by 3 instead of 4.
                    if (maxHealth>targetEntity.Health.MaximalHealth)
                    {
                        healValue = targetEntity.Health.MaximalHealth - targetEntity.Health.CurrentHealth;
                    }
                    else
                    {
                        healValue = maxHealth - targetEntity.Health.CurrentHealth;
                    }
                    AddHeal(interactionCoordinate, healValue, combatData);
                }
            }
        }
        /// <summary>
        /// Spreads the total current health of a same-type group evenly across its members, healing
        /// those below the share and damaging those above it. Only the single highest-health entity
        /// gets one extra point, whatever the size of the remainder.
        /// </summary>
        public void HealBySwarm(ZalroTia.HereBeDragons.Data.Kind.KindID kindId, CombatEntityType combatEntityType, CombatData combatData)
        {
            s_targets.Clear();
            combatData.CombatEntitiesForType(kindId, combatEntityType, s_targets);
            int totalLife = 0;
            int highestHealthTargetIndex = -1;
            for (int j = 0; j < s_targets.Count; j++)
            {
                CombatEntityData targetEntity = s_targets[j];
                totalLife += targetEntity.Health.CurrentHealth;
                // The first entity seeds the search; later ones replace it only when strictly
                // higher, so ties keep the earliest index.
                if(highestHealthTargetIndex == -1)
                {
                    highestHealthTargetIndex = j;
                }
                else if(targetEntity.Health.CurrentHealth > s_targets[highestHealthTargetIndex].Health.CurrentHealth)
                {
                    highestHealthTargetIndex = j;
                }
            }

            // The operands are ints, so the division already rounds down. For example, healths 7,
            // 3, 3 give total 13 and a share of 4, with remainder 1.
            int newHealth = Mathf.FloorToInt(totalLife / s_targets.Count);
            bool isRestNonZero = (totalLife % s_targets.Count) != 0;

            for (int j = 0; j < s_targets.Count; j++)
            {
                CombatEntityData targetEntity = s_targets[j];
                if(targetEntity.Health.CurrentHealth != newHealth)
                {
                    InteractionCoordinate interactionCoordinate = new InteractionCoordinate(kindId, targetEntity.ID, kindId, targetEntity.ID);
                    int finalNewHealth = newHealth;
                    // Continuing the example, the entity at 7 ends at 5 instead of 4, so the group
                    // ends as 5, 4, 4 and still totals 13.
                    if (isRestNonZero && highestHealthTargetIndex == j)
                    {
                        finalNewHealth++;
                    }
                    // The direction is chosen against the base share, while the amount uses the
                    // adjusted target. An entity above its share takes DamageOne down to that
                    // target.
                    if (targetEntity.Health.CurrentHealth < newHealth)
                    {
                        AddHeal(interactionCoordinate, finalNewHealth - targetEntity.Health.CurrentHealth, combatData);
                    }
                    else if (targetEntity.Health.CurrentHealth > newHealth)
                    {
                        DamageOne(interactionCoordinate, targetEntity.Health.CurrentHealth - finalNewHealth, combatData);
                    }
                }
            }
        }
    }
}
