/*
 * Declares the contract for combat rules and holds no logic of its own. Most members take a
 * CombatData argument, and changes to combat state flow through that object. A few take none: the
 * parameterless integer getters, both ExtractCombatActionId overloads,
 * ClearActionEffectSalvoModifiersEffect and the integer GetInitiativeValue overload. The members
 * cover combat and turn setup, dice assignment, damage and healing, status effects, booty and
 * initiative. The interface itself fixes no call order, so any sequence between members is up to
 * the callers.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    /// <summary>
    /// Interface members carry no access modifier because they are public by default, so an
    /// implementing class must declare each of them public.
    /// </summary>
    public interface ICombatRules
    {
        /// <summary>
        /// Receives only a kind and the combat state, so its answer can come only from what
        /// CombatData holds.
        /// </summary>
        bool IsAnyActionToExecute(KindID kindId, CombatData combatData);

        /// <summary>
        /// This is the only setup member that also receives a CampaignManager, so campaign data is
        /// available to it. The turn setup members below take CombatData alone.
        /// </summary>
        void SetupCombat(CampaignManager campaignManager, CombatData combatData);

        // begin turn
        void SetupBeginTurn(CombatData combatData);
        void SetupEndTurn(CombatData combatData);
        void FinishCombat(CombatData combatData);

        /// <summary>
        /// Whether combat is finished and whether it is won are separate queries, so a caller that
        /// needs both makes two calls.
        /// </summary>
        bool IsCombatFinished(CombatData combatData);
        bool IsCombatWin(CombatData combatData);

        /// <summary>
        /// Unlike the other outcome queries here, this one also receives the CampaignManager.
        /// </summary>
        bool IsTraitorWin(CombatData combatData, CampaignManager campaignManager);

        /// <summary>
        /// Returns the kind itself rather than a flag, so the caller learns which side won.
        /// </summary>
        KindID KindIdWinner(CombatData combatData);
        bool IsKindLastAtInitiativeLine(KindID kindId, CombatData combatData);

        KindID NextKindId(KindID kindId, CombatData combatData);

        /// <summary>
        /// This and the two neighbouring next-kind queries share one shape, a starting kind plus
        /// combat state, and return a KindID.
        /// </summary>
        KindID NextKindIdForCombatKinds(KindID kindId, CombatData combatData);

        KindID NextKindIdForEnvironmentKinds(KindID kindId, CombatData combatData);

        /// <summary>
        /// Unlike the NextKindId members, it takes no starting kind, so its result depends only on
        /// CombatData.
        /// </summary>
        KindID LastKindIdForCombatKinds(CombatData combatData);

        void ApplyBeginTurnEffects(CombatData combatData);
        void ApplyEndTurnEffects(CombatData combatData);
        void ApplyNewInitiative(CombatData combatData);

        /// <summary>
        /// Returns nothing, so any count it sets must be written into CombatData.
        /// </summary>
        void SetAssignDiceCount(CombatData combatData);

        bool IsBootyPhaseAvailable(CampaignManager campaignManager, CombatData combatData);

        bool IsAssignDicePossible(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData);
        /// <summary>
        /// The general check and the action and stats checks all take a source and a destination
        /// DiceCoordinate. The pool and environment checks instead identify the destination by a
        /// DiceSlotType or an EnvironmentKindData.
        /// </summary>
        bool IsAssignDiceForActionPossible(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData);
        bool IsAssignDiceForStatsPossible(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData);
        bool IsAssignDiceForPoolPossible(KindID kindId, DiceSlotType diceSlotType, CombatData combatData);
        bool IsAssignDiceForEnvironmentPossible(KindID kindId, EnvironmentKindData environmentKindData, CombatData combatData);

        bool IsEndAssignAvailable(KindID kindId, CombatData combatData);

        List<DiceSlotType> PossibleDiceSlotTypeSourcesToAssign(KindID kindId, CombatData combatData);

        List<DiceCoordinate> PossibleDiceCoordinatesToAssign(KindID kindId, DiceCoordinate source, CombatData combatData);

        /// <summary>
        /// Unlike PossibleDiceCoordinatesToAssign, it also takes an integer valueToAdd alongside
        /// the source coordinate.
        /// </summary>
        List<DiceCoordinate> ActionDiceCoordinatesToExecute(KindID kindId, DiceCoordinate source, int valueToAdd, CombatData combatData);

        /// <summary>
        /// Its parameters match IsAssignDicePossible, so a caller can run the check and then the
        /// move with the same arguments. Nothing in the interface forces the check to come first.
        /// </summary>
        void AssignDice(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData);

        void ClearAllAssignedDice(CombatData combatData);

        /// <summary>
        /// This overload limits the clearing to one kind, while the overload above takes only the
        /// combat state.
        /// </summary>
        void ClearAllAssignedDice(KindID kindId, CombatData combatData);

        void SetActionCoordinatesForForceActivation(ActionCoordinate actionCoordinate, CombatData combatData);

        /// <summary>
        /// The targets parameter is optional and becomes null when a caller omits it.
        /// </summary>
        List<ActionCoordinate> GetActionsPossibleForActivate(KindID kindId, CombatData combatData, List<string> targets = null);

        /// <summary>
        /// Both command-point target queries share this optional targets list, which defaults to
        /// null.
        /// </summary>
        List<OperationInAssignDiceType> GetActiveTargetsForCommandPoints(KindID kindId, CombatData combatData, List<OperationInAssignDiceType> targets = null);
        List<OperationInAssignDiceType> GetTargetsForCommandPoints(KindID kindId, CombatData combatData, List<OperationInAssignDiceType> targets = null);

        CommandPointsAbilityData CPAbilityForOperationInAssingDiceType(KindID kindId, OperationInAssignDiceType operationInAssignDiceType, CombatData combatData);

        // salvo
        int GetSalvoDamage(CombatEntityData potencialTargetCombatEntiity, CombatEntityData currentSourceCombatEntity, CombatData combatData);
        /// <summary>
        /// The salvo to run is given as a pair of integer indices, fromSalvoIndex and toSalvoIndex,
        /// rather than as entities.
        /// </summary>
        void Salvo(int fromSalvoIndex, int toSalvoIndex, CombatData combatData);

        void HealAllEntitiesBootyPhase(InteractionCoordinate interactionCoordinate, CampaignManager campaignManager, CombatData combatData);

        void HealAll(InteractionCoordinate interactionCoordinate, int healValue, CombatData combatData);

        void DamageAll(InteractionCoordinate interactionCoordinate, int damages, CombatData combatData);

        void DamageOne(InteractionCoordinate interactionCoordinate, int damages, CombatData combatData);

        /// <summary>
        /// It returns an integer built from the requested amount for one entity, named by kind and
        /// entity id, instead of changing state. Heal below addresses its target by
        /// InteractionCoordinate instead.
        /// </summary>
        int PossibleHealthToAdd(int healthToAdd, KindID kindId, string combatEntityId, CombatData combatData);

        void Heal(InteractionCoordinate interactionCoordinate, int healthToAdd, CombatData combatData);

        void KillAllAndHealMyself(KindID kindId, string combatEntityId, CombatEntityType targetEntityType, bool isHealByKill, CombatData combatData);

        /// <summary>
        /// Besides the bool result, it hands back the spawned entity through an out parameter. As
        /// with any C# out parameter, every return path must assign it, including those that return
        /// false.
        /// </summary>
        bool AddCombatEntity(KindID kindId, string spawnCombatEntityID, CombatEntityDataFactory combatEntityDataFactory, CombatBoardFactory combatBoardFactory, CombatData combatData, ScenarioData scenarioData, out CombatEntityData spawnedCombatEntityData);

        void AddCombatEntityFromCementary(CombatData combatData, CemeteryEntityData cemeteryEntityData);

        void RemoveAllModifierEffects(InteractionCoordinate interactionCoordinate, CombatData combatData);

        // ActionResolveHitCondition
        List<Hit> ResolveHits(List<Hit> deadList, List<Hit> stunnedList, CombatData combatData);
        /// <summary>
        /// This method and RemoveInstantlyStunnedActions both take an instantlyStunnedActions list,
        /// so one list object can be passed from the first call to the second.
        /// </summary>
        void ResolveStunnedHits(CombatActionDataFactory combatActionDataFactory, List<Hit> stunnedList, List<ActionCoordinate> instantlyStunnedActions, CombatData combatData);
        void RemoveInstantlyStunnedActions(List<ActionCoordinate> instantlyStunnedActions, CombatData combatData);

        void ApplyStunnedEndBeginning(ActionCoordinate actionCoordinate, CombatData combatData);
        /// <summary>
        /// This finishing step also needs a CombatEntityDataFactory, which the beginning step does
        /// not take.
        /// </summary>
        void ApplyStunnedEndFinishing(ActionCoordinate actionCoordinate, CombatEntityDataFactory combatEntityDataFactory, CombatData combatData);

        void ResolveHeals(CombatData combatData);

        void ApplySuperBurn(KindID kindId, int count, CombatData combatData);
        void ApplyBurn(ActionCoordinate actionCoordinate, CombatData combatData);

        void ApplyDiceRemove(ActionCoordinate sourceActionCoordinate, KindID kindIdActionTarget, string combatEntityActionTarget, DiceRemoveActionEffect diceRemoveActionEffect, List<DiceCoordinate> diceCoordinateList, CombatData combatData);
        void RemoveDice(DiceCoordinate source, CombatData combatData);

        bool AddPinDown(ActionCoordinate sourceActionCoordinate, PinDownActionEffect pinDownActionEffect, KindID kindIdActionTarget, string combatEntityActionTarget, CombatData combatData);
        void ApplyPinDown(KindID kindId, CombatData combatData);
        /// <summary>
        /// Takes a list of entity ids and returns a list of strings rather than acting silently.
        /// </summary>
        List<string> RemovePinDown(KindID kindId, List<string> combatEntityIds, CombatData combatData);

        void AddSalvoModifierToAll(List<KindID> targetKindIds, int modifierValue, StatsActionType statsActionType, ModifierSourceType modifierType, CombatData combatData);
        /// <summary>
        /// The result is a nullable bool, so there are three outcomes: true, false and null.
        /// Callers must handle null, for example by comparing with true.
        /// </summary>
        bool? AddSalvoModifierToEntity(KindID kindId, string combatEntityId, int modifierValue, StatsActionType statsActionType, ModifierSourceType modifierType, CombatData combatData);

        void TurnOffTargetingWithParticipateByAction(KindID kindId, CombatData combatData);

        void RerollDiceByCommandPoints(KindID kindId, int diceIndex, HBDDiceData hbdDiceData, CombatData combatData);
        
        void RevalueDiceByCommandPoints(KindID kindId, int diceIndex, HBDDiceData hbdDiceData, bool isIncrease, CombatData combatData);

        void HealByCommandPoints(InteractionCoordinate interactionCoordinate, CombatData combatData);

        void ExecuteActionByCommandPoints(ActionCoordinate actionCoordinate, CombatData combatData);

        void PreparingAssignBooty(KindID kindId, CombatData combatData);
        void HealByBootyPhase(DiceCoordinate source, InteractionCoordinate interactionCoordinate, CampaignManager campaignManager, CombatData combatData);

        bool IsAddDiceToChestPossible(DiceCoordinate source, DiceCoordinate destination, CombatData combatData);
        void AddDiceToChest(DiceCoordinate source, DiceCoordinate destination, CombatData combatData);

        KindID KindIdForAssignDiceForOffering(KindID kindId, CombatData combatData);
        bool IsOfferingFulfil(KindID environmentKindId, CombatData combatData);

        Dictionary<int, BaseActionEffect> GetAllActionEffecAndConditionValue(CombatEntityData combatEntityData, CombatData combatData);
        List<BaseActionEffect> GetActionEffectByConditionValue(CombatEntityData combatEntityData, int conditionEffectValue, ActionCoordinate actionCoordinate, CombatData combatData);

        bool IsLackOfOfferingSituation(KindID kindId, CombatData combatData);

        void ClearActivatorIfAllDiceAssigned(KindID kindId, CombatData combatData);

        // poison
        void AddPoison(KindID destinationKindId, string destinationEntityId, int poisonDamages, int poisonDuration, CombatData combatData);
        void AddPoisonToAll(KindID currentKindIdActionTarget, int poisonDamages, int poisonDuration, CombatData combatData);
        bool InAnySkillEffectToApply(KindID kindId, CombatData combatData);
        /// <summary>
        /// Both expiry methods take a list of ids to process and a list of expired ids, and return
        /// a list of strings. Because List is a reference type, an implementation can also change
        /// the lists that are passed in.
        /// </summary>
        List<string> ExpireBleeding(KindID currentKindIdActionTarget, List<string> combatEntityIdsToProcess, List<string> combatEntityIdExpired, CombatData combatData);
        List<string> ExpirePoison(KindID currentKindIdActionTarget, List<string> combatEntityIdsToProcess, List<string> combatEntityIdExpired, CombatData combatData);
        void AddSeducePoisonEffect(KindID currentKindIdActionTarget, string currentCombatEntityIdActionTarget, int poisonDamages, int poisonDuration, CombatData combatData);
        bool ApplyPoison(KindID currentKindIdActionTarget, CombatData combatData);
        bool RemoveSeduceEffect(KindID currentKindIdActionTarget, string currentCombatEntityId, int currentActionIndex, CombatData combatData);
        bool AddSeduceEffect(KindID currentKindIdActionTarget, string currentCombatEntityIdActionTarget, CombatActionData removeSeduceCombatActionData, CombatData combatData);
        void ApplySeduceEffect(KindID currentKindIdActionTarget, CombatData combatData);

        /// <summary>
        /// Returns nothing, so any results must go into the supplied dictionary, which maps each
        /// kind to a list of entity types, or into CombatData.
        /// </summary>
        void GetLifeLinkDatas(Dictionary<KindID, List<CombatEntityType>> entitiesForTypeAndKind, CombatData combatData);
        void HealByLifeLink(KindID kindId, CombatEntityType combatEntityType, CombatData combatData);
        void AddBleeding(KindID destinationKindId, string destinationEntityId, CombatData combatData);

        void GetSwarmDatas(Dictionary<KindID, List<CombatEntityType>> entitiesForTypeAndKind, CombatData combatData);
        void HealBySwarm(KindID kindId, CombatEntityType combatEntityType, CombatData combatData);

        /// <summary>
        /// Takes the normal hits and the bleeding hits as separate lists and returns a single list
        /// of Hit.
        /// </summary>
        List<Hit> ApplyBleedingHits(List<Hit> hits, List<Hit> bleedingHits, CombatData combatData);
        void SetTargetForEnemyEffect(KindID destinationKindId, string destinationEntityId, bool newValue, CombatData combatData);

        List<KindID> GetAllEnemyTargetKindIDBesideSelf(KindID sourceKindId, CombatData combatData);
        KindID GetEnemyTargetKindID(KindID sourceKindId, CombatData combatData);

        // global score values
        int BurnDamages();
        /// <summary>
        /// These global values take no arguments, so they cannot depend on any particular combat
        /// state.
        /// </summary>
        int SuperBurnDamages();

        int CommandPointsPerKill();
        int HealByCommandPointsIncrease();
        int AddDiceToChestCommandPointsCost();
        int AssignDiceFromChestCommandPointsCost();

        int HealByResurrectionIncrease();
        /// <summary>
        /// Unlike the global values above, both booty heal amounts depend on a given entity and on
        /// the CampaignManager.
        /// </summary>
        int AutomaticHealByBootyPhaseIncrease(CombatEntityData combatEntityData, CampaignManager campaignManager);
        int HealByBootyPhaseIncrease(CombatEntityData combatEntityData, CampaignManager campaignManager);
        string CombatActionId(CombatEntityData combatEntityData, BaseAction action);
        /// <summary>
        /// Both overloads split an action id string through out parameters. This one also needs
        /// KindData and yields an integer action index, while the other yields the action name as a
        /// string.
        /// </summary>
        void ExtractCombatActionId(KindData kindData, string combatActionId, out string combatEntityId, out int combatActionIndex);
        void ExtractCombatActionId(string combatActionId, out string combatEntityId, out string combatActionName);

        int GetSalvosCount(KindData kindData, CombatData combatData);
        /// <summary>
        /// Returns an entity id and also reports a SalvoStateType through an out parameter, which
        /// every return path must assign.
        /// </summary>
        string GetCurrentSalvoEntityId(KindData kindData, string currentCombatEntityIdSalvo, out SalvoStateType salvoStateType, CombatData combatData);

        void AddDiceToPending(int diceValue, int diceCount, HBDDiceDataFactory hbdDiceDataFactory, CombatData combatData);

        /// <summary>
        /// Rolled values arrive as an int array, together with the factory used to build dice data,
        /// so this member does no rolling itself.
        /// </summary>
        void AddDiceToFreeDicePool(int[] rolledDiceValues, HBDDiceDataFactory hbdDiceDataFactory, CombatData combatData);

        /// <summary>
        /// Returns how many dice to roll. The rolled values can then be passed to
        /// AddDiceToFreeDicePool.
        /// </summary>
        int GetDiceCountToRollForFreeDicePool(CombatData combatData);

        void IncreaseChestDiceCountForBootyPhase(KindID kindId, CampaignManager campaignManager, CombatData combatData);
        
        void SetupBootyPrizes(KindID kindId, CombatData combatData);

        void MakeNextBootyPrizeUnavailable(KindID kindId, CombatData combatData);

        void ApplyBootyPrizes(KindID kindId, CampaignManager campaignManager, CombatData combatData);

        void ClearAllSalvoModifiersEffect(CombatData combatData);
        /// <summary>
        /// Takes only an entity and no CombatData, so it can affect only that entity's data.
        /// </summary>
        void ClearActionEffectSalvoModifiersEffect(CombatEntityData combatEntityData);
        
        void SetSalvoAvailabilityForKind(List<KindID> targetKindIds, SalvoForbiddenType salvoForbiddenValue, CombatData combatData);

        void ModifyPhaseRandomImpactActivatorRequirements(KindID environmentKindId, int combatEntityIndex, bool isSalvoThisTurnSkiped, CombatData combatData);

        /// <summary>
        /// The resetData parameter is optional and is true when a caller omits it.
        /// </summary>
        List<BaseActionEffect> GetActionEffectsForFulfiledDiceRequirement(CombatEntityData combatEntityData, ActionCoordinate actionCoordinate, CombatData combatData, bool resetData = true);

        bool IsEveryTurnImpactEnvironmentActionToExecuteExists(KindID kindId, CombatData combatData);

        void AddDiceActionEffect(int diceValue, BaseActionEffect actionEffect, CombatData combatData);
        void SetDiceActionEffectsToDefaultState(CampaignManager campaignManager, CombatData combatData);

        /// <summary>
        /// Returns the ActionCoordinate found for the dice that were used, filtered by the accepted
        /// SumDiceSourceTimeType.
        /// </summary>
        ActionCoordinate AssignUsedDice(KindID sourcekindId, List<HBDDiceData> diceUsed, SumDiceSourceTimeType acceptedSourceTimeType, CombatData combatData);

        List<string> GetAllKindEntitiesIds(KindID kindId, CombatData combatData);

        /// <summary>
        /// The result maps each changed DiceCoordinate to an integer, so callers can look up the
        /// outcome per die.
        /// </summary>
        Dictionary<DiceCoordinate, int> ChangeAllDiceValues(List<InteractionCoordinate> targets, int diceValueToAdd, CombatData combatData);

        void UpdateTurnActionCondition(CombatData combatData);

        List<KindID> GetDestinationKindDatasByActionScopeType(KindID sourceKindID, ActionScopeType scope, CombatData combatData);
        List<InteractionCoordinate> GetTargetsForRangeSelf(ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData);
        List<InteractionCoordinate> GetTargetsForRangeAllBesidesSelf(List<KindID> targetKindIds, ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData);
        List<InteractionCoordinate> GetTargetsForRangeAll(List<KindID> targetKindIds, ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData);
        List<InteractionCoordinate> GetTargetsForRangeRandom(List<KindID> targetKindIds, ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData);
        List<InteractionCoordinate> GetPotentialTargetsForRangeAnyBesidesSelf(List<KindID> targetKindIds, ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData);
        List<InteractionCoordinate> GetPotentialTargetsForRangeAny(List<KindID> targetKindIds, ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData);
        /// <summary>
        /// This overload works on entities instead of coordinates: it takes the source entity,
        /// range and scope, returns entity data, and has an optional targets list that defaults to
        /// null.
        /// </summary>
        List<CombatEntityData> GetPotentialTargetsForRangeAny(CombatEntityData combatEntityData, ActionRangeType range, ActionScopeType scope, CombatData combatData, List<CombatEntityData> targets = null);

        bool IsEntityForHeal(CombatEntityData combatEntityData);
        List<CombatEntityData> GetEntitiesTargetsForHeal(KindID destinationKindId, CombatData combatData);
        List<InteractionCoordinate> GetEffectEntitiesTargets(ActionCoordinate actionCoordinate, ActionScopeType scope, ActionRangeType range, List<InteractionCoordinate> targets, CombatData combatData);

        ActionScopeType GetScopeNameForKindId(KindID sourceKindId, KindID destinationKindId, CombatData combatData);
        void MoveToCementary(KindID kindId, string entityId, CombatData combtaData);
        /// <summary>
        /// Handles a whole dead list, while MoveToCementary above takes a single entity by kind and
        /// id.
        /// </summary>
        void KillEntities(List<Hit> deadList, CombatData combtaData);
        int GetNumberOfCommandPointsByKilling(List<Hit> deadList, CombatData combatData);
        int GetNumberOfIncreaseCommandPointsByTime(CombatData combatData);
        /// <summary>
        /// Takes a ready-made integer, so the amounts from the two command-point queries above can
        /// be passed straight in.
        /// </summary>
        void IncreaseCommandPoints(int increaseValue, CombatData combatData);
        BaseActionEffect GetActionEffectByActionCoordinate(ActionCoordinate actionCoordinate, CombatData combatData);
        /// <summary>
        /// Returns how many effects an action coordinate has, while the member above returns a
        /// single effect for it.
        /// </summary>
        int GetActionEffectsCountByActionCoordinate(ActionCoordinate actionCoordinate, CombatData combatData);
        List<ActionCoordinate> GetKillActionConditionCoordinates(List<Hit> deadList, CombatData combatData);
        List<ActionCoordinate> GetHitActionConditionCoordinates(List<Hit> hitList, CombatData combatData);

        /// <summary>
        /// Receives the dice sum from the caller as an integer instead of reading it from the
        /// combat state.
        /// </summary>
        bool HasInitiative(int currentDiceSum, KindID kindId, CombatData combatData);
        int GetInitiativeValue(CombatData combatData);
        int GetAllDiceInCurrentTurnSum(CombatData combatData);
        /// <summary>
        /// This overload derives initiative from a free dice pool sum alone, with no CombatData.
        /// The other overload reads only the combat state.
        /// </summary>
        int GetInitiativeValue(int diceSumOnFreeDicePool);
    }
}
