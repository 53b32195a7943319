/*
 * Translates between three ways of locating a die: UI slots and controllers, DiceCoordinate
 * values, and the dice data stored in CombatData. Static methods follow a coordinate's slot type
 * and details through CombatData down to a die or its activator, or map a slot manager to a slot
 * type. Instance methods use the injected free pool, chest pool and combat manager to build
 * coordinates from slots, and to find slots and controllers from coordinates. Action and Stats
 * slots are resolved through the IKindCombatManager that owns them. SortDiceSlots and
 * SortDiceControllers share one ordering: ascending by die value, with empty entries last.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using Data.Combat;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class DiceHelper
    {
        [Inject]
        private UI_FreeDicePool _uiFreeDicePool;
        
        [Inject]
        private UI_ChestDicePool _uiChestDicePool;

        [Inject]
        private UI_CombatManager _uiCombatManager;

        /// <summary>
        /// The two pool managers are recognised by their concrete type. Any other manager that has
        /// an Owner asks that owner, passing itself cast to UI_DiceActivationSlotsManager, which is
        /// null when the cast fails. A manager with no owner yields None.
        /// </summary>
        public static DiceSlotType GetDicePoolType(UI_DiceSlotsManager diceSlotsManager)
        {
            if (diceSlotsManager == null)
            {
                return DiceSlotType.None;
            }
            
            if (diceSlotsManager is UI_FreeDicePool)
            {
                return DiceSlotType.FreeDicePool;
            }
            else if (diceSlotsManager is UI_ChestDicePool)
            {
                return DiceSlotType.ChestPool;
            }
            else if (diceSlotsManager.Owner != null)
            {
                IKindCombatManager kindCombatManager = diceSlotsManager.Owner;
                return kindCombatManager.GetDiceSlotTypeForDiceActivationSlotsManager(
                    diceSlotsManager as UI_DiceActivationSlotsManager);
            }

            return DiceSlotType.None;
        }

        /// <summary>
        /// Each slot type expects its own details subtype. Action follows entity, action, activity,
        /// activator and assigned dice; Stats picks ExtendedAttacks or ExtendedDefences by
        /// IsAttack; ChestPool reads the kind's chest pool; FreeDicePool indexes the shared free
        /// pool. Any other slot type gives null.
        /// </summary>
        public static HBDDiceData GetHBDDiceData(DiceCoordinate diceCoordinate, CombatData combatData)
        {
            if (diceCoordinate.SlotType == DiceSlotType.Action)
            {
                ActionDiceCoordinateDetails actionDetails =
                    diceCoordinate.DiceCoordinateDetails as ActionDiceCoordinateDetails;
                KindData kind = combatData.KindDataForID(actionDetails.KindId);
                CombatEntityData combatEntity = kind.CombatEntityForId(actionDetails.CombatEntityId);

                return combatEntity.Actions[actionDetails.ActionIndex].Activities[actionDetails.ActivityIndex].Activator.DiceAssigned[actionDetails.DiceIndex];
            }
            else if (diceCoordinate.SlotType == DiceSlotType.Stats)
            {
                StatsDiceCoordinateDetails statsDetails = diceCoordinate.DiceCoordinateDetails as StatsDiceCoordinateDetails;
                KindData kind = combatData.KindDataForID(statsDetails.KindId);
                CombatEntityData combatEntity = kind.CombatEntityForId((statsDetails).CombatEntityId);

                if (statsDetails.IsAttack)
                {
                    return combatEntity.ExtendedAttacks[statsDetails.ExtendedIndex].DiceAssigned[statsDetails.DiceIndex];
                }
                else
                {
                    return combatEntity.ExtendedDefences[statsDetails.ExtendedIndex].DiceAssigned[statsDetails.DiceIndex];
                }
            }
            else if (diceCoordinate.SlotType == DiceSlotType.ChestPool)
            {
                KindPoolDiceCoorinateDetails poolDetails =
                    diceCoordinate.DiceCoordinateDetails as KindPoolDiceCoorinateDetails;
                // Chest pools are only read from MankindData, so the kind for this id must be a
                // mankind.
                MankindData mankind = combatData.KindDataForID(poolDetails.KindId) as MankindData;
                
                return mankind.ChestDicePool.GetDiceAt(poolDetails.DiceIndex);
            }
            else if (diceCoordinate.SlotType == DiceSlotType.FreeDicePool)
            {
                PoolDiceCoordinateDetails poolDetails =
                    diceCoordinate.DiceCoordinateDetails as PoolDiceCoordinateDetails;

                return combatData.FreeDicePoolData[poolDetails.DiceIndex];
            }

            return null;
        }

        /// <summary>
        /// For Action, the coordinate is read as action details and the activator is found through
        /// the action path; for Stats, it is read as stats details and taken from the extended lists.
        /// </summary>
        public static DiceActivator GetDiceActivatorForDiceCoordinate(DiceCoordinate diceCoordinate, CombatData combatData)
        {
            // Any slot type other than Action and Stats returns null, including both pool types;
            // the activator returned is the container that GetHBDDiceData indexes with DiceIndex.
            if (diceCoordinate.SlotType == DiceSlotType.Action)
            {
                ActionDiceCoordinateDetails actionDetails =
                    diceCoordinate.DiceCoordinateDetails as ActionDiceCoordinateDetails;
                KindData kind = combatData.KindDataForID(actionDetails.KindId);
                CombatEntityData combatEntity = kind.CombatEntityForId(actionDetails.CombatEntityId);

                return combatEntity.Actions[actionDetails.ActionIndex].Activities[actionDetails.ActivityIndex].Activator;
            }
            else if (diceCoordinate.SlotType == DiceSlotType.Stats)
            {
                StatsDiceCoordinateDetails statsDetails =
                    diceCoordinate.DiceCoordinateDetails as StatsDiceCoordinateDetails;
                KindData kind = combatData.KindDataForID(statsDetails.KindId);
                CombatEntityData combatEntity = kind.CombatEntityForId(statsDetails.CombatEntityId);

                if (statsDetails.IsAttack)
                {
                    return combatEntity.ExtendedAttacks[statsDetails.ExtendedIndex];
                }

                return combatEntity.ExtendedDefences[statsDetails.ExtendedIndex];
            }

            return null;
        }

        /// <summary>
        /// Resolves through the slot that currently holds the controller.
        /// </summary>
        public DiceCoordinate CreateDiceCoordinate(UI_DiceController uiDiceController, KindID kindId)
        {
            return CreateDiceCoordinate(uiDiceController.Owner, kindId);
        }
        
        /// <summary>
        /// Pool coordinates are built here, using the injected pool's index for the slot. Action
        /// and Stats coordinates are delegated to the kind manager that owns the slot's manager. A
        /// null slot, or any other slot type, yields null.
        /// </summary>
        public DiceCoordinate CreateDiceCoordinate(UI_DiceSlot uiDiceSlot, KindID kindId)
        {
            DiceCoordinate diceCoordinate = null;

            if (uiDiceSlot == null)
            {
                return diceCoordinate;
            }

            if (uiDiceSlot.DiceSlotType() == DiceSlotType.FreeDicePool)
            {
                diceCoordinate = new DiceCoordinate(uiDiceSlot.DiceSlotType(), kindId);
                PoolDiceCoordinateDetails details =
                    diceCoordinate.DiceCoordinateDetails as PoolDiceCoordinateDetails;
                details.DiceIndex = _uiFreeDicePool.GetDiceIndexForDiceSlot(uiDiceSlot);
            }
            else if (uiDiceSlot.DiceSlotType() == DiceSlotType.ChestPool)
            {
                diceCoordinate = new DiceCoordinate(uiDiceSlot.DiceSlotType(), kindId);
                KindPoolDiceCoorinateDetails details =
                    diceCoordinate.DiceCoordinateDetails as KindPoolDiceCoorinateDetails;
                details.DiceIndex = _uiChestDicePool.GetDiceIndexForDiceSlot(uiDiceSlot);
                // Chest-pool details also get the kind id set here, because GetHBDDiceData uses it
                // to find the owning mankind.
                details.KindId = kindId;
            }
            else if (uiDiceSlot.DiceSlotType() == DiceSlotType.Action
                     || uiDiceSlot.DiceSlotType() == DiceSlotType.Stats)
            {
                UI_DiceSlotsManager diceSlotsManager = uiDiceSlot.Owner;
                IKindCombatManager kindCombatManager = diceSlotsManager.Owner;
                return kindCombatManager.GetDiceCoordinateForDiceSlot(uiDiceSlot);
            }
            return diceCoordinate;
        }

        /// <summary>
        /// Returns null when the coordinate does not map to a slot.
        /// </summary>
        public UI_DiceController GetDiceControllerForDiceCoordinate(DiceCoordinate diceCoordinate)
        {
            UI_DiceSlot diceSlot = GetDiceSlotForDiceCoordinate(diceCoordinate);
            
            if (diceSlot == null)
            {
                return null;
            }

            return diceSlot.GetDiceController();
        }

        /// <summary>
        /// Only coordinates whose details derive from CombatEntityDiceCoordinateDetails are
        /// resolved, using their KindId to find the kind manager; all others return null.
        /// </summary>
        public UI_DiceSlot GetDiceSlotForDiceCoordinate(DiceCoordinate diceCoordinate)
        {
            if (diceCoordinate.DiceCoordinateDetails is CombatEntityDiceCoordinateDetails)
            {
                CombatEntityDiceCoordinateDetails details = diceCoordinate.DiceCoordinateDetails as CombatEntityDiceCoordinateDetails;
                IKindCombatManager kindCombatManager = _uiCombatManager.GetKindCombatManagerForKindId(details.KindId);
                return kindCombatManager.GetDiceSlot(diceCoordinate);
            }

            return null;
        }
        
        public UI_DicePool GetUIDicePool(DiceCoordinate diceCoordinate)
        {
            return GetUIDicePool(diceCoordinate.SlotType);
        }

        /// <summary>
        /// Only the two pool types map to a pool view; any other type gives null.
        /// </summary>
        public UI_DicePool GetUIDicePool(DiceSlotType diceSlotType)
        {
            if (diceSlotType == DiceSlotType.ChestPool)
            {
                return _uiChestDicePool;
            }
            else if (diceSlotType == DiceSlotType.FreeDicePool)
            {
                return _uiFreeDicePool;
            }

            return null;
        }

        /// <summary>
        /// The free pool is shared, so kindId is ignored for it. The chest pool is returned only
        /// when the kind is MankindData; otherwise the result is null.
        /// </summary>
        public static List<HBDDiceData> GetDicePool(KindID kindId, DiceSlotType diceSlotType, CombatData combatData)
        {
            if (diceSlotType == DiceSlotType.FreeDicePool)
            {
                return combatData.FreeDicePoolData;
            }
            else if (diceSlotType == DiceSlotType.ChestPool)
            {
                KindData kindData = combatData.KindDataForID(kindId);

                if (kindData is MankindData)
                {
                    MankindData mankindData = kindData as MankindData;
                    return mankindData.ChestDicePool.GetData();
                }
            }

            return null;
        }

        /// <summary>
        /// Orders slots by the value of the die each one holds, with empty slots last.
        /// </summary>
        public static void SortDiceSlots(List<UI_DiceSlot> diceSlots)
        {
            diceSlots.Sort((UI_DiceSlot slot1, UI_DiceSlot slot2) =>
            {
                UI_DiceController diceController1 = slot1.GetDiceController();
                UI_DiceController diceController2 = slot2.GetDiceController();

                return CompareDiceControllers(diceController1, diceController2);
            });
        }

        public static void SortDiceControllers(List<UI_DiceController> diceControllers)
        {
            diceControllers.Sort(CompareDiceControllers);
        }

        /// <summary>
        /// Ascending by DiceValue, with null after any die. For example, values [4, null, 2, 4]
        /// sort to [2, 4, 4, null]. Equal values compare as 0, and List.Sort is not stable, so
        /// equal dice may change places.
        /// </summary>
        private static int CompareDiceControllers(UI_DiceController diceController1, UI_DiceController diceController2)
        {
            if (diceController1 == null && diceController2 == null)
            {
                return 0;
            }
            
            if (diceController1 == null)
            {
                return 1;
            }
            
            if (diceController2 == null)
            {
                return -1;
            }
            
            if (diceController1.DiceValue == diceController2.DiceValue)
            {
                return 0;
            }

            if (diceController1.DiceValue > diceController2.DiceValue)
            {
                return 1;
            }

            return -1;
        }
    }
}
