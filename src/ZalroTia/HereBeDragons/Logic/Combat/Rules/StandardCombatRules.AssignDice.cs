/*
 * Decides and carries out where dice go during combat's assign phase. It computes the round's dice
 * total and the initiative threshold from it, and reorders kinds by the dice they were assigned.
 * Its checks say whether a die from the free pool or a kind's chest may fill an action slot or an
 * extended attack/defence slot, and it lists every slot that qualifies. AssignDice and
 * AddDiceToChest then move the die and update the state shared through CombatData: the free pool,
 * FreeDicePoolAssignsCount, chest pools, command points and per-round dice sums. The mutators do
 * not repeat the cost or requirement checks, so callers must run the matching Is...Possible method
 * first.
 */
using Data.Combat;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules {
    public partial class StandardCombatRules : ICombatRules {
		/// <summary>
		/// Adds the free pool's sum to the dice recorded this round for mankind and monster kinds
		/// only, so any other KindData subtype, such as an environment, is left out. Example: free
		/// pool 7, mankind 5, monster 3, environment 4 gives 15.
		/// </summary>
		public int GetAllDiceInCurrentTurnSum(CombatData combatData) {
			int diceSumOnKindInCurrentTurn = 0;
			for (int i = 0; i < combatData.KindOrder.Count; i++) {
				KindID kindID = combatData.KindOrder[i];
				KindData kindData = combatData.KindDataForID(kindID);
				if (kindData is MankindData || kindData is MonsterKindData) {
					diceSumOnKindInCurrentTurn += combatData.DiceSumInCurrentRoundForKindId(kindID);
				}
			}
			return combatData.DiceSumOnFreeDicePool() + diceSumOnKindInCurrentTurn;
		}

		/// <summary>
		/// The threshold is half the round total, rounded up. A kind below it has initiative. A tie
		/// counts only when the total is even, and then it goes to whichever kind is not first in
		/// KindOrder. Example: total 10 gives threshold 5, so 4 is true, 5 is true unless kindId is
		/// KindOrder[0], and 6 is false. Total 9 also gives threshold 5, but 5 is false there.
		/// </summary>
		public bool HasInitiative(int currentDiceSum, KindID kindId, CombatData combatData) {
			int diceSumInCurrentTurnAllPlayers = GetAllDiceInCurrentTurnSum(combatData);
			int initiative = GetInitiativeValue(diceSumInCurrentTurnAllPlayers);
			if (currentDiceSum == initiative) {
				if (diceSumInCurrentTurnAllPlayers % 2 == 0) {
					return combatData.KindOrder[0] != kindId;
				}
			}
			return currentDiceSum < initiative;
		}
		
		public int GetInitiativeValue(CombatData combatData) {
            return GetInitiativeValue(GetAllDiceInCurrentTurnSum(combatData));
        }

		/// <summary>
		/// Float division lets CeilToInt round halves up. For example 7 becomes 3.5 and then 4.
		/// Integer division would truncate it to 3.
		/// </summary>
		public int GetInitiativeValue(int diceSumOnFreeDicePool) {
            return UnityEngine.Mathf.CeilToInt((diceSumOnFreeDicePool / 2f));
        }

		/// <summary>
		/// Sorts KindOrder in ascending order of this round's dice sum, pushing environment kinds
		/// toward the end. List.Sort is not stable, so kinds with equal sums may change places.
		/// </summary>
		public void ApplyNewInitiative(CombatData combatData) {
			combatData.KindOrder.Sort(delegate(KindID kindId1, KindID kindId2) {
				KindData kindData1 = combatData.KindDataForID(kindId1);
				KindData kindData2 = combatData.KindDataForID(kindId2);
				if (kindData1 is EnvironmentKindData) {
					return 1;
				}
				if (kindData2 is EnvironmentKindData) {
					return -1;
				}
				int kind1Sum = combatData.DiceSumInCurrentRoundForKindId(kindId1);
				int kind2Sum = combatData.DiceSumInCurrentRoundForKindId(kindId2);
				if (kind1Sum == kind2Sum) {
					return 0;
				}
				else if (kind1Sum > kind2Sum) {
					return 1;
				}
				return -1;
			});
		}

		/// <summary>
		/// Only action and stats slots can be filled here. Chest destinations go through
		/// AddDiceToChest, and any other slot type is refused.
		/// </summary>
		public bool IsAssignDicePossible(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			if (source == null || destination == null) {
				return false;
			}

			if (destination.SlotType == DiceSlotType.ChestPool || destination.SlotType == DiceSlotType.FreeDicePool) {
				return false;
			}

			if (destination.SlotType == DiceSlotType.Action) {
				return IsAssignDiceForActionPossible(kindId, source, destination, combatData);
			}

			if (destination.SlotType == DiceSlotType.Stats) {
				return IsAssignDiceForStatsPossible(kindId, source, destination, combatData);
			}

			return false;
		}

		/// <summary>
		/// The environment must carry an offering effect. On top of that, the acting kind must pass
		/// IsKindLastAtInitiativeLine.
		/// </summary>
		public bool IsAssignDiceForEnvironmentPossible(KindID kindId, EnvironmentKindData environmentKindData, CombatData combatData) {
			KindData kindData = combatData.KindDataForID(kindId);
			if (environmentKindData.Effects.Find((x) => x is OfferingEnvironmentEffectData) == null) {
				return false;
			}

			return IsKindLastAtInitiativeLine(kindData.KindID, combatData);
		}

		/// <summary>
		/// Checks run in this order: slot type, whether the chest cost can be paid, who owns the
		/// destination, whether the entity and action are active, and finally the die value against
		/// the slot's requirement.
		/// </summary>
		public bool IsAssignDiceForActionPossible(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			if (destination.SlotType != DiceSlotType.Action) {
				return false;
			}
			if (source.SlotType == DiceSlotType.ChestPool) {
				MankindData mankindData = combatData.KindDataForID(kindId) as MankindData;
				// The cost may bring command points down to exactly zero but not below. Example: 1
				// point with a cost of 1 is allowed, while 0 points is not.
				if (mankindData.CommandPoints.CurrentCommandPoints - AssignDiceFromChestCommandPointsCost() < 0) {
					return false;
				}
			}

			ActionDiceCoordinateDetails destinationCoordinateDetails = destination.DiceCoordinateDetails as ActionDiceCoordinateDetails;
			KindData destinationKindData = combatData.KindDataForID(destinationCoordinateDetails.KindId);
			// Another kind's slot is open only when that kind is an environment whose offering
			// check passes. Any other foreign kind is refused.
			if (kindId != destinationCoordinateDetails.KindId) {
				if (destinationKindData is EnvironmentKindData) {
					if (IsAssignDiceForEnvironmentPossible(kindId, destinationKindData as EnvironmentKindData, combatData) == false) {
						return false;
					}
				}
				else {
					return false;
				}
			}

			CombatEntityData combatEntityData = destinationKindData.CombatEntityForId(destinationCoordinateDetails.CombatEntityId);
			CombatActionData combatActionData = combatEntityData.Actions[destinationCoordinateDetails.ActionIndex] as CombatActionData;
			// Chest dice skip the active check, so they can still go to an entity that
			// AssignDiceCore deactivated after it took a free-pool die.
			if (source.SlotType != DiceSlotType.ChestPool) {
				if (combatEntityData.IsActive == false || combatActionData.IsActive == false) {
					return false;
				}
			}

			HBDDiceData hbdDiceData = DiceHelper.GetHBDDiceData(source, combatData);
			DiceActivator diceActivator = combatEntityData.Actions[destinationCoordinateDetails.ActionIndex].Activities[destinationCoordinateDetails.ActivityIndex].Activator;

			// Looks up the requirement for the single slot at DiceIndex and tests it against the
			// source die's value.
			return diceActivator.DiceRequirements[destinationCoordinateDetails.DiceIndex].IsFulfil(hbdDiceData.Value);
		}

		/// <summary>
		/// Stats slots accept dice only for the acting kind's own entities. The ordering rule
		/// between extended entries is added on top of the per-slot requirement.
		/// </summary>
		public bool IsAssignDiceForStatsPossible(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			if (destination.SlotType != DiceSlotType.Stats) {
				return false;
			}

			StatsDiceCoordinateDetails destinationCoordinateDetails = destination.DiceCoordinateDetails as StatsDiceCoordinateDetails;
			if (kindId != destinationCoordinateDetails.KindId) {
				return false;
			}

			if (source.SlotType == DiceSlotType.ChestPool) {
				MankindData mankindData = combatData.KindDataForID(kindId) as MankindData;
				if (mankindData.CommandPoints.CurrentCommandPoints - AssignDiceFromChestCommandPointsCost() < 0) {
					return false;
				}
			}

			KindData kindData = combatData.KindDataForID(destinationCoordinateDetails.KindId);
			CombatEntityData combatEntityData = kindData.CombatEntityForId(destinationCoordinateDetails.CombatEntityId);
			if (source.SlotType != DiceSlotType.ChestPool) {
				if (combatEntityData.IsActive == false) {
					return false;
				}
			}
			HBDDiceData hbdDiceData = DiceHelper.GetHBDDiceData(source, combatData);
			DiceActivator diceActivator = null;

			if (destinationCoordinateDetails.IsAttack) {
				diceActivator = combatEntityData.ExtendedAttacks[destinationCoordinateDetails.ExtendedIndex];
			}
			else {
				diceActivator = combatEntityData.ExtendedDefences[destinationCoordinateDetails.ExtendedIndex];
			}

			// The && stops early, so the predecessor-ordering check runs before the die value is
			// tested.
			return (IsAssignDiceForStatsPossible(destinationCoordinateDetails, destinationCoordinateDetails.KindId, combatData) && diceActivator.DiceRequirements[destinationCoordinateDetails.DiceIndex].IsFulfil(hbdDiceData.Value));
		}

		/// <summary>
		/// Extended entries must be filled in order. Index 0 is always allowed, and index n needs
		/// entry n-1 to have all its dice. Example: ExtendedIndex 2 on an attack checks
		/// ExtendedAttacks[1].
		/// </summary>
		public bool IsAssignDiceForStatsPossible(StatsDiceCoordinateDetails coordinateDetails, KindID kindId, CombatData combatData) {
			KindData kindData = combatData.KindDataForID(kindId);
			CombatEntityData combatEntityData = kindData.CombatEntityForId(coordinateDetails.CombatEntityId);
			DiceActivator diceActivator = null;
			if (coordinateDetails.ExtendedIndex > 0) {
				if (coordinateDetails.IsAttack) {
					diceActivator = combatEntityData.ExtendedAttacks[coordinateDetails.ExtendedIndex - 1];
				}
				else {
					diceActivator = combatEntityData.ExtendedDefences[coordinateDetails.ExtendedIndex - 1];
				}
			}

			return diceActivator == null || diceActivator.IsAllDiceAssigned();
		}

		/// <summary>
		/// Ending is allowed as soon as no free-pool assigns are left. Otherwise it is allowed only
		/// when neither a free-pool assign nor an offering target (a KindID other than None)
		/// remains.
		/// </summary>
		public bool IsEndAssignAvailable(KindID kindId, CombatData combatData) {
			if (combatData.FreeDicePoolAssignsCount == 0) {
				return true;
			}

			bool isAssignStillPossible = IsAssignDiceForPoolPossible(kindId, DiceSlotType.FreeDicePool, combatData);
			isAssignStillPossible = isAssignStillPossible || KindIdForAssignDiceForOffering(kindId, combatData) != KindID.None;
			return !isAssignStillPossible;
		}

		public List<DiceSlotType> PossibleDiceSlotTypeSourcesToAssign(KindID kindId, CombatData combatData) {
			List<DiceSlotType> possibleSourcesToAssign = new List<DiceSlotType>();
			// Taken dice leave null holes in FreeDicePoolData, so the pool counts as a source only
			// while at least one non-null die remains.
			if (combatData.FreeDicePoolData.Find((x) => { return x != null; }) != null) {
				possibleSourcesToAssign.Add(DiceSlotType.FreeDicePool);
			}

			KindData kindData = combatData.KindDataForID(kindId);
			// Only mankind kinds have a chest, and it is offered only while it holds dice.
			if (kindData is MankindData) {
				MankindData mankindData = kindData as MankindData;
				if (mankindData.ChestDicePool.DiceCount() > 0) {
					possibleSourcesToAssign.Add(DiceSlotType.ChestPool);
				}
			}
			return possibleSourcesToAssign;
		}

		/// <summary>
		/// Walks the kind's own entities and collects every empty slot the source die could legally
		/// fill. It covers activity slots of CombatActionData actions first, then extended attack
		/// and defence slots. Offering slots on environments are not listed here.
		/// </summary>
		public List<DiceCoordinate> PossibleDiceCoordinatesToAssign(KindID kindId, DiceCoordinate source, CombatData combatData) {
			List<DiceCoordinate> possibleDiceCoordinatesToAssign = new List<DiceCoordinate>();
			KindData kindData = combatData.KindDataForID(kindId);

			for (int i = 0; i < kindData.CombatEntities.Count; i++) {
				CombatEntityData combatEntityData = kindData.CombatEntities[i];

				for (int k = 0; k < combatEntityData.Actions.Count; k++) {
					if ((combatEntityData.Actions[k] is CombatActionData) == false) {
						continue;
					}
					CombatActionData combatActionData = combatEntityData.Actions[k] as CombatActionData;
					for (int l = 0; l < combatActionData.Activities.Count; l++) {
						BaseActivity activity = combatActionData.Activities[l];
						for (int m = 0; m < activity.Activator.DiceAssigned.Count; m++) {
							// Every candidate gets its own coordinate because the list keeps the
							// reference, so reusing one object would overwrite entries already
							// added.
							DiceCoordinate assignCandiadate = new DiceCoordinate(DiceSlotType.Action, kindId);
							ActionDiceCoordinateDetails destinationDetails = assignCandiadate.DiceCoordinateDetails as ActionDiceCoordinateDetails;
							destinationDetails.KindId = kindData.KindID;
							destinationDetails.CombatEntityId = combatEntityData.ID;
							destinationDetails.ActionIndex = k;
							destinationDetails.ActivityIndex = l;
							destinationDetails.DiceIndex = m;
							if (IsAssignDiceForActionPossible(kindId, source, assignCandiadate, combatData)) {
								// The rules check runs before the emptiness test, so a slot that
								// is occupied but valid is still left out.
								if (activity.Activator.DiceAssigned[m] == null) {
									possibleDiceCoordinatesToAssign.Add(assignCandiadate);
								}
							}
						}
					}
				}

				if (combatEntityData.ExtendedAttacks != null) {
					for (int index = 0; index < combatEntityData.ExtendedAttacks.Count; index++) {
						// Extended entries that already meet their requirements are skipped, so no
						// further dice are offered to them.
						if (combatEntityData.ExtendedAttacks[index].IsFulfillRequiments(-1, -1)) {
							continue;
						}

						// Only empty slots are built as candidates. The full stats check,
						// including the ordering rule, then decides which ones are kept.
						for (int index2 = 0; index2 < combatEntityData.ExtendedAttacks[index].DiceRequirements.Count; index2++) {
							if (combatEntityData.ExtendedAttacks[index].DiceAssigned[index2] == null) {
								DiceCoordinate assignCandiadate = new DiceCoordinate(DiceSlotType.Stats, kindId);
								StatsDiceCoordinateDetails destinationDetails = assignCandiadate.DiceCoordinateDetails as StatsDiceCoordinateDetails;
								destinationDetails.KindId = kindData.KindID;
								destinationDetails.CombatEntityId = combatEntityData.ID;
								destinationDetails.IsAttack = true;
								destinationDetails.ExtendedIndex = index;
								destinationDetails.DiceIndex = index2;
								if (IsAssignDiceForStatsPossible(kindId, source, assignCandiadate, combatData)) {
									possibleDiceCoordinatesToAssign.Add(assignCandiadate);
								}
							}
						}
					}
				}

				if (combatEntityData.ExtendedDefences != null) {
					for (int index = 0; index < combatEntityData.ExtendedDefences.Count; index++) {
						if (combatEntityData.ExtendedDefences[index].IsFulfillRequiments(-1, -1)) {
							continue;
						}

						for (int index2 = 0; index2 < combatEntityData.ExtendedDefences[index].DiceRequirements.Count; index2++) {
							if (combatEntityData.ExtendedDefences[index].DiceAssigned[index2] == null) {
								DiceCoordinate assignCandiadate = new DiceCoordinate(DiceSlotType.Stats, kindId);
								StatsDiceCoordinateDetails destinationDetails = assignCandiadate.DiceCoordinateDetails as StatsDiceCoordinateDetails;
								destinationDetails.KindId = kindData.KindID;
								destinationDetails.CombatEntityId = combatEntityData.ID;
								destinationDetails.IsAttack = false;
								destinationDetails.ExtendedIndex = index;
								destinationDetails.DiceIndex = index2;
								if (IsAssignDiceForStatsPossible(kindId, source, assignCandiadate, combatData)) {
									possibleDiceCoordinatesToAssign.Add(assignCandiadate);
								}
							}
						}
					}
				}
			}

			return possibleDiceCoordinatesToAssign;
		}

		/// <summary>
		/// Finds activities that are not yet ready to execute but would become ready with
		/// valueToAdd added. For each one it returns a single coordinate pointing at the first
		/// empty slot that is valid for the source die.
		/// </summary>
		public List<DiceCoordinate> ActionDiceCoordinatesToExecute(KindID kindId, DiceCoordinate source, int valueToAdd, CombatData combatData) {
			List<DiceCoordinate> possibleDiceCoordinatesToAssign = new List<DiceCoordinate>();
			KindData kindData = combatData.KindDataForID(kindId);

			for (int i = 0; i < kindData.CombatEntities.Count; i++) {
				CombatEntityData combatEntityData = kindData.CombatEntities[i];

				for (int k = 0; k < combatEntityData.Actions.Count; k++) {
					if ((combatEntityData.Actions[k] is CombatActionData) == false) {
						continue;
					}
					CombatActionData combatActionData = combatEntityData.Actions[k] as CombatActionData;
					for (int l = 0; l < combatActionData.Activities.Count; l++) {
						BaseActivity activity = combatActionData.Activities[l];

						// Activities that are already ready with nothing added are skipped, so
						// only ones this die would complete are returned.
						if (activity.IsReadyToExecute(0)) {
							continue;
						}

						if (activity.IsReadyToExecute(valueToAdd)) {
							DiceCoordinate assignCandiadate = new DiceCoordinate(DiceSlotType.Action, kindId);
							ActionDiceCoordinateDetails destinationDetails = assignCandiadate.DiceCoordinateDetails as ActionDiceCoordinateDetails;
							destinationDetails.KindId = kindData.KindID;
							destinationDetails.CombatEntityId = combatEntityData.ID;
							destinationDetails.ActionIndex = k;
							destinationDetails.ActivityIndex = l;

							// One coordinate is reused for each activity with only DiceIndex
							// changing, so the break right after adding keeps the stored
							// coordinate on the chosen slot.
							for (int m = 0; m < activity.Activator.DiceAssigned.Count; m++) {
								destinationDetails.DiceIndex = m;
								if (activity.Activator.DiceAssigned[m] == null && IsAssignDiceForActionPossible(kindId, source, assignCandiadate, combatData)) {
									possibleDiceCoordinatesToAssign.Add(assignCandiadate);
									break;
								}
							}
						}
					}
				}
			}

			return possibleDiceCoordinatesToAssign;
		}

		/// <summary>
		/// The only move allowed is from the free pool into a chest. The check is whether the chest
		/// owner, who is the destination's kind, can pay the add cost without going below zero.
		/// </summary>
		public bool IsAddDiceToChestPossible(DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			if (source == null || destination == null) {
				return false;
			}
			if (destination.SlotType != DiceSlotType.ChestPool || source.SlotType != DiceSlotType.FreeDicePool) {
				return false;
			}

			KindPoolDiceCoorinateDetails destinationDetails = destination.DiceCoordinateDetails as KindPoolDiceCoorinateDetails;
			KindData kindData = combatData.KindDataForID(destinationDetails.KindId);
			MankindData mankindData = kindData as MankindData;
			return (mankindData.CommandPoints.CurrentCommandPoints - AddDiceToChestCommandPointsCost() >= 0);
		}

		/// <summary>
		/// Moves a free-pool die into the destination chest slot and charges the chest owner.
		/// Command points are not checked again here. The move neither lowers
		/// FreeDicePoolAssignsCount nor records a round sum.
		/// </summary>
		public void AddDiceToChest(DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			if (destination.SlotType != DiceSlotType.ChestPool || source.SlotType != DiceSlotType.FreeDicePool) {
				return;
			}

			PoolDiceCoordinateDetails sourceDetials = source.DiceCoordinateDetails as PoolDiceCoordinateDetails;
			// The die is read before its pool slot is set to null below, which leaves a hole that
			// later Find calls skip.
			HBDDiceData sourceHbdDiceData = combatData.FreeDicePoolData[sourceDetials.DiceIndex];

			KindPoolDiceCoorinateDetails destinationDetails = destination.DiceCoordinateDetails as KindPoolDiceCoorinateDetails;
			KindData kindData = combatData.KindDataForID(destinationDetails.KindId);
			MankindData mankindData = kindData as MankindData;

			mankindData.ChestDicePool.SetDiceAt(destinationDetails.DiceIndex, sourceHbdDiceData);
			combatData.FreeDicePoolData[sourceDetials.DiceIndex] = null;
			mankindData.CommandPoints.CurrentCommandPoints -= AddDiceToChestCommandPointsCost();
		}

		/// <summary>
		/// Puts a die back into the chest at destDiceIndex and clears the activator slot. Here
		/// sourceDiceIndex refers to the activator's slot, not a pool position.
		/// </summary>
		private void AddDiceToChestCore(HBDDiceData sourceHbdDiceData, int sourceDiceIndex, DiceActivator destDiceActivator, int destDiceIndex, KindData kindData) {
			MankindData mankindData = kindData as MankindData;
			mankindData.ChestDicePool.SetDiceAt(destDiceIndex, sourceHbdDiceData);
			destDiceActivator.DiceAssigned[sourceDiceIndex] = null;
		}

		/// <summary>
		/// Apart from refusing pool destinations, nothing is validated here. After placing the die
		/// it charges the acting kind when the die came from its chest.
		/// </summary>
		public void AssignDice(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			if (destination.SlotType == DiceSlotType.ChestPool || destination.SlotType == DiceSlotType.FreeDicePool) {
				return;
			}

			if (destination.SlotType == DiceSlotType.Action) {
				AssignDiceForAction(kindId, source, destination, combatData);
			}
			else if (destination.SlotType == DiceSlotType.Stats) {
				AssignDiceForStats(kindId, source, destination, combatData);
			}

			if (source.SlotType == DiceSlotType.ChestPool) {
				MankindData mankindData = combatData.KindDataForID(kindId) as MankindData;
				mankindData.CommandPoints.CurrentCommandPoints -= AssignDiceFromChestCommandPointsCost();
			}
		}

		/// <summary>
		/// Finds the activator through the action and activity indices and places the die. It then
		/// calls TurnOnTargetingWithParticipateByAction for that activity, after the die is already
		/// in its slot.
		/// </summary>
		private void AssignDiceForAction(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			ActionDiceCoordinateDetails destinationDetails = destination.DiceCoordinateDetails as ActionDiceCoordinateDetails;
			PoolDiceCoordinateDetails sourceDetails = source.DiceCoordinateDetails as PoolDiceCoordinateDetails;

			KindData kindData = combatData.KindDataForID(destinationDetails.KindId);
			CombatEntityData combatEntityData = kindData.CombatEntityForId(destinationDetails.CombatEntityId);
			DiceActivator diceActivator = combatEntityData.Actions[destinationDetails.ActionIndex].Activities[destinationDetails.ActivityIndex].Activator;
			HBDDiceData hbdDiceData = DiceHelper.GetHBDDiceData(source, combatData);

			AssignDiceCore(hbdDiceData, source.SlotType, sourceDetails.DiceIndex,
				combatEntityData, diceActivator, destinationDetails.DiceIndex,
				kindData, kindId, combatData);

			TurnOnTargetingWithParticipateByAction(combatEntityData, combatEntityData.Actions[destinationDetails.ActionIndex].Activities[destinationDetails.ActivityIndex]);
		}

		/// <summary>
		/// Picks the extended attack or defence activator to match the stats coordinate. Unlike the
		/// action path, it has no targeting step.
		/// </summary>
		private void AssignDiceForStats(KindID kindId, DiceCoordinate source, DiceCoordinate destination, CombatData combatData) {
			StatsDiceCoordinateDetails destinationDetails = destination.DiceCoordinateDetails as StatsDiceCoordinateDetails;
			PoolDiceCoordinateDetails sourceDetails = source.DiceCoordinateDetails as PoolDiceCoordinateDetails;

			KindData kindData = combatData.KindDataForID(destinationDetails.KindId);
			CombatEntityData combatEntityData = kindData.CombatEntityForId(destinationDetails.CombatEntityId);
			DiceActivator diceActivator = null;
			if (destinationDetails.IsAttack) {
				diceActivator = combatEntityData.ExtendedAttacks[destinationDetails.ExtendedIndex];
			}
			else {
				diceActivator = combatEntityData.ExtendedDefences[destinationDetails.ExtendedIndex];
			}
			HBDDiceData hbdDiceData = DiceHelper.GetHBDDiceData(source, combatData);

			AssignDiceCore(hbdDiceData, source.SlotType, sourceDetails.DiceIndex,
				combatEntityData, diceActivator, destinationDetails.DiceIndex,
				kindData, kindId, combatData);
		}

		/// <summary>
		/// Puts the die into the destination slot and then empties its source. A free-pool die uses
		/// up one free-pool assign, leaves a null hole and deactivates the destination entity,
		/// which blocks further free-pool dice there through the IsActive checks. A chest die is
		/// removed from the acting kind's chest.
		/// </summary>
		private void AssignDiceCore(HBDDiceData sourceHbdDiceData, DiceSlotType sourceDiceSlotType, int sourceDiceIndex,
			CombatEntityData destCombatEntityData, DiceActivator destDiceActivator, int destDiceIndex,
			KindData kindData, KindID kindId, CombatData combatData) {
			destDiceActivator.DiceAssigned[destDiceIndex] = sourceHbdDiceData;
			if (sourceDiceSlotType == DiceSlotType.FreeDicePool) {
				combatData.FreeDicePoolAssignsCount--;
				combatData.FreeDicePoolData[sourceDiceIndex] = null;
				destCombatEntityData.IsActive = false;
			}
			else {
				// The chest is the acting kind's, while kindData owns the destination (an
				// environment for an offering).
				MankindData mankindData = combatData.KindDataForID(kindId) as MankindData;
				mankindData.ChestDicePool.RemoveDiceAt(sourceDiceIndex);
			}

			// The die is recorded under the destination kind. For an offering that is the
			// environment, whose sum GetAllDiceInCurrentTurnSum leaves out and ApplyNewInitiative
			// does not use.
			combatData.AssignDiceInCurrentRound(kindData.KindID, sourceHbdDiceData);
		}
	}
}
