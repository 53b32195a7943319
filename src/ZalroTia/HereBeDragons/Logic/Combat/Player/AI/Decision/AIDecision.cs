/*
 * Chooses moves for a computer-controlled kind in combat, reading the combat state and rules
 * through the injected CombatFsm. ChooseOperationInAssignDiceType decides whether to stop
 * assigning dice. ChooseDiceToAssign picks a random legal source and destination, steering away
 * from self-heals on entities already at full health. The target choosers write their pick into
 * the InteractionCoordinate they are given: medic targets go to the lowest-health entity the rules
 * allow healing, and attack targets minimise a value function, with ties broken at random. The
 * scratch collections are static, so all instances share them, and each call rebuilds the one it
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.AI;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision
{
  public class AIDecision
  {
    [Inject]
    private CombatFsm _combatFsm;

    /// <summary>
    /// Maps each candidate source dice to its legal destinations; ChooseDiceToAssign clears and
    /// refills it.
    /// </summary>
    private static Dictionary<DiceCoordinate, List<DiceCoordinate>> s_sourceToDestinations = new Dictionary<DiceCoordinate, List<DiceCoordinate>>();
    /// <summary>
    /// Holds the attack candidates tied for the lowest value; ChooseAttackTarget clears it at its
    /// start.
    /// </summary>
    private static List<CombatEntityData> s_combatEntityDataHelper = new List<CombatEntityData>();
    /// <summary>
    /// Replaced, not filled, by the list the rules return for an action scope, so after each target
    /// choice it refers to that list.
    /// </summary>
    private static List<KindID> s_KindIdsHelper = new List<KindID>();

    public CombatData GetCombatData() => _combatFsm.CombatData;

    public ICombatRules GetCombatRules() => _combatFsm.CombatRules;

    public OperationInAssignDiceType ChooseOperationInAssignDiceType()
    {
      // The AI ends assignment as soon as the rules permit it, without weighing the dice still
      // free.
      if (GetCombatRules().IsEndAssignAvailable(GetCombatData().CurrentKindID, GetCombatData()))
      {
        return OperationInAssignDiceType.End;
      }

      return OperationInAssignDiceType.AssignDice;
    }

    public void ChooseDiceToAssign(KindData kindData, ref DiceCoordinate source, ref DiceCoordinate destination)
    {
      // Entries from the previous call must be removed, since the random pick below draws from
      // every key.
      s_sourceToDestinations.Clear();
      List<DiceSlotType> possibleSources = _combatFsm.CombatRules.PossibleDiceSlotTypeSourcesToAssign(kindData.KindID, _combatFsm.CombatData);
      for (int sourcesIndex = 0; sourcesIndex < possibleSources.Count; sourcesIndex++)
      {
        DiceSlotType diceSlotType = possibleSources[sourcesIndex];
        List<Data.DiceSystem.HBDDiceData> dices = DiceHelper.GetDicePool(kindData.KindID, diceSlotType, GetCombatData());
        for (int diceIndex = 0; diceIndex < dices.Count; diceIndex++)
        {
          // Null slots are skipped but still counted, so DiceIndex is the dice's position in the
          // pool, not a count of present dice.
          if (dices[diceIndex] == null) continue;
          // A new coordinate is made for each dice, because each one becomes a separate key in the
          // map.
          DiceCoordinate sourceDiceCoordinate = new DiceCoordinate(diceSlotType, kindData.KindID);
          ((PoolDiceCoordinateDetails) sourceDiceCoordinate.DiceCoordinateDetails).DiceIndex = diceIndex;
          List<DiceCoordinate> possibleDestinations = _combatFsm.CombatRules.PossibleDiceCoordinatesToAssign(kindData.KindID, sourceDiceCoordinate, _combatFsm.CombatData);
          // Sources without a destination stay out of the map, so every key offers at least one
          // move; the pick below also needs at least one key.
          if (possibleDestinations.Count == 0) continue;
          s_sourceToDestinations[sourceDiceCoordinate] = possibleDestinations;
        }
      }

      bool chooseAction = true;
      int chooseActionCounter = 0;

      // Draws random moves up to five times, redrawing when a move would spend a dice on a
      // self-heal for an entity already at full health. After the fifth draw the last move stands
      // even if it was flagged.
      do
      {
        chooseAction = true;
        // Random.Range with ints excludes the upper bound: with 3 sources the index is 0, 1 or 2.
        int sourceIndex = UnityEngine.Random.Range(0, s_sourceToDestinations.Keys.Count);
        source = s_sourceToDestinations.Keys.ElementAt(sourceIndex);
        int destinationIndex = UnityEngine.Random.Range(0, s_sourceToDestinations[source].Count);
        destination = s_sourceToDestinations[source][destinationIndex];

        if (destination.SlotType == DiceSlotType.Action)
        {
          // A flagged move is redrawn only when another source or destination exists; with a
          // single option it is kept at once.
          if (s_sourceToDestinations.Keys.Count > 1 || s_sourceToDestinations[source].Count > 1)
          {
            ActionDiceCoordinateDetails actionDiceCoordinateDetails = (ActionDiceCoordinateDetails) destination.DiceCoordinateDetails;

            KindData destKindData = GetCombatData().KindDataForID(actionDiceCoordinateDetails.KindId);
            switch (destKindData)
            {
              // Action slots owned by an environment kind are never flagged.
              case EnvironmentKindData environmentKindData:
                break;
              default:
                // The entity is looked up in the assigning kind by the destination's entity ID.
                CombatEntityData combatEntityData = kindData.CombatEntityForId(actionDiceCoordinateDetails.CombatEntityId);
                // Only entities with no missing health are checked for wasted healing.
                if (combatEntityData.Health.CurrentHealth == combatEntityData.Health.MaximalHealth)
                {
                  BaseActivity activity = combatEntityData.Actions[actionDiceCoordinateDetails.ActionIndex].Activities[actionDiceCoordinateDetails.ActivityIndex];
                  for (int conditionsIndex = 0; conditionsIndex < activity.Conditions.Count; conditionsIndex++)
                  {
                    BaseActionCondition actionCondition = activity.Conditions[conditionsIndex];
                    for (int effectsIndex = 0; effectsIndex < actionCondition.Effects.Count; effectsIndex++)
                    {
                      BaseActionEffect actionEffect = actionCondition.Effects[effectsIndex];
                      switch (actionEffect)
                      {
                        // Any Medic effect with Self range, in any condition of the targeted
                        // activity, flags the move.
                        case MedicActionEffect _ when actionEffect.Range == ActionRangeType.Self:
                          chooseAction = false;
                          break;
                      }
                    }
                  }
                }

                break;
            }
          }
        }

        chooseActionCounter++;
      } while (!chooseAction && chooseActionCounter < 5);
    }

    private List<SalvoInteractionGroupData> CreateSalvoInteractionGroupData(KindData sourceKindData, KindData destKindData)
    {
      List<SalvoInteractionGroupData> salvos = new List<SalvoInteractionGroupData>();

      InteractionCoordinate interactionCoordinate = null;
      List<InteractionCoordinate> interactionCoordinates = null;
      for (int sourceIndex = 0; sourceIndex < sourceKindData.CombatEntities.Count; sourceIndex++)
      {
        for (int destIndex = 0; destIndex < destKindData.CombatEntities.Count; destIndex++)
        {
          interactionCoordinates = new List<InteractionCoordinate>();
          interactionCoordinate = new InteractionCoordinate(
            sourceKindData.KindID,
            sourceKindData.CombatEntities[sourceIndex].ID,
            true
          );

          interactionCoordinate.DestinationKindId = destKindData.KindID;
          interactionCoordinate.DestinationCombatId = destKindData.CombatEntities[destIndex].ID;
        }

        interactionCoordinates.Add(interactionCoordinate);
      }

      return salvos;
    }

    /// <summary>
    /// Writes into the coordinate the lowest-health entity that IsEntityForHeal accepts, among the
    /// kinds the rules give for the scope. With no accepted entity, the coordinate's destination is
    /// left as it was.
    /// </summary>
    public void ChooseMedicTarget(InteractionCoordinate interactionCoordinate, ActionRangeType range, ActionScopeType scope)
    {
      int healthValue = int.MaxValue;

      s_KindIdsHelper = GetCombatRules().GetDestinationKindDatasByActionScopeType(interactionCoordinate.SourceKindId, scope, GetCombatData());
      for (int i = 0; i < s_KindIdsHelper.Count; i++)
      {
        KindData kind = _combatFsm.CombatData.KindDataForID(s_KindIdsHelper[i]);
        for (int j = 0; j < kind.CombatEntities.Count; j++)
        {
          // Under AnyBesidesSelf the acting entity itself is skipped; a match needs both the
          // entity ID and the kind.
          if (interactionCoordinate.SourceCombatId == kind.CombatEntities[j].ID
              && range == ActionRangeType.AnyBesidesSelf
              && kind.KindID == interactionCoordinate.SourceKindId) continue;

          CombatEntityData combatEntityData = kind.CombatEntities[j];
          // Strict less-than keeps the first entity found on equal health: healths 6, 4, 4 pick
          // the first 4.
          if (combatEntityData.Health.CurrentHealth < healthValue && GetCombatRules().IsEntityForHeal(combatEntityData))
          {
            healthValue = combatEntityData.Health.CurrentHealth;
            interactionCoordinate.DestinationKindId = kind.KindID;
            interactionCoordinate.DestinationCombatId = combatEntityData.ID;
          }
        }
      }
    }

    /// <summary>
    /// The first salvo picks an enemy by ValueFunctionForSalvo. Later salvos reuse the destination
    /// of the first entry in CombatData.Salvos, so all salvos aim at one target.
    /// </summary>
    public void ChooseSalvoTarget(InteractionCoordinate interactionCoordinate)
    {
      if (_combatFsm.CombatData.Salvos.Count == 0)
      {
        ChooseAttackTarget(interactionCoordinate, ValueFunctionForSalvo, ActionRangeType.Any, ActionScopeType.Enemy);
      }
      else
      {
        interactionCoordinate.DestinationKindId = _combatFsm.CombatData.Salvos[0].DestinationKindId;
        interactionCoordinate.DestinationCombatId = _combatFsm.CombatData.Salvos[0].DestinationCombatId;
      }
    }

    public void ChooseAttackTargetForSkill(ActionCoordinate actionCoordinate, InteractionCoordinate interactionCoordinate, ActionRangeType range, ActionScopeType scope)
    {
      CombatEntityData currentCombatEntity = _combatFsm.CombatData.CombatEntityForId(actionCoordinate.CombatEntityId);
      // The effects of the exact condition named by the ActionCoordinate decide the scoring: any
      // SeduceActionEffect there switches to the seduction value.
      if (currentCombatEntity
            .Actions[actionCoordinate.ActionIndex]
            .Activities[actionCoordinate.ActivityIndex]
            .Conditions[actionCoordinate.ConditionIndex]
            .Effects.Find(x => x is SeduceActionEffect) != null)
      {
        ChooseAttackTarget(interactionCoordinate, ValueFunctionForSeduction, range, scope);
      }
      else
      {
        ChooseAttackTarget(interactionCoordinate, ValueFunctionForSkill, range, scope);
      }
    }

    /// <summary>
    /// ChooseAttackTarget prefers lower values, so skills go for the entity with the least current
    /// health.
    /// </summary>
    protected static int ValueFunctionForSkill(CombatEntityData combatEntityData)
    {
      return combatEntityData.Health.CurrentHealth;
    }

    protected static int ValueFunctionForSalvo(CombatEntityData combatEntityData)
    {
      // Defence counts double: defence 3 and health 10 give 16, which loses to defence 1 and
      // health 12 at 14.
      return combatEntityData.Defence() * 2 + combatEntityData.Health.CurrentHealth;
    }

    protected static int ValueFunctionForSeduction(CombatEntityData combatEntityData)
    {
      int seductionModifiers = combatEntityData.BaseModifiers.Count(x => x is SeduceModifier);

      // When the count of SeduceModifier equals the count of actions, the value 1000 places the
      // entity behind any scoring below 1000. Otherwise 2 modifiers and 8 health give 8 + 6 = 14.
      if (seductionModifiers == combatEntityData.Actions.Count)
        return 1000;
      return combatEntityData.Health.CurrentHealth + seductionModifiers * 3;
    }

    /// <summary>
    /// Collects every eligible entity that shares the lowest value of valueFunction, then picks one
    /// of them at random and writes its kind and ID into the coordinate.
    /// </summary>
    protected void ChooseAttackTarget(InteractionCoordinate interactionCoordinate, Func<CombatEntityData, int> valueFunction, ActionRangeType range, ActionScopeType scope)
    {
      int healthValue = int.MaxValue;

      s_combatEntityDataHelper.Clear();

      //Get list of all Combat Entities of the Spells Targets
      s_KindIdsHelper = GetCombatRules().GetDestinationKindDatasByActionScopeType(interactionCoordinate.SourceKindId, scope, GetCombatData());
      for (int i = 0; i < s_KindIdsHelper.Count; i++)
      {
        KindData kind = _combatFsm.CombatData.KindDataForID(s_KindIdsHelper[i]);
        for (int j = 0; j < kind.CombatEntities.Count; j++)
        {
          CombatEntityData currentEntity = kind.CombatEntities[j];
          // && binds tighter than ||, so entities with NotTargetForEnemyModifier are skipped under
          // any range, while the acting entity is skipped only under AnyBesidesSelf.
          if (interactionCoordinate.SourceCombatId == currentEntity.ID
              && range == ActionRangeType.AnyBesidesSelf
              && kind.KindID == interactionCoordinate.SourceKindId
              || currentEntity.BaseModifiers.Exists(x => x is NotTargetForEnemyModifier)) continue;
          int evaluation = valueFunction(currentEntity);
          // A new lowest value drops the earlier ties, and the next check then adds the entity, so
          // values 5, 3, 3 leave the two entities scoring 3.
          if (evaluation < healthValue)
          {
            s_combatEntityDataHelper.Clear();
            healthValue = evaluation;
          }

          if (evaluation <= healthValue)
          {
            s_combatEntityDataHelper.Add(kind.CombatEntities[j]);
          }
        }
      }

      // Reading index 0 needs at least one eligible entity.
      interactionCoordinate.DestinationKindId = s_combatEntityDataHelper[0].KindOwner.KindID;
      string destCombatId = s_combatEntityDataHelper[0].ID;
      if (s_combatEntityDataHelper.Count > 1)
      {
        // With ties, the kind is taken from the chosen entity as well, since tied entities may
        // belong to different kinds.
        int combatEntityIndex = UnityEngine.Random.Range(0, s_combatEntityDataHelper.Count);
        destCombatId = s_combatEntityDataHelper[combatEntityIndex].ID;
        interactionCoordinate.DestinationKindId = s_combatEntityDataHelper[combatEntityIndex].KindOwner.KindID;
      }

      interactionCoordinate.DestinationCombatId = destCombatId;
    }
  }
}
