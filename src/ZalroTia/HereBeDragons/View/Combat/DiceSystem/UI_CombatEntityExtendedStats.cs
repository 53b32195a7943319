/*
 * Extends the base combat entity stats with optional attack and defence dice panels, attached
 * through SetCombatEntityExtendedDiceStats. Each forwarding method sends ExtendedAttacks to the
 * attack panel and ExtendedDefences to the defence panel, skipping a side whose panel is null.
 * Lookups search both panels. They convert between a UI dice slot and a
 * StatsDiceCoordinateDetails, which holds the side, the manager's extended index and the slot
 * index within that manager.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Locale;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CombatEntityExtendedStats : UI_CombatEntityStats
    {
        public Transform ExtendedStatsContainer;

        /// <summary>
        /// Null until SetCombatEntityExtendedDiceStats assigns them; every method checks them
        /// before use.
        /// </summary>
        private UI_CombatEntityExtendedDiceStats _extendedAttacks;
        private UI_CombatEntityExtendedDiceStats _extendedDefences;

        /// <summary>
        /// The extended container and StatsListPanel are exclusive: showing one hides the other.
        /// </summary>
        public void ChangeExtendedViewVisibility(bool isVisible)
        {
            ExtendedStatsContainer.gameObject.SetActive(isVisible);
            StatsListPanel.gameObject.SetActive(!isVisible);
        }

        /// <summary>
        /// Base stats are refreshed first, then each present panel with its side flag.
        /// </summary>
        public override void RefreshView(CombatEntityData combatEntityData)
        {
            base.RefreshView(combatEntityData);

            if (_extendedAttacks != null)
            {
                _extendedAttacks.RefreshView(combatEntityData, true);
            }

            if (_extendedDefences != null)
            {
                _extendedDefences.RefreshView(combatEntityData, false);
            }
        }

        /// <summary>
        /// Mirrors the base defence modifier mode onto the defence panel's value background.
        /// </summary>
        protected override void SetDefenceModifiersMode(bool isOn)
        {
            base.SetDefenceModifiersMode(isOn);
            if (_extendedDefences != null)
            {
                _extendedDefences.SetStatModifiersMode(isOn);
            }
        }

        /// <summary>
        /// Mirrors the base attack modifier mode onto the attack panel's value background.
        /// </summary>
        protected override void SetAttackModifiersMode(bool isOn)
        {
            base.SetAttackModifiersMode(isOn);
            if (_extendedAttacks != null)
            {
                _extendedAttacks.SetStatModifiersMode(isOn);
            }
        }

        public void RefreshDiceAndRequirements(CombatEntityData combatEntityData)
        {
            if (_extendedAttacks != null)
            {
                _extendedAttacks.RefreshDiceAndRequirements(combatEntityData.ExtendedAttacks);
            }

            if (_extendedDefences != null)
            {
                _extendedDefences.RefreshDiceAndRequirements(combatEntityData.ExtendedDefences);
            }
        }

        public void SetSlotsCountByDiceActivator(CombatEntityData combatEntityData, IKindCombatManager owner)
        {
            if (_extendedAttacks != null)
            {
                _extendedAttacks.SetSlotsCountByDiceActivator(combatEntityData.ExtendedAttacks, owner);
            }

            if (_extendedDefences != null)
            {
                _extendedDefences.SetSlotsCountByDiceActivator(combatEntityData.ExtendedDefences, owner);
            }
        }

        public void ClearDiceIconsAtAllDice(CombatEntityData combatEntityData)
        {
            if (_extendedAttacks != null)
            {
                _extendedAttacks.ClearDiceIcons(combatEntityData.ExtendedAttacks);
            }

            if (_extendedDefences != null)
            {
                _extendedDefences.ClearDiceIcons(combatEntityData.ExtendedDefences);
            }
        }

        public void RefreshAllDiceValues(CombatEntityData combatEntityData, bool isAnimated)
        {
            // Unlike the other methods, this checks the data lists as well as the panels.
            if (_extendedAttacks != null && combatEntityData.ExtendedAttacks != null)
            {
                _extendedAttacks.RefreshAllDiceValues(combatEntityData.ExtendedAttacks, isAnimated);
            }

            if (_extendedDefences != null && combatEntityData.ExtendedDefences != null)
            {
                _extendedDefences.RefreshAllDiceValues(combatEntityData.ExtendedDefences, isAnimated);
            }
        }

        /// <summary>
        /// Replaces both references; passing null for either side drops that side.
        /// </summary>
        public void SetCombatEntityExtendedDiceStats(UI_CombatEntityExtendedDiceStats newExtendedAttacks,
            UI_CombatEntityExtendedDiceStats newExtendedDefences)
        {
            _extendedAttacks = newExtendedAttacks;
            _extendedDefences = newExtendedDefences;
        }

        /// <summary>
        /// True if either panel owns the given manager.
        /// </summary>
        public bool HasDiceActivationSlotsManager(UI_DiceActivationSlotsManager uiDiceActivationSlotsManager)
        {
            return (_extendedAttacks != null && _extendedAttacks.HasDiceActivationSlotsManager(uiDiceActivationSlotsManager)) ||
                   (_extendedDefences != null && _extendedDefences.HasDiceActivationSlotsManager(uiDiceActivationSlotsManager));
        }

        /// <summary>
        /// Returns null when the requested side has no panel. ExtendedIndex goes straight to the
        /// list indexer, so an index outside that panel's managers throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public UI_DiceActivationSlotsManager GetDiceActivationSlotsManager(StatsDiceCoordinateDetails diceCoordinateDetails)
        {
            if (diceCoordinateDetails.IsAttack)
            {
                if (_extendedAttacks != null)
                {
                    return _extendedAttacks.GetDiceSlotManager(diceCoordinateDetails.ExtendedIndex);
                }
            }
            else
            {
                if (_extendedDefences != null)
                {
                    return _extendedDefences.GetDiceSlotManager(diceCoordinateDetails.ExtendedIndex);
                }
            }

            return null;
        }

        /// <summary>
        /// Attack controllers come first in the result, then defence ones.
        /// </summary>
        public List<UI_DiceController> RemoveAllDiceControllers(bool isDeleteDiceController)
        {
            var allDiceControllers = new List<UI_DiceController>();
            if (_extendedAttacks != null)
            {
                allDiceControllers.AddRange(_extendedAttacks.RemoveAllDiceControllers(isDeleteDiceController));
            }

            if (_extendedDefences != null)
            {
                allDiceControllers.AddRange(_extendedDefences.RemoveAllDiceControllers(isDeleteDiceController));
            }

            return allDiceControllers;
        }

        public List<UI_DiceController> GetAllDiceControllers()
        {
            List<UI_DiceController> allDiceControllers = new List<UI_DiceController>();
            if (_extendedAttacks != null)
            {
                allDiceControllers.AddRange(_extendedAttacks.GetAllDiceControllers());
            }

            if (_extendedDefences != null)
            {
                allDiceControllers.AddRange(_extendedDefences.GetAllDiceControllers());
            }

            return allDiceControllers;
        }

        /// <summary>
        /// The attack panel is searched first. If the slot is not found there, or there is no
        /// attack panel, the defence panel is searched and the side becomes defence. Example: a
        /// slot owned by the second defence manager gives -1 from attack and 1 from defence, so
        /// IsAttack is false and ExtendedIndex is 1. Returns null when neither panel owns the slot.
        /// </summary>
        public StatsDiceCoordinateDetails GetDiceCoordinateForDiceSlot(UI_DiceSlot uiDiceSlot)
        {
            int diceSlotIndex = -1;
            if (_extendedAttacks != null)
            {
                diceSlotIndex = _extendedAttacks.GetDiceSlotIndex(uiDiceSlot);
            }

            var isAttack = true;
            if (diceSlotIndex < 0)
            {
                if (_extendedDefences != null)
                {
                    diceSlotIndex = _extendedDefences.GetDiceSlotIndex(uiDiceSlot);
                }

                isAttack = false;
            }

            if (diceSlotIndex < 0)
            {
                return null;
            }

            // DiceIndex is the slot's position within its own manager, not across the panel.
            return new StatsDiceCoordinateDetails
            {
                IsAttack = isAttack,
                ExtendedIndex = diceSlotIndex,
                DiceIndex = uiDiceSlot.Owner.SlotIndexOf(uiDiceSlot)
            };
        }
    }
}
