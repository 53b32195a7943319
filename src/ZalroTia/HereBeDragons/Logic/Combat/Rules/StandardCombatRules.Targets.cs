/*
 * Decides which combat entities can be targeted, which actions an entity may still activate, and
 * how queued salvos and area damage are resolved. Targeting is switched by adding or removing
 * NotTargetForEnemyModifier and setting SalvoForbidden, and only for entities that carry
 * ParticipateByActionModifier. Every target-gathering method skips entities with
 * NotTargetForEnemyModifier and then drops those in the cemetery. Salvo damage is the sum of
 * attacker Attack() values minus the target's Defence(), and the result is written to
 * CombatData.CombatLogInfos.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
public partial class StandardCombatRules : ICombatRules
{
 /// <summary>
 /// Makes a participate-by-action entity targetable again once the given activity is ready: removes
 /// every NotTargetForEnemyModifier and clears the salvo restriction. Entities without
 /// ParticipateByActionModifier, or with a not-ready activity, are left unchanged.
 /// </summary>
 protected void TurnOnTargetingWithParticipateByAction(CombatEntityData combatEntityData,
  BaseActivity activity)
 {
  if (!combatEntityData.BaseModifiers.Exists(x => x is ParticipateByActionModifier))
   return;

  if (!activity.IsReadyToExecute())
   return;

  combatEntityData.BaseModifiers.RemoveAll(x => x is NotTargetForEnemyModifier);
  combatEntityData.SalvoForbidden = SalvoForbiddenType.None;
 }

 protected void TurnOffTargetingWithParticipateByAction(CombatEntityData combatEntityData)
 {
  if (!combatEntityData.BaseModifiers.Exists(x => x is ParticipateByActionModifier))
   return;

  // The existence check keeps at most one NotTargetForEnemyModifier from being added here, however
  // often this is called.
  if (!combatEntityData.BaseModifiers.Exists(x => x is NotTargetForEnemyModifier))
   combatEntityData.BaseModifiers.Add(new NotTargetForEnemyModifier());

  combatEntityData.SalvoForbidden = SalvoForbiddenType.ParticipateByAction;
 }

 /// <summary>
 /// Applies the per-entity switch-off to every entity of one kind; entities without
 /// ParticipateByActionModifier are skipped by the overload.
 /// </summary>
 public void TurnOffTargetingWithParticipateByAction(KindID kindId, CombatData combatData)
 {
  var kindData = combatData.KindDataForID(kindId);
  for (var i = 0; i < kindData.CombatEntities.Count; i++)
   TurnOffTargetingWithParticipateByAction(kindData.CombatEntities[i]);
 }

 /// <summary>
 /// Sets IsActive on every entity of every kind, with no filtering by cemetery or modifiers.
 /// </summary>
 protected void ActivateAllCombatEntities(CombatData combatData)
 {
  for (var i = 0; i < combatData.KindDatas.Count; i++)
  {
   var kindData = combatData.KindDatas[i];
   for (var j = 0; j < kindData.CombatEntities.Count; j++) kindData.CombatEntities[j].IsActive = true;
  }
 }

 /// <summary>
 /// Works in place: filteredTargets is the same list as targets, so the caller's list loses its
 /// cemetery entries and the same list is returned. Iterating from the end keeps indices of
 /// unvisited items valid after each removal.
 /// </summary>
 private List<InteractionCoordinate> FilterByCementery(List<InteractionCoordinate> targets, CombatData combatData)
 {
  var filteredTargets = targets;
  {
   KindData kindData;
   for (var i = targets.Count - 1; i >= 0; i--)
   {
    kindData = combatData.KindDataForID(targets[i].DestinationKindId);
    if (combatData.IsInCementry(kindData.CombatEntityForId(targets[i].DestinationCombatId)))
     filteredTargets.Remove(targets[i]);
   }
  }

  targets = filteredTargets;
  return targets;
 }

 /// <summary>
 /// Unlike the coordinate overload, builds and returns a new list; the input list is not modified.
 /// </summary>
 private List<CombatEntityData> FilterByCementery(List<CombatEntityData> targets, CombatData combatData)
 {
  var filteredTargets = new List<CombatEntityData>();
  for (var i = 0; i < targets.Count; i++)
   if (!combatData.IsInCementry(targets[i]))
    filteredTargets.Add(targets[i]);

  targets = filteredTargets;
  return targets;
 }

 /// <summary>
 /// Returns one coordinate per CombatActionData whose activities are all not ready to execute;
 /// non-combat actions are skipped. When actionIdTargets is given it is cleared first and receives
 /// a matching id for each returned coordinate, in the same order.
 /// </summary>
 public List<ActionCoordinate> GetActionsPossibleForActivate(KindID kindId, CombatData combatData,
  List<string> actionIdTargets = null)
 {
  var actionCoordinates = new List<ActionCoordinate>();

  // One working coordinate is reused: its CombatEntityId and ActionIndex are overwritten per
  // entity and per action, and a new ActionCoordinate is built from it for each result.
  var actionCoordinate = new ActionCoordinate();
  actionCoordinate.KindId = kindId;
  var kindData = combatData.KindDataForID(kindId);
  var countActivitiesEnableToExecute = 0;
  if (actionIdTargets != null) actionIdTargets.Clear();

  for (var i = 0; i < kindData.CombatEntities.Count; i++)
  {
   var combatEntityData = kindData.CombatEntities[i];
   actionCoordinate.CombatEntityId = combatEntityData.ID;
   for (var j = 0; j < combatEntityData.Actions.Count; j++)
   {
    if (!(combatEntityData.Actions[j] is CombatActionData))
     continue;
    var combatActionData = combatEntityData.Actions[j] as CombatActionData;
    countActivitiesEnableToExecute = 0;
    actionCoordinate.ActionIndex = j;
    // The loop breaks on the first ready activity, so the counter only ever ends as 0 or 1.
    for (var k = 0; k < combatActionData.Activities.Count; k++)
     if (combatActionData.Activities[k].IsReadyToExecute())
     {
      countActivitiesEnableToExecute++;
      break;
     }

    if (countActivitiesEnableToExecute == 0)
    {
     if (actionIdTargets != null)
      actionIdTargets.Add(CombatActionId(combatEntityData, combatActionData));
     actionCoordinates.Add(new ActionCoordinate(actionCoordinate));
    }
   }
  }

  return actionCoordinates;
 }

 /// <summary>
 /// Appends to targetCoordinates without clearing it, so earlier contents are kept and also go
 /// through the cemetery filter. The source half of each coordinate is the acting entity from
 /// actionCoordinate.
 /// </summary>
 public List<InteractionCoordinate> GetTargetsForRangeAll(List<KindID> targetKindIds,
  ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData)
 {
  for (var i = 0; i < targetKindIds.Count; i++)
  {
   var kindData = combatData.KindDataForID(targetKindIds[i]);
   for (var j = 0; j < kindData.CombatEntities.Count; j++)
   {
    if (kindData.CombatEntities[j].BaseModifiers.Exists(x => x is NotTargetForEnemyModifier))
     continue;

    targetCoordinates.Add(new InteractionCoordinate(actionCoordinate.KindId, actionCoordinate.CombatEntityId,
     targetKindIds[i], kindData.CombatEntities[j].ID));
   }
  }

  return FilterByCementery(targetCoordinates, combatData);
 }

 /// <summary>
 /// Same as GetTargetsForRangeAll except the acting entity itself is skipped, matched by both kind
 /// id and entity ID.
 /// </summary>
 public List<InteractionCoordinate> GetTargetsForRangeAllBesidesSelf(List<KindID> targetKindIds,
  ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData)
 {
  for (var i = 0; i < targetKindIds.Count; i++)
  {
   var kindData = combatData.KindDataForID(targetKindIds[i]);
   for (var j = 0; j < kindData.CombatEntities.Count; j++)
   {
    if (targetKindIds[i] == actionCoordinate.KindId && actionCoordinate.CombatEntityId == kindData.CombatEntities[j].ID
    )
     continue;

    if (kindData.CombatEntities[j].BaseModifiers.Exists(x => x is NotTargetForEnemyModifier))
     continue;

    targetCoordinates.Add(new InteractionCoordinate(actionCoordinate.KindId, actionCoordinate.CombatEntityId,
     targetKindIds[i], kindData.CombatEntities[j].ID));
   }
  }

  return FilterByCementery(targetCoordinates, combatData);
 }

 /// <summary>
 /// Adds the acting entity as its own target without checking NotTargetForEnemyModifier; if the
 /// entity is in the cemetery the cemetery filter removes it again.
 /// </summary>
 public List<InteractionCoordinate> GetTargetsForRangeSelf(ActionCoordinate actionCoordinate,
  List<InteractionCoordinate> targetCoordinates, CombatData combatData)
 {
  targetCoordinates.Add(new InteractionCoordinate(actionCoordinate.KindId, actionCoordinate.CombatEntityId,
   actionCoordinate.KindId, actionCoordinate.CombatEntityId));
  return FilterByCementery(targetCoordinates, combatData);
 }

 /// <summary>
 /// Same selection as GetTargetsForRangeAllBesidesSelf: every listed kind, minus the acting entity,
 /// untargetable entities and the cemetery.
 /// </summary>
 public List<InteractionCoordinate> GetPotentialTargetsForRangeAnyBesidesSelf(List<KindID> targetKindIds,
  ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData)
 {
  for (var i = 0; i < targetKindIds.Count; i++)
  {
   var kindData = combatData.KindDataForID(targetKindIds[i]);
   for (var j = 0; j < kindData.CombatEntities.Count; j++)
   {
    if (targetKindIds[i] == actionCoordinate.KindId && actionCoordinate.CombatEntityId == kindData.CombatEntities[j].ID
    )
     continue;

    if (kindData.CombatEntities[j].BaseModifiers.Exists(x => x is NotTargetForEnemyModifier))
     continue;

    targetCoordinates.Add(new InteractionCoordinate(actionCoordinate.KindId, actionCoordinate.CombatEntityId,
     targetKindIds[i], kindData.CombatEntities[j].ID));
   }
  }

  return FilterByCementery(targetCoordinates, combatData);
 }

 /// <summary>
 /// Same selection as GetTargetsForRangeAll, appending to and filtering the given list in place.
 /// </summary>
 public List<InteractionCoordinate> GetPotentialTargetsForRangeAny(List<KindID> targetKindIds,
  ActionCoordinate actionCoordinate, List<InteractionCoordinate> targetCoordinates, CombatData combatData)
 {
  for (var i = 0; i < targetKindIds.Count; i++)
  {
   var kindData = combatData.KindDataForID(targetKindIds[i]);
   for (var j = 0; j < kindData.CombatEntities.Count; j++)
   {
    if (kindData.CombatEntities[j].BaseModifiers.Exists(x => x is NotTargetForEnemyModifier))
     continue;

    targetCoordinates.Add(new InteractionCoordinate(actionCoordinate.KindId, actionCoordinate.CombatEntityId,
     targetKindIds[i], kindData.CombatEntities[j].ID));
   }
  }

  return FilterByCementery(targetCoordinates, combatData);
 }

 /// <summary>
 /// Entity-based variant: the destination kinds come from the scope relative to the entity's own
 /// kind. A supplied targets list is cleared and filled, but the returned list is the new one built
 /// by the cemetery filter, so the supplied list can still hold cemetery entities.
 /// </summary>
 public List<CombatEntityData> GetPotentialTargetsForRangeAny(CombatEntityData combatEntityData,
  ActionRangeType range, ActionScopeType scope, CombatData combatData, List<CombatEntityData> targets = null)
 {
  if (targets == null)
   targets = new List<CombatEntityData>();
  else
   targets.Clear();
  // Stores the kind list in the static s_KindIdsHelper field, so the field keeps the last result
  // after the call.
  s_KindIdsHelper = GetDestinationKindDatasByActionScopeType(combatEntityData.KindOwner.KindID, scope, combatData);
  for (var i = 0; i < s_KindIdsHelper.Count; i++)
  {
   var kindData = combatData.KindDataForID(s_KindIdsHelper[i]);
   for (var j = 0; j < kindData.CombatEntities.Count; j++)
   {
    // Self is recognised by comparing GetEntityIndex() with the loop index j within the owner's
    // kind, and is only excluded for ActionRangeType.AnyBesidesSelf.
    if (combatEntityData.GetEntityIndex() == j && s_KindIdsHelper[i] == combatEntityData.KindOwner.KindID &&
        range == ActionRangeType.AnyBesidesSelf)
     continue;

    if (kindData.CombatEntities[j].BaseModifiers.Exists(x => x is NotTargetForEnemyModifier))
     continue;

    targets.Add(kindData.CombatEntities[j]);
   }
  }

  return FilterByCementery(targets, combatData);
 }

 /// <summary>
 /// An entity qualifies for healing only when it is below maximal health and not stunned; an entity
 /// at full health never qualifies.
 /// </summary>
 public bool IsEntityForHeal(CombatEntityData combatEntityData)
 {
  return combatEntityData.Health.CurrentHealth < combatEntityData.Health.MaximalHealth &&
         !combatEntityData.BaseModifiers.Exists(x => x is StunnedModifier);
 }

 /// <summary>
 /// Scans one kind without a cemetery filter, keeping list order.
 /// </summary>
 public List<CombatEntityData> GetEntitiesTargetsForHeal(KindID kindId, CombatData combatData)
 {
  var targets = new List<CombatEntityData>();
  var kindData = combatData.KindDataForID(kindId);
  for (var i = 0; i < kindData.CombatEntities.Count; i++)
  {
   var entityData = kindData.CombatEntities[i];
   if (!IsEntityForHeal(entityData))
    continue;
   targets.Add(kindData.CombatEntities[i]);
  }

  return targets;
 }

 /// <summary>
 /// Predicts damage if the current source joins the salvos already queued on the potential target.
 /// Example: queued attackers with Attack 3 and 4, current source 5, target Defence 6 gives 3 + 4 +
 /// 5 - 6 = 6. The result is not clamped and can be negative.
 /// </summary>
 public int GetSalvoDamage(CombatEntityData potencialTargetCombatEntiity, CombatEntityData currentSourceCombatEntity,
  CombatData combatData)
 {
  KindData kindData;
  CombatEntityData tmpCombatEntityData;
  KindData kindDataSource;
  CombatEntityData tmpCombatEntityDataSource;
  var totalDamage = 0;
  for (var i = 0; i < combatData.Salvos.Count; i++)
  {
   kindData = combatData.KindDataForID(combatData.Salvos[i].DestinationKindId);
   tmpCombatEntityData = kindData.CombatEntityForId(combatData.Salvos[i].DestinationCombatId);

   // A queued salvo counts when its destination kind is the same KindData instance as the target's
   // owner and the entity IDs match.
   if (kindData == potencialTargetCombatEntiity.KindOwner &&
       tmpCombatEntityData.ID == potencialTargetCombatEntiity.ID)
   {
    kindDataSource = combatData.KindDataForID(combatData.Salvos[i].SourceKindId);
    tmpCombatEntityDataSource = kindDataSource.CombatEntityForId(combatData.Salvos[i].SourceCombatId);

    totalDamage += tmpCombatEntityDataSource.Attack();
   }
  }

  return totalDamage + currentSourceCombatEntity.Attack() - potencialTargetCombatEntiity.Defence();
 }

 /// <summary>
 /// Resolves the salvos from fromSalvoIndex to toSalvoIndex inclusive as one combined hit;
 /// fromSalvoIndex must not exceed toSalvoIndex, or destinationCoordinate stays null. Example:
 /// indices 2 to 4 combine three salvos, and GetRange logs 4 - 2 + 1 = 3 entries.
 /// </summary>
 public void Salvo(int fromSalvoIndex, int toSalvoIndex, CombatData combatData)
 {
  InteractionCoordinate destinationCoordinate = null;
  var totalAttack = 0;
  var attackModifierValue = 0;
  var hitCoordinates = new List<HitCoordinate>();
  for (var i = fromSalvoIndex; i <= toSalvoIndex; i++)
  {
   destinationCoordinate = combatData.Salvos[i];
   hitCoordinates.Add(new HitCoordinate(destinationCoordinate.SourceKindId, destinationCoordinate.SourceCombatId));
   var kindData = combatData.KindDataForID(destinationCoordinate.SourceKindId);
   var attackerCombatEntity = kindData.CombatEntityForId(destinationCoordinate.SourceCombatId);

   // Assigned rather than summed, so the logged modifier value is the last attacker's in the
   // range.
   attackModifierValue = attackerCombatEntity.GetAllAttackSalvoModifiersValue();
   totalAttack += attackerCombatEntity.Attack();
  }

  // The target is taken from the last salvo in the range.
  var kindDataTarget = combatData.KindDataForID(destinationCoordinate.DestinationKindId);
  var targetCombatEntity = kindDataTarget.CombatEntityForId(destinationCoordinate.DestinationCombatId);

  var damage = totalAttack - targetCombatEntity.Defence();
  DamageCore(new HitCoordinate(destinationCoordinate.DestinationKindId, destinationCoordinate.DestinationCombatId),
   hitCoordinates, damage, combatData);
  var salvoCombatLogInfo = new SalvoCombatLogInfo(combatData.Salvos.GetRange(fromSalvoIndex, toSalvoIndex - fromSalvoIndex + 1),
   totalAttack, attackModifierValue, targetCombatEntity.Defence(), damage);
  combatData.CombatLogInfos.Add(salvoCombatLogInfo);
 }

 /// <summary>
 /// Replaces the combat log with a single DamageCombatLogInfo, then hits every entity of the
 /// destination kind with the same damage from the single source. No targetability or cemetery
 /// check is made here.
 /// </summary>
 public void DamageAll(InteractionCoordinate interactionCoordinate, int damages, CombatData combatData)
 {
  combatData.CombatLogInfos.Clear();
  var damageCombatLogInfo = new DamageCombatLogInfo(damages);
  combatData.CombatLogInfos.Add(damageCombatLogInfo);
  // Once we selected a initial target we transform to an all
  var kindData = combatData.KindDataForID(interactionCoordinate.DestinationKindId);
  for (var i = 0; i < kindData.CombatEntities.Count; i++)
  {
   // Rewrites DestinationCombatId on the passed coordinate, so the caller's object ends up
   // pointing at the kind's last entity.
   interactionCoordinate.DestinationCombatId = kindData.CombatEntities[i].ID;
   damageCombatLogInfo.AddCoordinate(interactionCoordinate);
   DamageCore(new HitCoordinate(interactionCoordinate.DestinationKindId, interactionCoordinate.DestinationCombatId),
    new List<HitCoordinate> { new HitCoordinate(interactionCoordinate.SourceKindId, interactionCoordinate.SourceCombatId) }, damages, combatData);
  }
 }

 /// <summary>
 /// Classifies the relation between two kinds. An environment source treats mankind as Enemy and
 /// monsters as Ally. Same-type pairs of mankind or monsters are Ally, mixed pairs are Enemy, and
 /// any other pair is None.
 /// </summary>
 public ActionScopeType GetScopeNameForKindId(KindID sourceKindId, KindID destinationKindId, CombatData combatData)
 {
  var sourceKindData = combatData.KindDataForID(sourceKindId);
  var destinationKindData = combatData.KindDataForID(destinationKindId);
  if (sourceKindData is EnvironmentKindData)
  {
   if (destinationKindData is MankindData)
    return ActionScopeType.Enemy;

   if (destinationKindData is MonsterKindData)
    return ActionScopeType.Ally;

   return ActionScopeType.None;
  }

  if (sourceKindData is MankindData && destinationKindData is MankindData ||
      sourceKindData is MonsterKindData && destinationKindData is MonsterKindData)
   return ActionScopeType.Ally;

  if (sourceKindData is MankindData && destinationKindData is MonsterKindData ||
      sourceKindData is MonsterKindData && destinationKindData is MankindData)
   return ActionScopeType.Enemy;

  return ActionScopeType.None;
 }

 /// <summary>
 /// Maps a scope to destination kind ids in KindDatas order. Enemy yields exactly one id and Ally
 /// yields one id. A scope not handled here returns an empty list.
 /// </summary>
 public List<KindID> GetDestinationKindDatasByActionScopeType(KindID sourceKindID, ActionScopeType scope,
  CombatData combatData)
 {
  var targetKindIds = new List<KindID>();
  if (scope == ActionScopeType.Enemy)
  {
   targetKindIds.Add(GetEnemyTargetKindID(sourceKindID, combatData));
  }
  else if (scope == ActionScopeType.Ally)
  {
   var kindData = combatData.KindDataForID(sourceKindID);
   // An environment's allies are the first monster kind found in KindDatas.
   if (kindData is EnvironmentKindData)
    targetKindIds.Add(combatData.KindDatas.Find(x => x is MonsterKindData).KindID);
   else
    targetKindIds.Add(sourceKindID);
  }
  else if (scope == ActionScopeType.All)
  {
   targetKindIds = combatData.KindDatas.Select(x => x.KindID).ToList();
  }
  else if (scope == ActionScopeType.AllBesidesKindOwner)
  {
   targetKindIds = GetAllEnemyTargetKindIDBesideSelf(sourceKindID, combatData);
  }
  else if (scope == ActionScopeType.AllBesidesEnvironments)
  {
   targetKindIds = combatData.KindDatas.FindAll(x => !(x is EnvironmentKindData)).Select(x => x.KindID).ToList();
  }
  else if (scope == ActionScopeType.Mankind)
  {
   targetKindIds = combatData.KindDatas.FindAll(x => x is MankindData).Select(x => x.KindID).ToList();
  }
  else if (scope == ActionScopeType.Monsterkind)
  {
   targetKindIds = combatData.KindDatas.FindAll(x => x is MonsterKindData).Select(x => x.KindID).ToList();
  }

  return targetKindIds;
 }
}
}
