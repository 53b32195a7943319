/*
 * Shows one stat of a combat entity, attack or defence, as a value with an icon plus
 * dice-activation slot managers, one per extended dice activator. Activators and managers are
 * paired by position, so activator i belongs to manager i. Within a manager, slot j holds
 * DiceAssigned[j], where null means no die is assigned. Loops over activators need at least as
 * many managers, and loops over managers need at least as many activators; otherwise the list
 * indexer throws. The modifier style only swaps the value background's sprite and colour.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DiceActivator = ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivator;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CombatEntityExtendedDiceStats : MonoBehaviour
    {
        [Inject]
        private HBDResourceManager _hbdResourceManager;

        [SerializeField]
        private Image _statValueBackground;

        public TextMeshProUGUI StatValue;
        public Image StatIcon;
        public Sprite AttackIcon;
        public Sprite DefenceIcon;

        /// <summary>
        /// Set in the inspector; this order defines the extended index used by GetDiceSlotManager
        /// and GetDiceSlotIndex.
        /// </summary>
        [SerializeField]
        private List<UI_DiceActivationSlotsManager>
            _diceActivationSlotsManager = new List<UI_DiceActivationSlotsManager>();

        public void RefreshDiceAndRequirements(List<DiceActivator> activators)
        {
            for (int i = 0; i < activators.Count; i++)
            {
                _diceActivationSlotsManager[i]
                    .RefreshDiceAndRequirementsAfterCreateView(activators[i]);
            }
        }

        /// <summary>
        /// Each manager is first initialized from its activator, then its slot count is set from
        /// the same activator and owner.
        /// </summary>
        public void SetSlotsCountByDiceActivator(List<DiceActivator> activators, IKindCombatManager owner)
        {
            for (int i = 0; i < activators.Count; i++)
            {
                _diceActivationSlotsManager[i]
                    .InitializeSlots(activators[i], owner);
                _diceActivationSlotsManager[i]
                    .SetSlotsCountByDiceActivator(activators[i], owner);
            }
        }

        public bool HasDiceActivationSlotsManager(UI_DiceActivationSlotsManager uiDiceActivationSlotsManager)
        {
            return _diceActivationSlotsManager.Contains(uiDiceActivationSlotsManager);
        }

        public UI_DiceActivationSlotsManager GetDiceSlotManager(int extendedIndex)
        {
            return _diceActivationSlotsManager[extendedIndex];
        }

        /// <summary>
        /// Finds the position of the slot's owning manager by reference, or -1 if no manager here
        /// owns it; UI_CombatEntityExtendedStats relies on that -1 to try the defence panel.
        /// </summary>
        public int GetDiceSlotIndex(UI_DiceSlot uiDiceSlot)
        {
            var slotManager = uiDiceSlot.Owner;
            for (int i = 0; i < _diceActivationSlotsManager.Count; i++)
            {
                if (_diceActivationSlotsManager[i] == slotManager)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Each manager's controllers are collected before its slots are cleaned, so the returned
        /// list holds what was in the slots; the flag is passed on to CleanUpSlots.
        /// </summary>
        public List<UI_DiceController> RemoveAllDiceControllers(bool isDeleteDiceController)
        {
            var diceControllers = new List<UI_DiceController>();
            for (int i = 0; i < _diceActivationSlotsManager.Count; i++)
            {
                _diceActivationSlotsManager[i].GetAllDiceControllers(diceControllers);
                _diceActivationSlotsManager[i].CleanUpSlots(isDeleteDiceController);
            }

            return diceControllers;
        }

        public List<UI_DiceController> GetAllDiceControllers()
        {
            var diceControllers = new List<UI_DiceController>();
            for (int i = 0; i < _diceActivationSlotsManager.Count; i++)
            {
                _diceActivationSlotsManager[i].GetAllDiceControllers(diceControllers);
            }

            return diceControllers;
        }

        public void ClearDiceIcons(List<DiceActivator> extendedData)
        {
            ClearDiceIcons(_diceActivationSlotsManager, extendedData);
        }

        public void RefreshAllDiceValues(List<DiceActivator> extendedData, bool isAnimated)
        {
            RefreshAllDiceValues(_diceActivationSlotsManager, extendedData, isAnimated);
        }

        /// <summary>
        /// The flag picks Attack() or Defence(), the matching icon, and ExtendedAttacks or
        /// ExtendedDefences for the slot cleanup.
        /// </summary>
        public void RefreshView(CombatEntityData combatEntityData, bool isAttack)
        {
            //stats
            StatValue.text = isAttack ? combatEntityData.Attack().ToString() : combatEntityData.Defence().ToString();
            StatIcon.sprite = isAttack ? AttackIcon : DefenceIcon;

            RefreshDiceActivationSlotsManagerForStats(_diceActivationSlotsManager,
                isAttack ? combatEntityData.ExtendedAttacks : combatEntityData.ExtendedDefences);
        }

        public void SetStatModifiersMode(bool isStatModified)
        {
            Color backgroundColor;
            Sprite backgroundSprite;
            if (isStatModified)
            {
                backgroundColor = _hbdResourceManager.GetColor(HBDColorID.StatsModifier);
                backgroundSprite = _hbdResourceManager.UISprite(HBDSpriteID.StatsModifierBackground);
            }
            else
            {
                backgroundColor = _hbdResourceManager.GetColor(HBDColorID.Font);
                backgroundSprite = _hbdResourceManager.UISprite(HBDSpriteID.StatsValueBackground);
            }

            _statValueBackground.sprite = backgroundSprite;
            _statValueBackground.color = backgroundColor;
        }

        /// <summary>
        /// Only slots with an assigned die are updated, and such a slot is expected to hold a
        /// controller because it is used without a check.
        /// </summary>
        private void RefreshAllDiceValues(
            List<UI_DiceActivationSlotsManager> extendedView,
            List<DiceActivator> extendedData,
            bool isAnimated)
        {
            for (int i = 0; i < extendedView.Count; i++)
            {
                var diceActivator = extendedData[i];
                for (int j = 0; j < diceActivator.DiceAssigned.Count; j++)
                {
                    var diceSlot = extendedView[i].SlotAt(j);
                    if (diceActivator.DiceAssigned[j] != null)
                    {
                        diceSlot.GetDiceController().SetValue(diceActivator.DiceAssigned[j].Value, isAnimated);
                    }
                }
            }
        }

        /// <summary>
        /// Skips slots that have no assigned die or no controller.
        /// </summary>
        private void ClearDiceIcons(List<UI_DiceActivationSlotsManager> extendedView,
            List<DiceActivator> extendedData)
        {
            for (int i = 0; i < extendedView.Count; i++)
            {
                var diceActivator = extendedData[i];
                for (int j = 0; j < diceActivator.DiceAssigned.Count; j++)
                {
                    var diceSlot = extendedView[i].SlotAt(j);
                    if (diceActivator.DiceAssigned[j] != null && diceSlot.GetDiceController() != null)
                    {
                        diceSlot.GetDiceController().ResetDiceIcons();
                    }
                }
            }
        }

        /// <summary>
        /// Every visited slot is marked not welcome. A slot that has no die in the data but still
        /// holds a controller is cleaned up, with true passed on.
        /// </summary>
        private void RefreshDiceActivationSlotsManagerForStats(List<UI_DiceActivationSlotsManager> extendedView,
            List<DiceActivator> extendedData)
        {
            for (int i = 0; i < extendedView.Count; i++)
            {
                var diceActivator = extendedData[i];
                for (int j = 0; j < diceActivator.DiceAssigned.Count; j++)
                {
                    var diceSlot = extendedView[i].SlotAt(j);
                    diceSlot.IsWelcome = false;

                    //Clean Up Dice Controllers In Slots
                    if (diceActivator.DiceAssigned[j] == null && diceSlot.GetDiceController() != null)
                    {
                        extendedView[i].CleanUpSlot(diceSlot, true);
                    }
                }
            }
        }
    }
}
