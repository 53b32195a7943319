/*
 * Rules for the command point, booty, salvo and dice pool phases of a combat, working on shared
 * CombatData and the campaign's current scenario. Command point methods decide which dice
 * operations a MankindData kind may offer and map an operation back to its ability. Dice arrive in
 * two stages: AddDiceToPending queues fixed-value dice, and AddDiceToFreeDicePool later replaces
 * the free pool with freshly rolled dice plus everything pending. Salvo checks share the s_targets
 * list, which IsReadyToSalve clears and refills before IsAnySalveConfigurationWithDamage reads it,
 * so the two must run in that order. Action ids are strings of the form
 * "entityId$actionName$index" that the Extract methods split apart again.
 */
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    public partial class StandardCombatRules : ICombatRules
    {
        /// <summary>
        /// Heals by exactly the missing health, so the entity ends at full health; e.g. maximum 10
        /// and current 7 returns 3.
        /// </summary>
        public int AutomaticHealByBootyPhaseIncrease(CombatEntityData combatEntityData, CampaignManager campaignManager)
        {
            return combatEntityData.Health.MaximalHealth - combatEntityData.Health.CurrentHealth;
        }

        public int HealByBootyPhaseIncrease(CombatEntityData combatEntityData, CampaignManager campaignManager)
        {
            // The heal grows with campaign number at 10% of maximum health per campaign and is
            // truncated by the int cast; e.g. maximum 20 in campaign 2 gives 4, and maximum 15 in
            // campaign 1 gives 1.5, truncated to 1.
            return (int)(combatEntityData.Health.MaximalHealth * campaignManager.GetCurrentCampaignNumber() * 0.1f);
        }

        /// <summary>
        /// Lists the operations the kind can use right now: each ability must be affordable and
        /// have something to act on. Returns null for kinds that are not MankindData; otherwise
        /// reuses the given list after clearing it, or creates one. Two abilities of the same type
        /// add the same operation twice.
        /// </summary>
        public List<OperationInAssignDiceType> GetActiveTargetsForCommandPoints(KindID kindId, CombatData combatData, List<OperationInAssignDiceType> targets = null)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            if (!(kindData is MankindData))
                return null;
            var mankindData = kindData as MankindData;
            int currentCommandPoints = mankindData.CommandPoints.CurrentCommandPoints;
            if (targets != null)
            {
                targets.Clear();
            }
            else
            {
                targets = new List<OperationInAssignDiceType>();
            }

            for (int i = 0; i < mankindData.CommandPointsAbilities.Count; i++)
            {
                CommandPointsAbilityData commandPointsAbilityData = mankindData.CommandPointsAbilities[i];

                // Cost equal to the current points still passes; e.g. cost 2 with 2 points is
                // considered, cost 3 is skipped.
                if (commandPointsAbilityData.ActivateCost > currentCommandPoints)
                    continue;
                
                if (commandPointsAbilityData.AbilityType == CommandPointsAbilityType.Heal)
                {
                    // Heal targets are looked up for combatData.CurrentKindID, and the operation
                    // is offered only when that lookup yields at least one entity.
                    var entities = GetEntitiesTargetsForHeal(combatData.CurrentKindID, combatData);
                    if (entities != null && entities.Count > 0)
                    {
                        targets.Add(OperationInAssignDiceType.Heal);
                    }
                }
                else if (commandPointsAbilityData.AbilityType == CommandPointsAbilityType.IncreaseDiceValue)
                {
                    // Needs at least one non-null die that can still go up, i.e. whose value is
                    // below its maximum.
                    if (combatData.FreeDicePoolData.Exists((x)=> { return x != null && x.Value < x.Max; }))
                    {
                        targets.Add(OperationInAssignDiceType.IncreaseDiceValue);
                        continue;
                    }
                }
                else if (commandPointsAbilityData.AbilityType == CommandPointsAbilityType.DecreaseDiceValue)
                {
                    // Mirror of the increase check: at least one non-null die must sit above its
                    // minimum.
                    if (combatData.FreeDicePoolData.Exists((x) => { return x != null && x.Value > x.Min; }))
                    {
                        targets.Add(OperationInAssignDiceType.DecreaseDiceValue);
                        continue;
                    }
                }
                else if (commandPointsAbilityData.AbilityType == CommandPointsAbilityType.Reroll)
                {
                    // Only checks that the free pool has at least one entry.
                    if (combatData.FreeDicePoolData.Count > 0)
                        targets.Add(OperationInAssignDiceType.RerollDice);
                }
                else if (commandPointsAbilityData.AbilityType == CommandPointsAbilityType.ExecuteAction)
                {
                    // ExecuteAction needs nothing beyond its cost.
                    targets.Add(OperationInAssignDiceType.ExecuteAction);
                }
            }
            return targets;
        }

        /// <summary>
        /// Unlike GetActiveTargetsForCommandPoints, this lists every ability the kind owns,
        /// ignoring cost and dice state. The type is found from the ability's runtime class, not
        /// its AbilityType field. Non-mankind kinds give null, while disabled abilities give an
        /// empty list.
        /// </summary>
        public List<OperationInAssignDiceType> GetTargetsForCommandPoints(KindID kindId, CombatData combatData, List<OperationInAssignDiceType> targets = null)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            if (!(kindData is MankindData))
                return null;
            var mankindData = kindData as MankindData;
            if (targets != null)
            {
                targets.Clear();
            }
            else
            {
                targets = new List<OperationInAssignDiceType>();
            }
            // The list was already cleared above, so a disabled kind returns it empty rather than
            // keeping stale entries.
            if (mankindData.IsCommandPointsAbilitiesDisabled)
                return targets;

            for (int i = 0; i < mankindData.CommandPointsAbilities.Count; i++)
            {
                CommandPointsAbilityData commandPointsAbilityData = mankindData.CommandPointsAbilities[i];

                if (commandPointsAbilityData is RerollCommandPointsAbilityData)
                {
                    targets.Add(OperationInAssignDiceType.RerollDice);
                }
                else if (commandPointsAbilityData is IncreaseDiceValueCommandPointsAbilityData)
                {
                    targets.Add(OperationInAssignDiceType.IncreaseDiceValue);
                }
                else if (commandPointsAbilityData is DecreaseDiceValueCommandPointsAbilityData)
                {
                    targets.Add(OperationInAssignDiceType.DecreaseDiceValue);
                }
                else if (commandPointsAbilityData is ExecuteActionCommandPointsAbilityData)
                {
                    targets.Add(OperationInAssignDiceType.ExecuteAction);
                }
                else if (commandPointsAbilityData is HealCommandPointAbilityData)
                {
                    targets.Add(OperationInAssignDiceType.Heal);
                }
            }
            return targets;
        }

        /// <summary>
        /// Maps a dice operation back to the kind's ability of the matching type. The loop body
        /// returns on its first pass, so the ability count only decides whether a lookup happens: a
        /// kind with no abilities, a non-mankind kind, or an operation with no mapping all give
        /// null.
        /// </summary>
        public CommandPointsAbilityData CPAbilityForOperationInAssingDiceType(KindID kindId, OperationInAssignDiceType operationInAssignDiceType, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            if (!(kindData is MankindData))
                return null;
            MankindData mankindData = kindData as MankindData;

            for (int i = 0; i < mankindData.CommandPointsAbilities.Count; i++)
            {
                if (operationInAssignDiceType == OperationInAssignDiceType.RerollDice)
                {
                    return mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.Reroll);
                }
                else if (operationInAssignDiceType == OperationInAssignDiceType.IncreaseDiceValue)
                {
                    return mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.IncreaseDiceValue);
                }
                else if (operationInAssignDiceType == OperationInAssignDiceType.DecreaseDiceValue)
                {
                    return mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.DecreaseDiceValue);
                }
                else if (operationInAssignDiceType == OperationInAssignDiceType.Heal)
                {
                    return mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.Heal);
                }
                else if (operationInAssignDiceType == OperationInAssignDiceType.ExecuteAction)
                {
                    return mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.ExecuteAction);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds "entityId$actionName$index", where the index is the action's position found by
        /// reference; e.g. "orc1$Slash$2". An action not in the entity's list gives index -1.
        /// </summary>
        public string CombatActionId(CombatEntityData combatEntityData, BaseAction action)
        {
            return combatEntityData.ID + "$" + action.Name + "$" + combatEntityData.Actions.FindIndex(x => ReferenceEquals(x, action));
        }

        /// <summary>
        /// Reads the entity id before the first '$' and parses everything after the second '$' as
        /// the action index; e.g. "orc1$Slash$2" gives "orc1" and 2. Ids and names must not contain
        /// '$', and a string without '$' makes Substring throw. kindData is not read.
        /// </summary>
        public void ExtractCombatActionId(KindData kindData, string combatActionId, out string combatEntityId, out int combatActionIndex)
        {
            int firstIndex = combatActionId.IndexOf("$");
            combatEntityId = combatActionId.Substring(0, firstIndex);
            firstIndex = combatActionId.IndexOf("$", firstIndex+1);
            combatActionIndex = int.Parse(combatActionId.Substring(firstIndex+1));
        }

        /// <summary>
        /// Reads the entity id and the text between the first two '$' signs as the action name;
        /// e.g. "orc1$Slash$2" gives "orc1" and "Slash".
        /// </summary>
        public void ExtractCombatActionId(string combatActionId, out string combatEntityId, out string combatActionName)
        {
            int firstIndex = combatActionId.IndexOf("$");
            combatEntityId = combatActionId.Substring(0, firstIndex);
            int secondIndex = combatActionId.IndexOf("$", firstIndex + 1);
            combatActionName = combatActionId.Substring(firstIndex + 1, secondIndex - firstIndex - 1);
        }

        /// <summary>
        /// Counts the kind's entities that pass IsReadyToSalve; the per-entity state it reports is
        /// discarded.
        /// </summary>
        public int GetSalvosCount(KindData kindData, CombatData combatData)
        {
            int count = 0;
            SalvoStateType combatEntitySalvoState = SalvoStateType.SalvoReady;
            for (int i = 0; i < kindData.CombatEntities.Count; i++)
            {
                if (IsReadyToSalve(kindData.CombatEntities[i], out combatEntitySalvoState, combatData))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the id of the first ready entity after the current one in list order, or an
        /// empty string when none remains. The out state is that of the last entity checked, or
        /// SalvoReady if none was checked.
        /// </summary>
        public string GetCurrentSalvoEntityId(KindData kindData, string currentCombatEntityIdSalvo, out SalvoStateType salvoStateType, CombatData combatData)
        {
            salvoStateType = SalvoStateType.SalvoReady;
            CombatEntityData currentCombatEntityData = kindData.CombatEntityForId(currentCombatEntityIdSalvo);
            int currentCombatEntityIndex = kindData.CombatEntities.IndexOf(currentCombatEntityData);
            // When IndexOf gives -1, incrementing makes the scan start at the first entity, so an
            // id that maps to no listed entity restarts the sequence.
            currentCombatEntityIndex++;

            for (int i = currentCombatEntityIndex; i < kindData.CombatEntities.Count; i++)
            {
                if (IsReadyToSalve(kindData.CombatEntities[i], out salvoStateType, combatData))
                {
                    return kindData.CombatEntities[i].ID;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure sets the state: no enemy targets, zero
        /// attack, forbidden salvo (Skip reports SalvoSkip, any other kind of ban reports
        /// SalvoNoTargets), then no combined attack able to beat any target's defence. Only an
        /// entity passing all checks keeps SalvoReady.
        /// </summary>
        private bool IsReadyToSalve(CombatEntityData combatEntityData, out SalvoStateType salvoStateType, CombatData combatData)
        {
            salvoStateType = SalvoStateType.SalvoReady;
            // s_targets is shared, so it is cleared here and filled with every enemy the entity
            // could reach; the damage check below reads this same list.
            s_targets.Clear();
            GetPotentialTargetsForRangeAny(combatEntityData, ActionRangeType.All, ActionScopeType.Enemy, combatData, s_targets);

            if (s_targets.Count == 0)
            {
                salvoStateType = SalvoStateType.SalvoNoTargets;
            }
            else if (combatEntityData.Attack() == 0)
            {
                salvoStateType = SalvoStateType.SalvoNoDamages;
            }
            else if (combatEntityData.IsSalvoForbidden())
            {
                if (combatEntityData.SalvoForbidden == SalvoForbiddenType.Skip)
                {
                    salvoStateType = SalvoStateType.SalvoSkip;
                }
                else
                {
                    salvoStateType = SalvoStateType.SalvoNoTargets;
                }
            }
            else if (!IsAnySalveConfigurationWithDamage(combatEntityData.KindOwner, s_targets))
            {
                salvoStateType = SalvoStateType.SalvoNoDamages;
            }

            return salvoStateType == SalvoStateType.SalvoReady;
        }

        /// <summary>
        /// Sums the attack of every entity in the kind that is not barred from salvos and returns
        /// true when that sum strictly exceeds the defence of at least one target. Example: attacks
        /// 2 and 3 plus a barred 4 give 5, so a defence of 5 fails and a defence of 4 passes.
        /// Targets are read from s_targets, which the caller passes in as well.
        /// </summary>
        private bool IsAnySalveConfigurationWithDamage(KindData kindData, List<CombatEntityData> targets)
        {
            int salvoSum = 0;
            for (int i = 0; i < kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = kindData.CombatEntities[i];
                if (!combatEntityData.IsSalvoForbidden())
                {
                    salvoSum += combatEntityData.Attack();
                }
            }

            for (int i = 0; i < s_targets.Count; i++)
            {
                CombatEntityData targetCombatEntityData = s_targets[i];
                if (salvoSum > targetCombatEntityData.Defence())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Queues diceCount six-sided dice, all showing diceValue; a count of zero or less adds
        /// nothing. They join the free pool only on the next AddDiceToFreeDicePool.
        /// </summary>
        public void AddDiceToPending(int diceValue, int diceCount, HBDDiceDataFactory hbdDiceDataFactory, CombatData combatData)
        {
            for (int i = 0; i < diceCount; i++)
            {
                combatData.PendingDicePool.Add(hbdDiceDataFactory.D6(diceValue));
            }
        }

        /// <summary>
        /// Replaces the free pool rather than extending it: old dice are dropped, the rolled values
        /// are added as D6 dice, then pending dice are appended. A null array leaves only the
        /// pending dice.
        /// </summary>
        public void AddDiceToFreeDicePool(int[] rolledDiceValues, HBDDiceDataFactory hbdDiceDataFactory, CombatData combatData)
        {
            combatData.FreeDicePoolData.Clear();
            if (rolledDiceValues != null)
            {
                for (int i = 0; i < rolledDiceValues.Length; i++)
                {
                    combatData.FreeDicePoolData.Add(hbdDiceDataFactory.D6(rolledDiceValues[i]));
                }
            }
            TransferPendingDiceToFreeDicePool(combatData);
        }

        private void TransferPendingDiceToFreeDicePool(CombatData combatData)
        {
            // Pending dice go after the rolled ones, and the pending list is emptied so the same
            // dice cannot be moved twice.
            combatData.FreeDicePoolData.AddRange(combatData.PendingDicePool);
            combatData.PendingDicePool.Clear();
        }

        /// <summary>
        /// Dice already pending reduce how many must be rolled; e.g. 5 from
        /// AllCombatEntitesWithDiceRequirements with 2 pending means rolling 3. More pending dice
        /// than that value gives a negative result.
        /// </summary>
        public int GetDiceCountToRollForFreeDicePool(CombatData combatData)
        {
            return combatData.AllCombatEntitesWithDiceRequirements() - combatData.PendingDicePool.Count;
        }

        /// <summary>
        /// Sizes the chest for the scenario after the current one, so scenario 2 uses the slot
        /// count of scenario 3.
        /// </summary>
        private int GetChestPoolSlotsCountForNextScenario(CampaignManager campaignManager)
        {
            int campaignNumber = campaignManager.GetCurrentCampaignNumber();
            int scenarioNumber = campaignManager.GetCurrentScenarioNumber() + 1;
            return GetChestPoolSlotsCount(campaignManager, campaignNumber, scenarioNumber);
        }

        /// <summary>
        /// A negative argument means "use the current one". Only the scenario number affects the
        /// result, capped at 3: scenario 1 gives 1, 2 gives 2, and 5 gives 3.
        /// </summary>
        private int GetChestPoolSlotsCount(CampaignManager campaignManager, int campaignNumber = -1, int scenarioNumber = -1)
        {
            if (campaignNumber < 0)
            {
                campaignNumber = campaignManager.GetCurrentCampaignNumber();
            }

            if (scenarioNumber < 0)
            {
                scenarioNumber = campaignManager.GetCurrentScenarioNumber();
            }

            return Math.Min(scenarioNumber, 3);
        }

        /// <summary>
        /// Prepares the chest for the next scenario and then sets the current command points to
        /// what ChestDicePool.Count() reports after resizing. Kinds that are not MankindData are
        /// ignored.
        /// </summary>
        public void IncreaseChestDiceCountForBootyPhase(KindID kindId, CampaignManager campaignManager, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            MankindData mankindData = kindData as MankindData;
            if (mankindData == null)
                return;

            int chestPoolSlotsCount = GetChestPoolSlotsCountForNextScenario(campaignManager);
            mankindData.ChestDicePool.ChangeSlotsCount(chestPoolSlotsCount);
            mankindData.CommandPoints.CurrentCommandPoints = mankindData.ChestDicePool.Count();
        }

        /// <summary>
        /// Same resize as the booty phase but for the current scenario, and command points are left
        /// untouched.
        /// </summary>
        public void SetChestDiceCount(MankindData mankindData, CampaignManager campaignManager)
        {
            int chestPoolSlotsCount = GetChestPoolSlotsCount(campaignManager);
            mankindData.ChestDicePool.ChangeSlotsCount(chestPoolSlotsCount);
        }

        public void SetupBootyPrizes(KindID kindId, CombatData combatData)
        {
        }

        public void MakeNextBootyPrizeUnavailable(KindID kindId, CombatData combatData)
        {
        }

        /// <summary>
        /// Rebuilds the scenario's chosen prize list from scratch, keeping only prize lists where a
        /// prize was picked and recording its kind and target entity index. kindId only gates the
        /// call to mankind kinds; entries for all kinds are copied.
        /// </summary>
        public void ApplyBootyPrizes(KindID kindId, CampaignManager campaignManager, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            if (!(kindData is MankindData))
                return;
            ScenarioData scenarioData = campaignManager.GetCurrentScenarioData();
            scenarioData.ChosenBootyPrizeList.Clear();
            List<BootyPrizeList> chosenBootyPrizeLists = scenarioData.BootyPrizeList;
            for (int i = 0; i < chosenBootyPrizeLists.Count; i++)
            {
                if (chosenBootyPrizeLists[i].ChoosenBootyPrize == null)
                    continue;
                EntityBootyPrize entityBootyPrize = new EntityBootyPrize();
                entityBootyPrize.KindId = chosenBootyPrizeLists[i].KindId;
                entityBootyPrize.EntityIndex = chosenBootyPrizeLists[i].TargetEntityIndex;
                entityBootyPrize.BootyPrize = chosenBootyPrizeLists[i].ChoosenBootyPrize;
                scenarioData.ChosenBootyPrizeList.Add(entityBootyPrize);
            }
        }

        /// <summary>
        /// Keeps at most one effect per dice value; a second call for the same value replaces the
        /// earlier effect.
        /// </summary>
        public void AddDiceActionEffect(int diceValue, BaseActionEffect actionEffect, CombatData combatData)
        {
            if (combatData.DiceValueSpecialActionEffect.ContainsKey(diceValue))
            {
                combatData.DiceValueSpecialActionEffect[diceValue] = actionEffect;
            }
            else
            {
                combatData.DiceValueSpecialActionEffect.Add(diceValue, actionEffect);
            }
        }

        /// <summary>
        /// Resets the dice value effects to the scenario defaults: a roll of 1 gets a self heal of
        /// 1 and a 6 gets a self attack bonus of 1. Values 2 to 5 get no entry, and a scenario with
        /// NoDiceModificators ends with an empty dictionary.
        /// </summary>
        public void SetDiceActionEffectsToDefaultState(CampaignManager campaignManager, CombatData combatData)
        {
            combatData.DiceValueSpecialActionEffect.Clear();
            for (int i = 1; i <= 6; i++)
            {
                BaseActionEffect baseActionEffect = GetDefaultActionEffectForDiceValue(i, campaignManager, combatData);
                if (baseActionEffect != null)
                {
                    combatData.DiceValueSpecialActionEffect.Add(i, baseActionEffect);
                }
            }
        }

        /// <summary>
        /// Fills the list with every candidate target, keeps one picked uniformly at random, and
        /// passes that single entry through FilterByCementery. An empty candidate list makes the
        /// index lookup throw. A new Random is created on each call.
        /// </summary>
        public List<InteractionCoordinate> GetTargetsForRangeRandom(List<KindID> targetKindIds, ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData)
        {

            GetTargetsForRangeAll(targetKindIds, actionCoordinate, targetCoordinates, combatData);

            Random random = new Random();
            int i = random.Next(0, targetCoordinates.Count);
            InteractionCoordinate result = targetCoordinates[i];
            targetCoordinates.Clear();
            targetCoordinates.Add(result);
            return FilterByCementery(targetCoordinates, combatData);
        }

        /// <summary>
        /// Clears and refills the given list for the requested range, with the target kinds taken
        /// from the scope and stored in the shared s_KindIdsHelper. A range with no branch here
        /// returns the list empty.
        /// </summary>
        public List<InteractionCoordinate> GetEffectEntitiesTargets(ActionCoordinate actionCoordinate, ActionScopeType scope, ActionRangeType range, List<InteractionCoordinate> targets, CombatData combatData)
        {
            s_KindIdsHelper = GetDestinationKindDatasByActionScopeType(actionCoordinate.KindId, scope, combatData);
            targets.Clear();
            if (range == ActionRangeType.All)
            {
                GetTargetsForRangeAll(s_KindIdsHelper, actionCoordinate, targets, combatData);
            }
            else if (range == ActionRangeType.Self)
            {
                GetTargetsForRangeSelf(actionCoordinate, targets, combatData);
            }
            else if (range == ActionRangeType.Any || range == ActionRangeType.AnyBesidesSelf)
            {
                // Any and AnyBesidesSelf reuse the targets already chosen for the current action;
                // the kind and entity id lists are read in pairs by index, so the entity id list
                // must be at least as long as the kind list.
                for (int i = 0; i < combatData.CurrentKindIdActionTargets.Count; i++)
                {
                    targets.Add(new InteractionCoordinate(actionCoordinate.KindId, actionCoordinate.CombatEntityId, combatData.CurrentKindIdActionTargets[i], combatData.CurrentCombatEntityIdActionTargets[i]));
                }
            }
            else if (range == ActionRangeType.Random)
            {
                GetTargetsForRangeRandom(s_KindIdsHelper, actionCoordinate, targets, combatData);
            }
            else if (range == ActionRangeType.AllBesidesSelf)
            {
                GetTargetsForRangeAllBesidesSelf(s_KindIdsHelper, actionCoordinate, targets, combatData);
            }

            return targets;
        }

        /// <summary>
        /// Only dice values 1 and 6 have default effects; scenarios flagged NoDiceModificators get
        /// none at all.
        /// </summary>
        private BaseActionEffect GetDefaultActionEffectForDiceValue(int diceValue, CampaignManager campaignManager, CombatData combatData)
        {
            ScenarioData scenarioData = campaignManager.GetCurrentScenarioData();
            if(scenarioData.IsSetConfig(ScenarioConfig.NoDiceModificators))
            {
                return null;
            }

            if (diceValue == 1)
            {
                return new MedicActionEffect(ActionRangeType.Self, ActionScopeType.None, 1);
            }
            if (diceValue == 6)
            {
                return new StatsActionEffect(ActionRangeType.Self, ActionScopeType.None, 1, StatsActionType.Attack);
            }
            return null;
        }

        /// <summary>
        /// Scans every action activity in combat and adds the sum of the used dice to every sum
        /// requirement whose time type matches and whose source kind is sourcekindId. Null dice are
        /// skipped; e.g. dice 3 and 5 add 8 to each matching requirement. The returned coordinate
        /// points at the last match, or stays cleared when nothing matched.
        /// </summary>
        public ActionCoordinate AssignUsedDice(KindID sourcekindId, List<HBDDiceData> diceUsed, SumDiceSourceTimeType acceptedSourceTimeType, CombatData combatData)
        {
            ActionCoordinate result = new ActionCoordinate();
            result.Clear();
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                KindData kindData = combatData.KindDatas[i];
                for (int j = 0; j < kindData.CombatEntities.Count; j++)
                {
                    CombatEntityData combatEntityData = kindData.CombatEntities[j];
                    for (int k = 0; k < combatEntityData.Actions.Count; k++)
                    {
                        // Only CombatActionData has dice activities; other action types are
                        // skipped.
                        if (!(combatEntityData.Actions[k] is CombatActionData))
                            continue;

                        var combatActionData = combatEntityData.Actions[k] as CombatActionData;
                        for (int l = 0; l < combatActionData.Activities.Count; l++)
                        {
                            DiceActivator diceActivator = combatActionData.Activities[l].Activator;
                            for (int m = 0; m < diceActivator.DiceRequirements.Count; m++)
                            {
                                if (diceActivator.DiceRequirements[m] is SumDiceActivatorRequirement)
                                {
                                    var sumDiceActivatorRequirement = diceActivator.DiceRequirements[m] as SumDiceActivatorRequirement;
                                    if (sumDiceActivatorRequirement.DiceSourceTimeType != acceptedSourceTimeType)
                                        continue;
                                    // The requirement names its dice source kind by name, so it is
                                    // resolved to a KindID before comparing with the caller's
                                    // kind.
                                    KindID diceSourceKindID = combatData.KindIDForName(sumDiceActivatorRequirement.DiceSourceKindName);
                                    if (diceSourceKindID != sourcekindId)
                                        continue;
                                    // Each match creates a new coordinate, so a later match
                                    // overwrites an earlier one.
                                    result = new ActionCoordinate();
                                    result.KindId = kindData.KindID;
                                    result.CombatEntityId = combatEntityData.ID;
                                    result.ActionIndex = k;
                                    result.ActivityIndex = l;

                                    for (int n = 0; n < diceUsed.Count; n++)
                                    {
                                        if (diceUsed[n] != null)
                                        {
                                            sumDiceActivatorRequirement.CurrentSumValue += diceUsed[n].Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns each entity's RawId, not its ID.
        /// </summary>
        public List<string> GetAllKindEntitiesIds(KindID kindId, CombatData combatData)
        {
            KindData kindData = combatData.KindDataForID(kindId);
            return kindData.CombatEntities.Select(x => x.RawId).ToList();
        }

        /// <summary>
        /// The booty phase runs unless the current scenario sets NoBootyPhase.
        /// </summary>
        public bool IsBootyPhaseAvailable(CampaignManager campaignManager, CombatData combatData)
        {
            ScenarioData scenarioData = campaignManager.GetCurrentScenarioData();
            return !scenarioData.IsSetConfig(ScenarioConfig.NoBootyPhase);
        }

        /// <summary>
        /// Clears assigned dice kind by kind through the per-kind overload.
        /// </summary>
        public void ClearAllAssignedDice(CombatData combatData)
        {
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                ClearAllAssignedDice(combatData.KindDatas[i].KindID, combatData);
            }
        }
    }
}
