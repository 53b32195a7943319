/*
 * Adds healing, command-point abilities, offering checks, dice-value shifting and
 * trigger-condition lookups to the combat rules, reading and changing only the CombatData passed
 * in plus one shared static helper list. Healing has two steps: Heal and AddHeal queue entries in
 * combatData.Heals, and ResolveHeals later adds them to health and ends poison effects. The lookup
 * methods walk each entity's actions, then activities, then conditions, then effects, and give
 * back ActionCoordinate indices into that tree. Callers can use those indices later with
 * GetActionEffectByActionCoordinate.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    /// <summary>
    /// Will be phased out in favor of more specific rule sets (rules refers to variations in timing and other mechanics).
    /// </summary>
    public partial class StandardCombatRules : ICombatRules
    {
        #region  Heal

        /// <summary>
        /// Simple healing effect applied to CombatEntity.
        /// </summary>
        /// <param name="interactionCoordinate">Coordinate describing which combat entity is affected.</param>
        /// <param name="healthToAdd">HP healed.</param>
        /// <param name="combatData">The combat to be affected.</param>
        public void Heal(InteractionCoordinate interactionCoordinate, int healthToAdd, CombatData combatData)
        {
            // Only queues the heal. Health does not change until ResolveHeals runs.
            AddHeal(interactionCoordinate, healthToAdd, combatData);

            // The log is emptied first, so after this call it holds only this heal's entry, not
            // entries from earlier steps.
            combatData.CombatLogInfos.Clear();
            MedicCombatLoginInfo log = new MedicCombatLoginInfo(healthToAdd);
            log.AddCoordinate(interactionCoordinate);
            combatData.CombatLogInfos.Add(log);
        }

        protected void AddHeal(InteractionCoordinate interactionCoordinate, int healValue, CombatData combatData)
        {
            // A negative heal is clamped to 0, so a queued heal can never lower health.
            if (healValue < 0)
            {
                healValue = 0;
            }

            combatData.Heals.Add(new Heal(interactionCoordinate, healValue));
        }

        /// <summary>
        /// Applies every queued heal in list order by adding HealValue straight to CurrentHealth.
        /// Each heal then ends the target's poison effects. The Heals list is read but not emptied
        /// here.
        /// </summary>
        public void ResolveHeals(CombatData combatData)
        {
            for (int i = 0; i < combatData.Heals.Count; i++)
            {
                Heal heal = combatData.Heals[i];
                // The destination side of the coordinate names the healed entity. A missing kind
                // or entity id would leave a null reference on the next line.
                KindData kindData = combatData.KindDataForID(heal.InteractionCoordinate.DestinationKindId);
                CombatEntityData entityData = kindData.CombatEntityForId(heal.InteractionCoordinate.DestinationCombatId);
                entityData.Health.CurrentHealth += heal.HealValue;

                // remove poised elements
                for (int j = 0; j < entityData.BaseModifiers.Count; j++)
                {
                    // Exact match on PoisonedModifier instances, excluding SeduceModifier
                    // instances. Setting Duration to 0 ends the effect without removing it from
                    // the list. This runs even for a heal value of 0.
                    if (entityData.BaseModifiers[j] is PoisonedModifier && !(entityData.BaseModifiers[j] is SeduceModifier))
                    {
                        ((PoisonedModifier)entityData.BaseModifiers[j]).Duration = 0;
                    }
                }
            }
        }

        #endregion

        #region HealByCommandPoints

        /// <summary>
        /// The source kind pays for the heal and must be a MankindData that has a Heal
        /// command-point ability. Otherwise the 'as' casts yield null and the member access throws.
        /// </summary>
        public void HealByCommandPoints(InteractionCoordinate interactionCoordinate, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(interactionCoordinate.SourceKindId);
            MankindData mankindData = kindData as MankindData;
            HealCommandPointAbilityData cpAbilitiyData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.Heal) as HealCommandPointAbilityData;

            // Heals by the ability's ByValue, then subtracts ActivateCost from the current points.
            // No balance check happens here, so callers must make sure the points are enough.
            Heal(interactionCoordinate, cpAbilitiyData.ByValue, combatData);
            mankindData.CommandPoints.CurrentCommandPoints -= cpAbilitiyData.ActivateCost;
        }

        #endregion

        #region HealByBootyPhase

        public void HealByBootyPhase(DiceCoordinate source, InteractionCoordinate interactionCoordinate, CampaignManager campaignManager, CombatData combatData)
        {
            // The spent die is removed before the heal. The heal size is then worked out from the
            // destination entity and the campaign by HealByBootyPhaseIncrease.
            RemoveDice(source, combatData);
            KindData kindData = combatData.KindDataForID(interactionCoordinate.DestinationKindId);
            CombatEntityData combatEntity = kindData.CombatEntityForId(interactionCoordinate.DestinationCombatId);

            Heal(interactionCoordinate, HealByBootyPhaseIncrease(combatEntity, campaignManager), combatData);
        }

        #endregion

        #region KillAllAndHealMyself

        /// <summary>
        /// Sets every entity of targetEntityType to zero health through damage. The given kind and
        /// entity are recorded as the source. With isHealByKill set, that source is also healed by
        /// the total health the victims had.
        /// </summary>
        public void KillAllAndHealMyself(KindID kindId, string combatEntityId, CombatEntityType targetEntityType, bool isHealByKill, CombatData combatData)
        {
            int healValue = 0;
            // s_combatEntitiesHelper is a static list that is reused across calls. It must be
            // cleared before CombatEntitiesForType fills it, or entities from an earlier call
            // would be hit again.
            s_combatEntitiesHelper.Clear();
            combatData.CombatEntitiesForType(targetEntityType, s_combatEntitiesHelper);

            for (int i = 0; i < s_combatEntitiesHelper.Count; i++)
            {
                CombatEntityData combatEntityData = s_combatEntitiesHelper[i];

                if (isHealByKill)
                {
                    // Health is read before DamageOne. Example: targets with 3 and 4 current
                    // health give healValue 7.
                    healValue += combatEntityData.Health.CurrentHealth;
                }

                InteractionCoordinate interactionCoordinate = new InteractionCoordinate(kindId, combatEntityId, combatEntityData.KindOwner.KindID, combatEntityData.ID);
                // Damage equal to current health brings each target's health down to exactly zero
                // through the normal damage path.
                DamageOne(interactionCoordinate, combatEntityData.Health.CurrentHealth, combatData);
            }

            if (healValue > 0)
            {
                // The summed value goes through PossibleHealthToAdd for the healing entity. The
                // heal is queued only if the result is still positive, so a result of 0 skips the
                // heal and its log entry.
                healValue = PossibleHealthToAdd(healValue, kindId, combatEntityId, combatData);
                if (healValue > 0)
                {
                    // Source and destination are the same entity, so the killer heals itself.
                    InteractionCoordinate interactionCoordinate = new InteractionCoordinate(kindId, combatEntityId, kindId, combatEntityId);
                    Heal(interactionCoordinate, healValue, combatData);
                }
            }
        }

        #endregion

        #region ForceActivateCondition

        /// <summary>
        /// Points the coordinate at the first activity and its first condition. This matches
        /// ExecuteActionByCommandPoints, which always forces activity 0. The kind lookup does not
        /// affect the result.
        /// </summary>
        public void SetActionCoordinatesForForceActivation(ActionCoordinate actionCoordinate, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(actionCoordinate.KindId);
            MankindData mankindData = kindData as MankindData;

            actionCoordinate.ActivityIndex = 0;
            actionCoordinate.ConditionIndex = 0;
        }

        /// <summary>
        /// Marks the first activity of the chosen action as forced to activate, then charges the
        /// kind's ExecuteAction command-point cost. The kind must be a MankindData that has that
        /// ability.
        /// </summary>
        public void ExecuteActionByCommandPoints(ActionCoordinate actionCoordinate, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(actionCoordinate.KindId);
            MankindData mankindData = kindData as MankindData;
            BaseActivity baseActivity = kindData.CombatEntityForId(actionCoordinate.CombatEntityId).Actions[actionCoordinate.ActionIndex].Activities[0];
            baseActivity.Activator.IsForcedToActivate = true;
            ExecuteActionCommandPointsAbilityData cpAbilitiyData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.ExecuteAction) as ExecuteActionCommandPointsAbilityData;
            mankindData.CommandPoints.CurrentCommandPoints -= cpAbilitiyData.ActivateCost;
        }

        #endregion

        #region AssignDiceForOffering

        /// <summary>
        /// Returns an environment kind that should receive an offering die, or KindID.None. It only
        /// returns a kind when the given kind is last on the initiative line.
        /// </summary>
        public KindID KindIdForAssignDiceForOffering(KindID kindId, CombatData combatData)
        {
            bool isLast = IsKindLastAtInitiativeLine(kindId, combatData);
            if (!isLast)
            {
                return KindID.None;
            }

            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                KindData kindData = combatData.KindDatas[i];
                if (!(kindData is EnvironmentKindData))
                {
                    continue;
                }

                EnvironmentKindData environmentKindData = kindData as EnvironmentKindData;

                // Checks three things: the environment has an offering effect, no dice have been
                // put on it this round (sum 0), and a die can still be placed in its free dice
                // pool. The first environment in KindDatas order that passes all three is chosen.
                if (environmentKindData.Effects.Find(x => x is OfferingEnvironmentEffectData) != null &&
                    combatData.DiceSumInCurrentRoundForKindId(environmentKindData.KindID) == 0 && 
                    IsAssignDiceForPoolPossible(environmentKindData.KindID, DiceSlotType.FreeDicePool, combatData))
                {
                    return environmentKindData.KindID;
                }
            }
            return KindID.None;
        }

        /// <summary>
        /// Same search as KindIdForAssignDiceForOffering but without the free-pool check. It
        /// answers whether an offering is still waiting for dice when the last kind acts.
        /// DoesOfferingExist lets it return early when no offering exists.
        /// </summary>
        public bool IsLackOfOfferingSituation(KindID kindId, CombatData combatData)
        {
            bool isLast = IsKindLastAtInitiativeLine(kindId, combatData);
            if (!isLast)
            {
                return false;
            }

            if (!combatData.DoesOfferingExist())
            {
                return false;
            }

            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                KindData kindData = combatData.KindDatas[i];
                if (!(kindData is EnvironmentKindData))
                {
                    continue;
                }

                EnvironmentKindData environmentKindData = kindData as EnvironmentKindData;

                if (environmentKindData.Effects.Find(x => x is OfferingEnvironmentEffectData) != null &&
                    combatData.DiceSumInCurrentRoundForKindId(environmentKindData.KindID) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region VariableActionForce

        /// <summary>
        /// Walks every activity of every action of every entity in the kind. It clears each
        /// activator whose dice slots are all filled, which resets those activators for new
        /// assignment.
        /// </summary>
        public void ClearActivatorIfAllDiceAssigned(KindID kindId, CombatData combatData)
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
                        if (action.Activities[k].Activator.IsAllDiceAssigned())
                        {
                            action.Activities[k].Activator.Clear();
                        }
                    }
                }
            }
        }

        #endregion

        #region ModifyPhaseRandomImpactActivatorRequirements

        /// <summary>
        /// Changes the upper bound of the value condition that carries a SkipSalvoActionEffect,
        /// looking only in the environment entity's first action. Entities with no actions are left
        /// unchanged.
        /// </summary>
        public void ModifyPhaseRandomImpactActivatorRequirements(KindID environmentKindId, int combatEntityIndex, bool isSalvoThisTurnSkiped, CombatData combatData)
        {
            CombatEntityData environmentCombatEntity = combatData.KindDataForID(environmentKindId).CombatEntities[combatEntityIndex];
            if (environmentCombatEntity.Actions.Count == 0)
            {
                return;
            }

            BaseAction action = environmentCombatEntity.Actions[0];

            for (int i = 0; i < action.Activities.Count; i++)
            {
                for (int j = 0; j < action.Activities[i].Conditions.Count; j++)
                {
                    // The search ends at the first condition in activity-then-condition order that
                    // holds a SkipSalvoActionEffect. Later matches are never changed.
                    BaseActionEffect skipSalvoActionEffect = action.Activities[i].Conditions[j].Effects.Find(x => x is SkipSalvoActionEffect);
                    if (skipSalvoActionEffect != null)
                    {
                        // The matching condition must be a ValueActionCondition. If it is not, the
                        // 'as' cast gives null and the next line throws.
                        ValueActionCondition condition = action.Activities[i].Conditions[j] as ValueActionCondition;
                        // A skipped salvo lowers Max by one and any other call raises it by one.
                        // Example: Max 4 becomes 3 when skipped and 5 when not, so repeated calls
                        // build up.
                        condition.Max += isSalvoThisTurnSkiped ? -1 : 1;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// An offering counts as fulfilled when any nonzero dice sum was put on the environment
        /// kind this round.
        /// </summary>
        public bool IsOfferingFulfil(KindID environmentKindId, CombatData combatData)
        {
            return combatData.DiceSumInCurrentRoundForKindId(environmentKindId) != 0;
        }

        #endregion

        /// <summary>
        /// Follows the coordinate's action, activity, condition and effect indices. An index out of
        /// range throws instead of returning null.
        /// </summary>
        public BaseActionEffect GetActionEffectByActionCoordinate(ActionCoordinate actionCoordinate, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(actionCoordinate.KindId);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(actionCoordinate.CombatEntityId);
            return combatEntityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Conditions[actionCoordinate.ConditionIndex].Effects[actionCoordinate.EffectIndex];
        }

        /// <summary>
        /// Uses the same path as GetActionEffectByActionCoordinate but stops at the condition's
        /// effect list and returns its size.
        /// </summary>
        public int GetActionEffectsCountByActionCoordinate(ActionCoordinate actionCoordinate, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(actionCoordinate.KindId);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(actionCoordinate.CombatEntityId);
            return combatEntityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Conditions[actionCoordinate.ConditionIndex].Effects.Count;
        }

        #region Private stuff

        /// <summary>
        /// Retrieves action coordinates for OnKill and OnDeath action conditions.
        /// </summary>
        private void GetActionCoordinateForKillAndDeathCondintions(CombatEntityData combatEntityData, List<ActionCoordinate> actionCoordinates, bool isSource)
        {
            // With isSource true it collects OnKill conditions, and with false it collects OnDeath
            // conditions. Each match adds one coordinate that holds its action, activity and
            // condition indices.
            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                for (int j = 0; j < combatEntityData.Actions[i].Activities.Count; j++)
                {
                    BaseActivity activity = combatEntityData.Actions[i].Activities[j];
                    for (int k = 0; k < activity.Conditions.Count; k++)
                    {
                        // Checks if given combat entity has OnKillCondition and it is retrieve as a source combat entity or whether it has OnDeathCondition and it is retrieve as a target
                        if ((activity.Conditions[k] is OnKillActionCondition && isSource) || 
                            (activity.Conditions[k] is OnDeathActionCondition && !isSource))
                        {
                            ActionCoordinate actionCoordinate = new ActionCoordinate();
                            actionCoordinate.KindId = combatEntityData.KindOwner.KindID;
                            actionCoordinate.CombatEntityId = combatEntityData.ID;
                            // Bonus indices of -1 mark the coordinate as pointing at a normal
                            // condition, not a bonus entry.
                            actionCoordinate.BonusIndex = -1; // Will be used if it is not overcharge function
                            actionCoordinate.BonusIndex = -1; // Will be used if it is an overcharge function
                            actionCoordinate.BonusEffectIndex = -1; // Will be used if it is an overcharge function
                            actionCoordinate.ActionIndex = i;
                            actionCoordinate.ActivityIndex = j;
                            actionCoordinate.ConditionIndex = k;
                            actionCoordinates.Add(actionCoordinate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves action coordinates for OnHit and OnWound action conditions.
        /// </summary>
        private void GetActionCoordinateForHitAndWoundConditions(CombatEntityData combatEntityData, List<ActionCoordinate> actionCoordinates, bool isSource)
        {
            // Same walk as the kill and death helper, but isSource true selects OnHit conditions
            // and false selects OnWound conditions.
            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                for (int j = 0; j < combatEntityData.Actions[i].Activities.Count; j++)
                {
                    BaseActivity activity = combatEntityData.Actions[i].Activities[j];
                    for (int k = 0; k < activity.Conditions.Count; k++)
                    {
                        // Checks if given combat entity has OnHitCondition and it is retrieve as a source combat entity or whether it has OnWoundCondition and it is retrieve as a target
                        if ((activity.Conditions[k] is OnHitActionCondition && isSource) ||
                            (activity.Conditions[k] is OnWoundActionCondition && !isSource))
                        {
                            ActionCoordinate actionCoordinate = new ActionCoordinate();
                            actionCoordinate.KindId = combatEntityData.KindOwner.KindID;
                            actionCoordinate.CombatEntityId = combatEntityData.ID;
                            // Bonus indices of -1 mark the coordinate as pointing at a normal
                            // condition, not a bonus entry.
                            actionCoordinate.BonusIndex = -1; // Will be used if it is not overcharge function
                            actionCoordinate.BonusIndex = -1; // Will be used if it is an overcharge function
                            actionCoordinate.BonusEffectIndex = -1; // Will be used if it is an overcharge function
                            actionCoordinate.ActionIndex = i;
                            actionCoordinate.ActivityIndex = j;
                            actionCoordinate.ConditionIndex = k;
                            actionCoordinates.Add(actionCoordinate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list of triggers raised by a set of hits. Each hit target adds its OnWound
        /// conditions and each of its sources adds its OnHit conditions. Results are not
        /// deduplicated, so an entity that takes part in several hits adds its conditions once per
        /// hit.
        /// </summary>
        public List<ActionCoordinate> GetHitActionConditionCoordinates(List<Hit> hitList, CombatData combatData)
        {
            List<ActionCoordinate> actionCoordinates = new List<ActionCoordinate>();

            for (int i = 0; i < hitList.Count; i++)
            {
                KindData kindData = combatData.KindDataForID(hitList[i].DestinationCoordinate.KindId);

                // An empty destination entity id means the hit names no single target entity, so
                // no wound triggers are collected for it.
                if (hitList[i].DestinationCoordinate.combatEntityId != string.Empty)
                {
                    CombatEntityData combatEntityData = kindData.CombatEntityForId(hitList[i].DestinationCoordinate.combatEntityId);
                    GetActionCoordinateForHitAndWoundConditions(combatEntityData, actionCoordinates, false);
                }

                for (int j = 0; j < hitList[i].SourceCoordinates.Count; j++)
                {
                    KindData sourceKindData = combatData.KindDataForID(hitList[i].SourceCoordinates[j].KindId);
                    // A source whose kind is not found is skipped. The entity lookup on the next
                    // line is not null-checked.
                    if (sourceKindData != null)
                    {
                        CombatEntityData combatEntityData = sourceKindData.CombatEntityForId(hitList[i].SourceCoordinates[j].combatEntityId);
                        GetActionCoordinateForHitAndWoundConditions(combatEntityData, actionCoordinates, true);
                    }
                }
            }

            return actionCoordinates;
        }

        /// <summary>
        /// Same pattern as GetHitActionConditionCoordinates for deaths: victims give OnDeath
        /// conditions and sources give OnKill conditions.
        /// </summary>
        public List<ActionCoordinate> GetKillActionConditionCoordinates(List<Hit> deadList, CombatData combatData)
        {
            List<ActionCoordinate> actionCoordinates = new List<ActionCoordinate>();
            List<CombatEntityData> processedCombatEntites = new List<CombatEntityData>();

            for (int i = 0; i < deadList.Count; i++)
            {
                KindData kindData = combatData.KindDataForID(deadList[i].DestinationCoordinate.KindId);
                CombatEntityData combatEntityData = kindData.CombatEntityForId(deadList[i].DestinationCoordinate.combatEntityId);
                // A victim listed in several entries adds its OnDeath conditions only once.
                // Sources have no such check, so a killer of two victims adds its OnKill
                // conditions twice.
                if (!processedCombatEntites.Contains(combatEntityData))
                {
                    GetActionCoordinateForKillAndDeathCondintions(combatEntityData, actionCoordinates, false);
                    processedCombatEntites.Add(combatEntityData);
                }
                for (int j = 0; j < deadList[i].SourceCoordinates.Count; j++)
                {
                    KindData sourceKindData = combatData.KindDataForID(deadList[i].SourceCoordinates[j].KindId);
                    if (sourceKindData != null)
                    {
                        CombatEntityData sourceCombatEntityData = sourceKindData.CombatEntityForId(deadList[i].SourceCoordinates[j].combatEntityId);
                        GetActionCoordinateForKillAndDeathCondintions(sourceCombatEntityData, actionCoordinates, true);
                    }                    
                }
            }

            return actionCoordinates;
        }

        #endregion

        #region TurnActionCondition

        /// <summary>
        /// Moves every EveryTurnActionCondition in the combat, across all kinds and entities,
        /// forward by one turn. Each call counts as exactly one turn.
        /// </summary>
        public void UpdateTurnActionCondition(CombatData combatData)
        {
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                for (int j = 0; j < combatData.KindDatas[i].CombatEntities.Count; j++)
                {
                    CombatEntityData combatEntityData = combatData.KindDatas[i].CombatEntities[j];
                    for (int k = 0; k < combatEntityData.Actions.Count; k++)
                    {
                        for (int l = 0; l < combatEntityData.Actions[k].Activities.Count; l++)
                        {
                            BaseActivity activity = combatEntityData.Actions[k].Activities[l];
                            for (int m = 0; m < activity.Conditions.Count; m++)
                            {
                                if (activity.Conditions[m] is EveryTurnActionCondition)
                                {
                                    ((EveryTurnActionCondition)activity.Conditions[m]).IncrementCurrentTurnIndex();
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region ChangeAllDiceValues

        /// <summary>
        /// Adds the offset and wraps only once past either end instead of using modulo. Example: on
        /// a die from 1 to 6, 6+1 gives 1 and 1-1 gives 6, but 5+3 gives 8, which becomes 1, not 2.
        /// </summary>
        private int GetNewDiceValue(HBDDiceData dice, int diceValueToAdd)
        {
            int value = dice.Value + diceValueToAdd;
            if (value < dice.Min)
            {
                value = dice.Max;
            }
            else if (value > dice.Max)
            {
                value = dice.Min;
            }
            return value;
        }

        /// <summary>
        /// Shifts every assigned die of each target entity by diceValueToAdd, first on action
        /// activators and then on extended attack and defence stats. Dice whose new value no longer
        /// meets their requirement are taken off their slot. The result maps each removed die's
        /// former slot to the value it would have had.
        /// </summary>
        public Dictionary<DiceCoordinate, int> ChangeAllDiceValues(List<InteractionCoordinate> targets, int diceValueToAdd, CombatData combatData)
        {
            Dictionary<DiceCoordinate, int> invalidDice = new Dictionary<DiceCoordinate, int>();

            for (int i = 0; i < targets.Count; i++)
            {
                KindData kindData = combatData.KindDataForID(targets[i].DestinationKindId);
                CombatEntityData combatEntity = kindData.CombatEntityForId(targets[i].DestinationCombatId);

                // actions
                for (int j = 0; j < combatEntity.Actions.Count; j++)
                {
                    for (int k = 0; k < combatEntity.Actions[j].Activities.Count; k++)
                    {
                        DiceActivator activator = combatEntity.Actions[j].Activities[k].Activator;
                        List<HBDDiceData> assignedDice = activator.DiceAssigned;

                        for (int z = 0; z < assignedDice.Count; z++)
                        {
                            if (assignedDice[z] != null)
                            {
                                int newValue = GetNewDiceValue(assignedDice[z], diceValueToAdd);

                                // DiceRequirements is indexed in parallel with DiceAssigned, so
                                // slot z is checked against requirement z.
                                if (activator.DiceRequirements[z].IsFulfil(newValue))
                                {
                                    assignedDice[z].Value = newValue;
                                }
                                else
                                {
                                    // The DiceCoordinate constructor is relied on to create
                                    // ActionDiceCoordinateDetails for the Action slot type, which
                                    // is then filled with the full slot path.
                                    DiceCoordinate diceCoordinates = new DiceCoordinate(DiceSlotType.Action, targets[i].DestinationKindId);
                                    ActionDiceCoordinateDetails details = diceCoordinates.DiceCoordinateDetails as ActionDiceCoordinateDetails;
                                    details.KindId = targets[i].DestinationKindId;
                                    details.CombatEntityId = targets[i].DestinationCombatId;
                                    details.ActionIndex = j;
                                    details.ActivityIndex = k;
                                    details.DiceIndex = z;
                                    invalidDice.Add(diceCoordinates, newValue);
                                    // The slot is emptied after the coordinate is recorded, so the
                                    // die is no longer assigned. The returned dictionary is then
                                    // the only record of its place and value.
                                    assignedDice[z] = null;
                                }
                            }
                        }
                    }
                }

                // stats
                ChangeDiceValueForStats(targets[i].DestinationKindId, targets[i].DestinationCombatId, combatEntity.ExtendedAttacks, true, diceValueToAdd, invalidDice, combatData);
                // Defences use the same routine as attacks. isAttack set to false makes the
                // recorded coordinates point at the defence list.
                ChangeDiceValueForStats(targets[i].DestinationKindId, targets[i].DestinationCombatId, combatEntity.ExtendedDefences, false, diceValueToAdd, invalidDice, combatData);
            }

            return invalidDice;
        }

        /// <summary>
        /// A null activator list means the entity has no such extended stats, and nothing is
        /// changed.
        /// </summary>
        private void ChangeDiceValueForStats(KindID kindID, string combatEntityId, List<DiceActivator> diceActivators, bool isAttack, int diceValueToAdd, Dictionary<DiceCoordinate, int> invalidDice, CombatData combatData)
        {
            if (diceActivators == null)
            {
                return;
            }

            for (int i = 0; i < diceActivators.Count; i++)
            {
                for (int j = 0; j < diceActivators[i].DiceAssigned.Count; j++)
                {
                    HBDDiceData dice = diceActivators[i].DiceAssigned[j];
                    if (dice != null)
                    {
                        int newValue = GetNewDiceValue(dice, diceValueToAdd);

                        if (diceActivators[i].DiceRequirements[j].IsFulfil(newValue))
                        {
                            dice.Value = newValue;
                        }
                        else
                        {
                            // Stats coordinates store the activator's index within the attack or
                            // defence list as ExtendedIndex, and the die's slot as DiceIndex.
                            DiceCoordinate diceCoordinates = new DiceCoordinate(DiceSlotType.Stats, kindID);
                            StatsDiceCoordinateDetails details = diceCoordinates.DiceCoordinateDetails as StatsDiceCoordinateDetails;
                            details.KindId = kindID;
                            details.CombatEntityId = combatEntityId;
                            details.IsAttack = isAttack;
                            details.ExtendedIndex = i;
                            details.DiceIndex = j;
                            invalidDice.Add(diceCoordinates, newValue);
                            diceActivators[i].DiceAssigned[j] = null;
                        }
                    }
                }
            }
        }

        #endregion

        #region change action condition value

        /// <summary>
        /// Maps each integer from Min to Max of every value condition to that condition's effect.
        /// Example: Min 2, Max 4 with effect E gives keys 2, 3 and 4, each mapped to E.
        /// </summary>
        public Dictionary<int, BaseActionEffect> GetAllActionEffecAndConditionValue(CombatEntityData combatEntityData, CombatData combatData)
        {
            Dictionary<int, BaseActionEffect> effects = new Dictionary<int, BaseActionEffect>();
            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                for (int j = 0; j < combatEntityData.Actions[i].Activities.Count; j++)
                {
                    for (int k = 0; k < combatEntityData.Actions[i].Activities[j].Conditions.Count; k++)
                    {
                        BaseActionCondition condition = combatEntityData.Actions[i].Activities[j].Conditions[k];
                        if (condition is ValueActionCondition)
                        {
                            ValueActionCondition valueCondition = condition as ValueActionCondition;
                            for (int z = 0; z < valueCondition.Effects.Count; z++)
                            {
                                // Keys must be unique across all value conditions of the entity,
                                // and a condition with several effects repeats its range.
                                // Dictionary.Add throws ArgumentException on a repeated key.
                                for (int w = valueCondition.Min; w <= valueCondition.Max; w++)
                                {
                                    // A DiceSpecialActionEffect is replaced by the effect it
                                    // wraps, so callers receive that inner effect.
                                    if (valueCondition.Effects[z] is DiceSpecialActionEffect)
                                    {
                                        effects.Add(w, ((DiceSpecialActionEffect)valueCondition.Effects[z]).DiceActionEffect);
                                    }
                                    else
                                    {
                                        effects.Add(w, valueCondition.Effects[z]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return effects;
        }

        /// <summary>
        /// Finds the first condition, in action, activity, condition order, that accepts the value.
        /// It writes that condition's indices into actionCoordinate and clears its bonus indices,
        /// then returns the condition's effects.
        /// </summary>
        public List<BaseActionEffect> GetActionEffectByConditionValue(CombatEntityData combatEntityData, int conditionEffectValue, ActionCoordinate actionCoordinate, CombatData combatData)
        {
            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                for (int j = 0; j < combatEntityData.Actions[i].Activities.Count; j++)
                {
                    for (int k = 0; k < combatEntityData.Actions[i].Activities[j].Conditions.Count; k++)
                    {
                        if (combatEntityData.Actions[i].Activities[j].Conditions[k].IsFulfil(conditionEffectValue))
                        {
                            actionCoordinate.BonusIndex = -1;
                            actionCoordinate.BonusEffectIndex = -1;
                            actionCoordinate.ActionIndex = i;
                            actionCoordinate.ActivityIndex = j;
                            actionCoordinate.ConditionIndex = k;
                            return combatEntityData.Actions[i].Activities[j].Conditions[k].Effects;
                        }
                    }
                }
            }
            // When no condition accepts the value, the result is an empty list and
            // actionCoordinate is left unchanged.
            return new List<BaseActionEffect>();
        }

        #endregion

        #region CampaignSpecific

        public int HealByCommandPointsIncrease()
        {
            // Increase should be compensation for cp cost. Some bonus will also eligible
            return 1;
        }

        /// <summary>
        /// Fixed command-point cost of 1 for adding a die to the chest.
        /// </summary>
        public int AddDiceToChestCommandPointsCost()
        {
            return 1;
        }

        /// <summary>
        /// Fixed command-point cost of 1 for assigning a die from the chest.
        /// </summary>
        public int AssignDiceFromChestCommandPointsCost()
        {
            return 1;
        }

        public int HealByResurrectionIncrease()
        {
            // Increase should be compensation for cp cost. Some bonus will also eligible
            return 1;
        }

        #endregion
    }
}
