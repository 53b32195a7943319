/*
 * Turns queued hits and dice-removal effects into changes to combat state: health loss, deaths,
 * stuns and cleared dice slots. Damage is never applied at once: DamageOne, ApplyBurn and
 * ApplySuperBurn add Hit entries to combatData.Hits, and ResolveHits later subtracts them from
 * health. ResolveHits sorts each hit into a dead list, a stunned list or a returned list, and its
 * helper CheckHivesDead upgrades a stun to death when a whole hive is down. Stunned entities then
 * go through ResolveStunnedHits, RemoveInstantlyStunnedActions and the two ApplyStunnedEnd steps
 * in that order. Dice removal first finds target slots with ApplyDiceRemove and then clears them
 * one by one with RemoveDice.
 */
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    public partial class StandardCombatRules : ICombatRules
    {
        public void MoveToCementary(KindID kindId, string entityId, CombatData combtaData)
        {
            // Looks up the kind first, then the entity inside it; the id alone is not used across
            // kinds here.
            KindData targetKindData = combtaData.KindDataForID(kindId); 
            CombatEntityData targetEntityData = targetKindData.CombatEntityForId(entityId);

            combtaData.MoveCombatEntityToCemetery(targetKindData, targetEntityData);
        }

        /// <summary>
        /// Each dead hit names its target by kind and entity id through its destination coordinate.
        /// </summary>
        public void KillEntities(List<Hit> deadList, CombatData combtaData)
        {
            List<CombatEntityData> killed = new List<CombatEntityData>();

            // Every entity is looked up before any is removed, so every lookup runs against combat
            // data that no removal in this call has changed yet.
            for (int i = 0; i < deadList.Count; i++)
            {
                KindData targetKindData = combtaData.KindDataForID(deadList[i].DestinationCoordinate.KindId);

                killed.Add(targetKindData.CombatEntityForId(deadList[i].DestinationCoordinate.combatEntityId));
            }

            for (int i = 0; i < killed.Count; i++)
            {
                Kill(killed[i], combtaData);
            }
        }

        public void Kill(CombatEntityData combatEntityData, CombatData combtaData)
        {
            combtaData.RemoveCombatEntity(combatEntityData);
        }

        public void DamageOne(InteractionCoordinate interactionCoordinate, int damages, CombatData combatData) 
        { 
            // Clearing first leaves this damage entry as the only log info for the step.
            combatData.CombatLogInfos.Clear();

            DamageCombatLogInfo damage = new DamageCombatLogInfo(damages);
            damage.AddCoordinate(interactionCoordinate);   
            combatData.CombatLogInfos.Add(damage);

            // The damage is only queued as a hit, from source to destination; health changes
            // later, when ResolveHits runs.
            DamageCore(new HitCoordinate(interactionCoordinate.DestinationKindId, interactionCoordinate.DestinationCombatId), new List<HitCoordinate>
            {
                new HitCoordinate(interactionCoordinate.SourceKindId, interactionCoordinate.SourceCombatId)
            }, damages, combatData); 
        }

        protected void DamageCore(HitCoordinate destinationCoordinate, List<HitCoordinate> sourceCoordinates, int damages, CombatData combatData)
        {
            // Negative damages are clamped to 0, so a queued hit can never raise health when
            // ResolveHits subtracts it.
            if (damages < 0)
            {
                damages = 0;
            }

            combatData.Hits.Add(new Hit(destinationCoordinate, sourceCoordinates, damages));
        }
        
        public int PossibleHealthToAdd(int healthToAdd, KindID kindId, string combatEntityId, CombatData combatData)
        {
            KindData targetKindData = combatData.KindDataForID(kindId);
            CombatEntityData entityData = targetKindData.CombatEntityForId(combatEntityId);
            // Caps the heal at the missing health. Example: maximum 10, current 7, asked 5 gives
            // free space 3, so 3 is returned; a request within the free space is returned
            // unchanged.
            int freeSpaceInHp = entityData.Health.MaximalHealth - entityData.Health.CurrentHealth;
            if (healthToAdd > freeSpaceInHp)
            {
                return freeSpaceInHp;
            }
            return healthToAdd;
        }

        /// <summary>
        /// Applies every queued hit in order. Hits that drop a non-hive entity to 0 go to deadList
        /// and are left out of the returned list; hits on hive entities go to stunnedList and the
        /// returned list; hits that leave health above 0 go only to the returned list.
        /// </summary>
        public List<Hit> ResolveHits(List<Hit> deadList, List<Hit> stunnedList, CombatData combatData)
        {
            List<Hit> removeList = new List<Hit>();
            // Reset here so the total counts only the health removed in this call.
            combatData.HitsDamagesResolved = 0;

            for (int i = 0; i < combatData.Hits.Count; i++)
            {
                Hit hit = combatData.Hits[i];

                KindData targetKindData = combatData.KindDataForID(hit.DestinationCoordinate.KindId);
                CombatEntityData targetEntityData = targetKindData.CombatEntityForId(hit.DestinationCoordinate.combatEntityId);

                // A target already at 0 or below is skipped, so a second hit on the same downed
                // target in this batch adds no resolved damage and does not list it twice.
                if (targetEntityData.Health.CurrentHealth <= 0)
                {
                    continue;
                }

                targetEntityData.Health.CurrentHealth -= hit.Damages;

                if(targetEntityData.Health.CurrentHealth <= 0)
                {
                    // CurrentHealth is zero or negative here, so adding the hit's damages gives the
                    // health actually removed. Example: 3 health hit for 5 gives -2 + 5 = 3, which
                    // is added before health is clamped to 0.
                    combatData.HitsDamagesResolved += targetEntityData.Health.CurrentHealth + hit.Damages;
                    targetEntityData.Health.CurrentHealth = 0;

                    // An entity whose type is a key in its owner's Hives is stunned rather than
                    // killed.
                    if (!targetEntityData.KindOwner.Hives.ContainsKey(targetEntityData.Type))
                    {
                        deadList.Add(hit);
                    }
                    else
                    {
                        stunnedList.Add(hit);
                        removeList.Add(hit);

                        // The StunnedModifier marks the entity for later steps; ApplySuperBurn
                        // skips entities carrying it.
                        targetEntityData.BaseModifiers.Add(new StunnedModifier());
                    }
                }
                else
                {
                    combatData.HitsDamagesResolved += hit.Damages;
                    removeList.Add(hit);
                }
            }

            // Runs after every hit is sorted, so hive checks see the final health of all members
            // for this batch.
            CheckHivesDead(removeList, deadList, stunnedList, combatData);

            return removeList;
        }

        /// <summary>
        /// For each stunned hive, checks whether every member is now at 0 health; if so, the hive's
        /// hits move from the stunned and non-killing lists to deadList and all members are marked
        /// dead.
        /// </summary>
        private void CheckHivesDead(List<Hit> notKillingHits, List<Hit> deadList, List<Hit> stunnedList,CombatData combatData)
        {
            // These helper lists are fields reused between calls, so they are cleared before use.
            s_combatEntityTypesHelper.Clear();
            s_hitsHelper.Clear();
            // Iterates over a copy because stunnedList itself has entries removed inside the loop.
            s_hitsHelper.AddRange(stunnedList);
           
            for (int i = 0; i < s_hitsHelper.Count; i++)
            {
                Hit hit = s_hitsHelper[i];

                if (deadList.Contains(hit))
                {
                    continue;
                }

                KindData kindData = combatData.KindDataForID(hit.DestinationCoordinate.KindId);
                CombatEntityData targetEntityData = kindData.CombatEntityForId(hit.DestinationCoordinate.combatEntityId);

                // Each entity type is handled once per call, so several stunned members of one
                // hive lead to a single hive check.
                if(s_combatEntityTypesHelper.IndexOf(targetEntityData.Type) != -1)
                {
                    continue;
                }

                s_combatEntityTypesHelper.Add(targetEntityData.Type);

                if (kindData.Hives.ContainsKey(targetEntityData.Type))
                {
                    HiveData hiveData = targetEntityData.KindOwner.Hives[targetEntityData.Type];

                    int currentHiveDead = 1; //1 because this object is the one we just killed and need to be taken into account
                    s_combatEntitiesHelper.Clear();

                    // Counts the other members already at 0 or below. Example: a hive of 3 where
                    // the other two are at 0 gives 1 + 2 = 3, equal to the member count, so the
                    // hive is fully down.
                    for (int currentHiveMember = 0; currentHiveMember < hiveData.Members.Count; currentHiveMember++)
                    {
                        string memberId = hiveData.Members[currentHiveMember];
                        if(memberId == targetEntityData.ID)
                        {
                            continue;
                        }

                        CombatEntityData hiveMember = kindData.CombatEntityForId(memberId);

                        if(hiveMember.Health.CurrentHealth <= 0)
                        {
                            s_combatEntitiesHelper.Add(hiveMember);

                            currentHiveDead++;
                        }
                    }

                    if(currentHiveDead == hiveData.Members.Count)
                    {
                        //cancel stunned
                        int currentMemberIndex = 0;
                        // Drops every hive member's hits from the stun list and the returned list
                        // so they are not treated as surviving or stunned.
                        while (currentMemberIndex < hiveData.Members.Count)
                        {
                            targetEntityData.BaseModifiers.RemoveAll(x => x is StunnedModifier);
                            stunnedList.RemoveAll(x => x.DestinationCoordinate.KindId == kindData.KindID && x.DestinationCoordinate.combatEntityId == hiveData.Members[currentMemberIndex]);
                            notKillingHits.RemoveAll(x => x.DestinationCoordinate.KindId == kindData.KindID && x.DestinationCoordinate.combatEntityId == hiveData.Members[currentMemberIndex]);
                            currentMemberIndex++;
                        }

                        // The triggering hit joins deadList, so its target is killed with the rest
                        // of the hive.
                        deadList.Add(hit);

                        //find hits on hive members to let them die regardless of the damages
                        for (int currentHiveMember = 0; currentHiveMember < hiveData.Members.Count; currentHiveMember++)
                        {
                            string memberId = hiveData.Members[currentHiveMember];
                            if(memberId == targetEntityData.ID)
                            {
                                continue;
                            }

                            // Looks for this member's hit in the stunned snapshot; a member with
                            // no hit in this batch gets a new zero-damage hit, also added to
                            // combatData.Hits, so it still ends up in deadList.
                            Hit foundHit = s_hitsHelper.Find(x => x.DestinationCoordinate.KindId == kindData.KindID && x.DestinationCoordinate.combatEntityId == hiveData.Members[currentHiveMember]);

                            if(foundHit == null)
                            {
                                foundHit = new Hit(new HitCoordinate(hit.DestinationCoordinate.KindId, memberId), hit.SourceCoordinates, 0);
                                combatData.Hits.Add(foundHit);
                            }

                            deadList.Add(foundHit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts each stunned entity into its stunned state: salvos are forbidden and its actions
        /// are replaced with its hive's actions built from the factory.
        /// </summary>
        public void ResolveStunnedHits(CombatActionDataFactory combatActionDataFactory, List<Hit> stunnedList, List<ActionCoordinate> instantlyStunnedActions, CombatData combatData)
        {
            for (int i = 0; i < stunnedList.Count; i++)
            {
                Hit originalStunned = stunnedList[i];

                KindData kindData = combatData.KindDataForID(originalStunned.DestinationCoordinate.KindId);
                CombatEntityData entityData = kindData.CombatEntityForId(originalStunned.DestinationCoordinate.combatEntityId);
                entityData.SalvoForbidden = SalvoForbiddenType.Stunned;
                // Existing actions are cleared first, so the entity ends up with only the hive's
                // action list.
                entityData.Actions.Clear();

                if (kindData.Hives.ContainsKey(entityData.Type))
                {
                    HiveData hiveData = entityData.KindOwner.Hives[entityData.Type];
                    for (int currentActionIndex = 0; currentActionIndex < hiveData.Actions.Count; currentActionIndex++)
                    {
                        string actionId = hiveData.Actions[currentActionIndex];
                        CombatActionData combatActionData = combatActionDataFactory.GetConcreteData(actionId);


                        entityData.Actions.Add(combatActionData);

                        //instant stunned ones, special code no rules covered the same use case for now
                        if(combatActionData.SetupType == ActionSetupType.HiveStunned)
                        {
                            for (int currentActivityIndex = 0; currentActivityIndex < combatActionData.Activities.Count; currentActivityIndex++)
                            {
                                BaseActivity baseActivity = combatActionData.Activities[currentActivityIndex];

                                for (int currentConditionIndex = 0; currentConditionIndex < baseActivity.Conditions.Count; currentConditionIndex++)
                                {
                                    ActionCoordinate actionCoordinate = new ActionCoordinate();
                                    actionCoordinate.KindId = entityData.KindOwner.KindID;
                                    actionCoordinate.CombatEntityId = entityData.ID;
                                    actionCoordinate.BonusIndex = -1;
                                    actionCoordinate.BonusIndex = -1;
                                    actionCoordinate.BonusEffectIndex = -1;
                                    // The action was just appended, so its index is the last in
                                    // the list.
                                    actionCoordinate.ActionIndex = entityData.Actions.Count - 1;
                                    actionCoordinate.ActivityIndex = currentActivityIndex;
                                    actionCoordinate.ConditionIndex = currentConditionIndex;

                                    instantlyStunnedActions.Add(actionCoordinate);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every HiveStunned action from each entity named in the list once those actions
        /// have been processed; an entity listed several times just repeats the same removal.
        /// </summary>
        public void RemoveInstantlyStunnedActions(List<ActionCoordinate> instantlyStunnedActions, CombatData combatData)
        {
            for (int i = 0; i < instantlyStunnedActions.Count; i++)
            {
                var actionCoordinate = instantlyStunnedActions[i];
                KindData kindData = combatData.KindDataForID(actionCoordinate.KindId);
                CombatEntityData entityData = kindData.CombatEntityForId(actionCoordinate.CombatEntityId);


                entityData.Actions.RemoveAll(x => x.SetupType == ActionSetupType.HiveStunned);
            }
        }

        /// <summary>
        /// Starts ending a stun: health is set to 0, the stun modifier is removed, salvos are
        /// allowed again, and a StunnedEndProcessingActionEffect is attached to the condition at
        /// the given coordinate so its processing follows.
        /// </summary>
        public void ApplyStunnedEndBeginning(ActionCoordinate actionCoordinate, CombatData combatData)
        {
            CombatEntityData entityData = combatData.CombatEntityForId(actionCoordinate.CombatEntityId);

            entityData.Health.CurrentHealth = 0;
            entityData.BaseModifiers.RemoveAll(x => x is StunnedModifier);

            entityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Conditions[actionCoordinate.ConditionIndex].Effects.Add(new StunnedEndProcessingActionEffect());
            entityData.SalvoForbidden = SalvoForbiddenType.None;
        }

        /// <summary>
        /// Finishes ending a stun by replacing the hive actions with the actions of a fresh entity
        /// that the factory builds from this entity's RawId.
        /// </summary>
        public void ApplyStunnedEndFinishing(ActionCoordinate actionCoordinate, CombatEntityDataFactory combatEntityDataFactory, CombatData combatData)
        {
            CombatEntityData entityData = combatData.CombatEntityForId(actionCoordinate.CombatEntityId);


            entityData.Actions.Clear();
            CombatEntityData combatEntityData = combatEntityDataFactory.GetConcreteData(entityData.RawId);
            entityData.Actions.AddRange(combatEntityData.Actions);
        }

        public int SuperBurnDamages()
        {
            return 1;
        }

        public int BurnDamages()
        {
            return 1;
        }

        public void ApplySuperBurn(KindID kindId, int count, CombatData combatData)
        {
            KindData targetKindData = combatData.KindDataForID(kindId);

            // Every entity of the kind that does not carry a StunnedModifier gets a queued hit of
            // count times SuperBurnDamages. Example: count 2 gives each such entity a hit of 2.
            for(int i = 0; i < targetKindData.CombatEntities.Count; i ++)
            {
                CombatEntityData entityData = targetKindData.CombatEntities[i];

                if (entityData.BaseModifiers.Exists(x => x is StunnedModifier))
                {
                    continue;
                }

                combatData.Hits.Add(new Hit(kindId, entityData.ID, count * SuperBurnDamages()));
            }

            // Clears up to count occupied free-pool slots, scanning from the front. Slots are set
            // to null rather than removed, so the pool keeps its length and the other dice keep
            // their indices.
            for(int i = 0, removedCount = 0; i < combatData.FreeDicePoolData.Count; i ++)
            {
                if(removedCount >= count)
                {
                    break;
                }
                if(combatData.FreeDicePoolData[i] != null)
                {
                    combatData.FreeDicePoolData[i] = null;
                    removedCount++;
                }
            }

            SuperburnCombatLogInfo superBurn = new SuperburnCombatLogInfo(kindId, SuperBurnDamages(), count);                
            combatData.CombatLogInfos.Add(superBurn);
        }

        public void ApplyBurn(ActionCoordinate actionCoordinate, CombatData combatData)
        {
            KindData targetKindData = combatData.KindDataForID(actionCoordinate.KindId);
            CombatEntityData entityData = targetKindData.CombatEntityForId(actionCoordinate.CombatEntityId);
            // The activity's activator at the given coordinate is cleared before the burn hit is
            // queued.
            var activityActivator = entityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Activator;

            activityActivator.Clear();

            // The burn hits the entity that owns the action named by the coordinate.
            combatData.Hits.Add(new Hit(actionCoordinate.KindId, actionCoordinate.CombatEntityId, BurnDamages()));
            BurnCombatLogInfo burn = new BurnCombatLogInfo(actionCoordinate, this.BurnDamages());
            combatData.CombatLogInfos.Add(burn);
        }

        public bool IsAssignDiceForPoolPossible(KindID kindId, DiceSlotType diceSlotType, CombatData combatData)
        {
            // Only the free dice pool and the chest pool can be checked; any other slot type
            // returns false.
            if(diceSlotType != DiceSlotType.FreeDicePool && diceSlotType != DiceSlotType.ChestPool)
            {
                return false;
            }

            KindData kindData = combatData.KindDataForID(kindId);
            List<HBDDiceData> dicePool = null;

            if(diceSlotType == DiceSlotType.FreeDicePool)
            {
                dicePool = combatData.FreeDicePoolData;
            }
            else
            {
                // Only MankindData has a chest pool, so a chest check for any other kind returns
                // false.
                if(!(kindData is MankindData))
                {
                    return false;
                }

                MankindData mankindData = (kindData as MankindData);

                dicePool = mankindData.ChestDicePool.GetData();
            }

            // One coordinate is reused, with only its dice index changed for each occupied slot
            // before the lookup.
            DiceCoordinate diceCoordinate = new DiceCoordinate(diceSlotType, kindId);
            PoolDiceCoordinateDetails poolDiceCoordinateDetails = (diceCoordinate.DiceCoordinateDetails as PoolDiceCoordinateDetails);

            for (int i = 0; i < dicePool.Count; i++)
            {
                if(dicePool[i] == null)
                {
                    continue;
                }

                poolDiceCoordinateDetails.DiceIndex = i;

                List<DiceCoordinate> possibleDiceCoordinates =
                 PossibleDiceCoordinatesToAssign(kindId, diceCoordinate, combatData);

                // Returns true at the first die that has at least one target; empty slots are
                // skipped, and a pool with no usable die returns false.
                if (possibleDiceCoordinates != null && possibleDiceCoordinates.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds one die per entry in DiceRemoveTypes and adds its coordinate to
        /// diceCoordinateList. It only locates dice; nothing is nulled here, and removal is left to
        /// RemoveDice on the collected coordinates.
        /// </summary>
        public void ApplyDiceRemove(ActionCoordinate sourceActionCoordinate, KindID kindIdActionTarget, string combatEntityActionTarget, DiceRemoveActionEffect diceRemoveActionEffect, List<DiceCoordinate> diceCoordinateList, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindIdActionTarget);

            for (int i = 0; i < diceRemoveActionEffect.DiceRemoveTypes.Count; i++)
            {
                DiceRemoveType diceRemoveType = diceRemoveActionEffect.DiceRemoveTypes[i];

                //remove only from the attack or defence stats
                if (diceRemoveType == DiceRemoveType.Attack || diceRemoveType == DiceRemoveType.Defence)
                {
                    // Attack or Defence entries search only that stat, and add nothing when it
                    // holds no die.
                    DiceCoordinate diceCoordinate = ApplyDiceRemoveOnStats(kindData, combatEntityActionTarget, diceRemoveType == DiceRemoveType.Attack, combatData);

                    if (diceCoordinate != null)
                    {
                        diceCoordinateList.Add(diceCoordinate);
                    }
                }
                else
                {
                    //attack stats first then defence stats then action
                    DiceCoordinate diceCoordinate = ApplyDiceRemoveOnStats(kindData, combatEntityActionTarget, true, combatData);

                    if(diceCoordinate == null)
                    {
                        diceCoordinate = ApplyDiceRemoveOnStats(kindData, combatEntityActionTarget, false, combatData);

                        if(diceCoordinate == null)
                        {
                            diceCoordinate = ApplyDiceRemoveOnAction(kindData, combatEntityActionTarget, combatData);

                            if (diceCoordinate != null)
                            {
                                diceCoordinateList.Add(diceCoordinate);
                            }
                        }
                        else
                        {
                            diceCoordinateList.Add(diceCoordinate);
                        }
                    }
                    else
                    {
                        diceCoordinateList.Add(diceCoordinate);
                    }
                }
            }

            // A log entry is written only when at least one die was found.
            if (diceCoordinateList.Count > 0)
            {
                DiceRemoveCombatLogInfo diceRemove = new DiceRemoveCombatLogInfo(diceCoordinateList);
                //we need source and destination to know it is a destroy and not a move
                InteractionCoordinate interactionCoordinate = new InteractionCoordinate(
                sourceActionCoordinate.KindId, sourceActionCoordinate.CombatEntityId, true);
                interactionCoordinate.DestinationKindId = kindData.KindID;
                interactionCoordinate.DestinationCombatId = combatEntityActionTarget;
                diceRemove.AddCoordinate(interactionCoordinate);
                combatData.CombatLogInfos.Add(diceRemove);
            }
        }

        /// <summary>
        /// Scans the extended attack or defence slots from last to first, and within a slot from
        /// the first die, and returns the first occupied position, or null. Example: slots [A with
        /// die at 0, B with dice null then d] give ExtendedIndex 1, DiceIndex 1.
        /// </summary>
        protected DiceCoordinate ApplyDiceRemoveOnStats(KindData kindData, string combatEntityId, bool isAttack, CombatData combatData)
        {
            CombatEntityData entityData = kindData.CombatEntityForId(combatEntityId);
            List<DiceActivator> listToLook = null;

            if(isAttack)
            {
                listToLook = entityData.ExtendedAttacks;
            }
            else
            {
                listToLook = entityData.ExtendedDefences;
            }

            if(listToLook != null)
            {
                for (int i = listToLook.Count - 1; i >= 0; i--)
                {
                    //first not null
                    if (listToLook[i] != null)
                    {
                        for (int dieIndex = 0; dieIndex < listToLook[i].DiceAssigned.Count; dieIndex++)
                        {
                            //first not null
                            if (listToLook[i].DiceAssigned[dieIndex] != null)
                            {
                                DiceCoordinate diceCoordinate = new DiceCoordinate(DiceSlotType.Stats, kindData.KindID);
                                StatsDiceCoordinateDetails statsDiceActionCoordinateDetails = new StatsDiceCoordinateDetails();
                                statsDiceActionCoordinateDetails.KindId = kindData.KindID;
                                statsDiceActionCoordinateDetails.CombatEntityId = combatEntityId;
                                statsDiceActionCoordinateDetails.IsAttack = isAttack;
                                statsDiceActionCoordinateDetails.ExtendedIndex = i;
                                statsDiceActionCoordinateDetails.DiceIndex = dieIndex;

                                diceCoordinate.DiceCoordinateDetails = statsDiceActionCoordinateDetails;
                                return diceCoordinate;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only Action and Stats coordinates are handled; other slot types are ignored.
        /// </summary>
        public void RemoveDice(DiceCoordinate source, CombatData combatData)
        {
            if (source.SlotType == DiceSlotType.Action)
            {
                RemoveDiceFromAction(source.DiceCoordinateDetails as ActionDiceCoordinateDetails, combatData);
            }
            else if (source.SlotType == DiceSlotType.Stats)
            {
                RemoveDiceFromStats(source.DiceCoordinateDetails as StatsDiceCoordinateDetails, combatData);
            }
        }

        protected void RemoveDiceFromStats(StatsDiceCoordinateDetails statsDiceActionCoordinateDetails, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(statsDiceActionCoordinateDetails.KindId);
            CombatEntityData entityData = kindData.CombatEntityForId(statsDiceActionCoordinateDetails.CombatEntityId);
            List<DiceActivator> listToLook;
            if (statsDiceActionCoordinateDetails.IsAttack)
            {
                listToLook = entityData.ExtendedAttacks;
            }
            else
            {
                listToLook = entityData.ExtendedDefences;
            }

            // The slot is set to null rather than removed, so other dice in the same activator
            // keep their indices.
            listToLook[statsDiceActionCoordinateDetails.ExtendedIndex].DiceAssigned[statsDiceActionCoordinateDetails.DiceIndex] = null;
        }

        protected void RemoveDiceFromAction(ActionDiceCoordinateDetails actionDiceCoordinateDetails, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(actionDiceCoordinateDetails.KindId);
            CombatEntityData entityData = kindData.CombatEntityForId(actionDiceCoordinateDetails.CombatEntityId);
            CombatActionData combatActionData = entityData.Actions[actionDiceCoordinateDetails.ActionIndex] as CombatActionData;
            BaseActivity baseActivity = combatActionData.Activities[actionDiceCoordinateDetails.ActivityIndex];

            // Only an occupied slot is nulled; an already empty slot is left as it is.
            if (baseActivity.Activator.DiceAssigned[actionDiceCoordinateDetails.DiceIndex] != null)
            {
                baseActivity.Activator.DiceAssigned[actionDiceCoordinateDetails.DiceIndex] = null;
            }
        }

        /// <summary>
        /// Returns the first occupied die in action, activity, then slot order, or null when no die
        /// is assigned. Actions that are not CombatActionData are skipped.
        /// </summary>
        protected DiceCoordinate ApplyDiceRemoveOnAction(KindData kindData, string combatEntityId, CombatData combatData)
        {
            CombatEntityData entityData = kindData.CombatEntityForId(combatEntityId);
            for (int i = 0; i < entityData.Actions.Count; i++)
            {
                if (!(entityData.Actions[i] is CombatActionData))
                {
                    continue;
                }
                CombatActionData combatActionData = entityData.Actions[i] as CombatActionData;

                for (int j = 0; j < combatActionData.Activities.Count; j++)
                {
                    BaseActivity baseActivity = combatActionData.Activities[j];
                    for (int k = 0; k < baseActivity.Activator.DiceAssigned.Count; k++)
                    {
                        if (baseActivity.Activator.DiceAssigned[k] != null)
                        {
                            DiceCoordinate diceCoordinate = new DiceCoordinate(DiceSlotType.Action, kindData.KindID);
                            ActionDiceCoordinateDetails actionDiceCoordinateDetails = new ActionDiceCoordinateDetails();
                            actionDiceCoordinateDetails.KindId = kindData.KindID;
                            actionDiceCoordinateDetails.CombatEntityId = combatEntityId;
                            actionDiceCoordinateDetails.ActionIndex = i;
                            actionDiceCoordinateDetails.ActivityIndex = j;
                            actionDiceCoordinateDetails.DiceIndex = k;

                            diceCoordinate.DiceCoordinateDetails = actionDiceCoordinateDetails;

                            return diceCoordinate;
                        }
                    }
                }
            }

            return null;
        }
    }
}
