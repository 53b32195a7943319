/*
 * Lays out and fills the dice slots of one dice activator. Each slot pairs by index with one entry
 * of the activator's DiceRequirements, and a die is accepted into a slot only when its value
 * fulfils that entry. SetSlotsCountByDiceActivator sizes the row and, for OR evaluation, inserts
 * separator objects between the slots, while GetSlotsWidth and SetContainersSize size the
 * containers. RefreshDiceAndRequirements rebuilds dice from the activator's assigned values, or,
 * when a sum requirement exists, collapses the row to a single die whose every face shows the
 * running sum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Logic.Combat;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceActivationSlotsManager : UI_DiceSlotsManager
    {
        /// <summary>
        /// Requirements in slot order: entry i is checked against the die in slot i, so the list
        /// must be assigned before slots are initialized or dice are dropped.
        /// </summary>
        private List<BaseDiceActivatorRequirement> _diceActivatorRequirements;
        [Inject] private UI_DiceActivationSlotFactory _diceActivationSlotFactory;
        [Inject] private CombatFsm _combatFsm;
        [Inject] private DiceRollingManager _diceRollingManager;
        [Inject] private UI_CombatManager _uiCombatManager;

        /// <summary>
        /// Prefab instantiated under tSlotsParent between neighbouring slots when requirements are
        /// evaluated as OR.
        /// </summary>
        public GameObject OrRequirementsEvaulationSeparator;

        /// <summary>
        /// Re-binds the existing slots to a new activator without changing their count; the
        /// requirements are stored first because InitializeSlot reads them by slot index.
        /// </summary>
        public void InitializeSlots(DiceActivator diceActivator, IKindCombatManager owner)
        {
            Owner = owner;
            _diceActivatorRequirements = diceActivator.DiceRequirements;
            if (_slots.Count > 0)
            {
                for (int i = 0; i < _slots.Count; i++)
                {
                    this.InitializeSlot(_slots[i].gameObject, i);
                }
            }
        }

        public void SetSlotsCountByDiceActivator(DiceActivator diceActivator, IKindCombatManager owner)
        {
            Owner = owner;

            // Stored before the other steps because SetDiceSlotsOperatiors reads its Count.
            _diceActivatorRequirements = diceActivator.DiceRequirements;
            this.SetSlotsCount(diceActivator.DiceRequirements.Count);
            SetDiceSlotsOperatiors(diceActivator.EvaulationType);
        }

        private void SetDiceSlotsOperatiors(RequirementsEvaulationType requirementsEvaulationType)
        {
            // With zero or one requirement there is no gap between slots that needs a separator.
            if (_diceActivatorRequirements.Count < 2)
            {
                return;
            }

            int countOfAdded = 0;
            if (requirementsEvaulationType == RequirementsEvaulationType.OR)
            {
                // Each separator goes before slot i, and countOfAdded shifts the index past the
                // separators already inserted. With three slots, i = 1 gives index 1 and i = 2
                // gives index 3, producing slot, separator, slot, separator, slot, provided the
                // slots are the first children of tSlotsParent.
                for (int i = 1; i < _diceActivatorRequirements.Count; i++)
                {
                    GameObject goSlot = Instantiate(OrRequirementsEvaulationSeparator, tSlotsParent);
                    goSlot.transform.SetSiblingIndex(i + countOfAdded);
                    countOfAdded++;
                }

                //Adjust spacing in case of OR
                tSlotsParent.GetComponent<HorizontalLayoutGroup>().spacing = 0;
            }
        }

        /// <summary>
        /// ForceUpdateCanvases applies the new sizes to the layout at once rather than at the next
        /// canvas update.
        /// </summary>
        public void SetContainersSize(Vector2 containerSize, Vector2 slotContainerSize)
        {
            RectTransform rTransform = transform as RectTransform;
            rTransform.sizeDelta = containerSize;

            rTransform = tSlotsParent as RectTransform;
            rTransform.sizeDelta = slotContainerSize;

            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Width the slot row needs: 70 per slot, 5 between neighbours, plus 20 for each OR
        /// separator, of which there is one fewer than slots. Three slots give 70*3 + 5*2 = 220, or
        /// 220 + 2*20 = 260 under OR.
        /// </summary>
        public float GetSlotsWidth(RequirementsEvaulationType requirementsEvaulationType)
        {
            int newSlotsCount = _slots.Count;

            const float slotWidth = 70f;
            const float slotsPadding = 5f;
            const int orOperatorWidth = 20;

            int countOfOrSeparators = requirementsEvaulationType == RequirementsEvaulationType.OR ? _slots.Count - 1 : 0;
            
            return slotWidth * newSlotsCount + slotsPadding * (newSlotsCount - 1) + countOfOrSeparators * orOperatorWidth;
        }

        /// <summary>
        /// When any requirement is a sum requirement, only the first one is used and the row shows
        /// a single die. Otherwise each index of DiceAssigned either clears its slot when null or
        /// gets a newly created die with that value, which still goes through OnDiceDropOnSlot so
        /// the slot's requirement decides whether it is placed.
        /// </summary>
        public void RefreshDiceAndRequirements(DiceActivator diceActivator)
        {
            _diceActivatorRequirements = diceActivator.DiceRequirements;

            if (_diceActivatorRequirements.Exists(x => x is SumDiceActivatorRequirement))
            {
                SetDiceForSumDiceActivatorRequirements(_diceActivatorRequirements.Find(x => x is SumDiceActivatorRequirement) as SumDiceActivatorRequirement);
            }
            else
            {
                for (int i = 0; i < diceActivator.DiceAssigned.Count; i++)
                {
                    var dataDice = diceActivator.DiceAssigned[i];
                
                    if (dataDice == null)
                    {
                        CleanUpSlot(this.SlotAt(i));
                    }
                    else
                    {
                        UI_DiceSlot uiDiceSlot = this.SlotAt(i);
                        UI_DiceController uiController = _diceRollingManager.CreateDie(SlotPosition(i), dataDice.Value);
                        OnDiceDropOnSlot(uiDiceSlot, uiController);
                    }   
                }
            }
        }

        /// <summary>
        /// Defers the refresh to the end of the current frame, so slot positions are read after
        /// that frame has been laid out and rendered.
        /// </summary>
        public void RefreshDiceAndRequirementsAfterCreateView(DiceActivator diceActivator)
        {
            StartCoroutine(RefreshingDice(diceActivator));
        }

        IEnumerator RefreshingDice(DiceActivator diceActivator)
        {
            yield return new WaitForEndOfFrame();
            RefreshDiceAndRequirements(diceActivator);
        }

        /// <summary>
        /// Sets all six faces to the requirement's CurrentSumValue, so the die shows the current
        /// sum whichever face it reads.
        /// </summary>
        public void RefreshDiceVisualNumbers(UI_DiceSlot uiDiceSlot, SumDiceActivatorRequirement sumDiceActivatorRequirement)
        {
            UI_DiceController uiDiceController = uiDiceSlot.GetDiceController();
            uiDiceController.SetVisualNumbers(new Dictionary<int, int>
            {
                {1, sumDiceActivatorRequirement.CurrentSumValue},
                {2, sumDiceActivatorRequirement.CurrentSumValue},
                {3, sumDiceActivatorRequirement.CurrentSumValue},
                {4, sumDiceActivatorRequirement.CurrentSumValue},
                {5, sumDiceActivatorRequirement.CurrentSumValue},
                {6, sumDiceActivatorRequirement.CurrentSumValue},
            });
        }

        /// <summary>
        /// Forces a single slot. The die is created only if the slot has none yet; otherwise the
        /// existing die's numbers are updated in place.
        /// </summary>
        protected void SetDiceForSumDiceActivatorRequirements(SumDiceActivatorRequirement sumDiceActivatorRequirement)
        {
            this.SetSlotsCount(1);
            UI_DiceSlot uiDiceSlot = this.SlotAt(0);
            
            if (uiDiceSlot.GetDiceController() == null)
            {
                StartCoroutine(DelayedCreateAndPlaceSumActivatorDice(sumDiceActivatorRequirement));
            }
            else
            {
                RefreshDiceVisualNumbers(uiDiceSlot, sumDiceActivatorRequirement);
            }
        }

        /// <summary>
        /// StartCoroutine runs this body up to its first yield straight away, so the die is
        /// created, placed and offered to the slot in the calling frame; only FixScale waits for
        /// the end of the frame.
        /// </summary>
        IEnumerator DelayedCreateAndPlaceSumActivatorDice(SumDiceActivatorRequirement sumDiceActivatorRequirement)
        {
            UI_DiceSlot uiDiceSlot = this.SlotAt(0);
            UI_DiceController uiDiceController = _diceRollingManager.CreateDie(SlotPosition(0), 0, false, false);
            // Dragging is turned off, so the sum die stays in its slot.
            uiDiceController.SetDiceToAssignedState();
            uiDiceSlot.PlaceDice(uiDiceController, false);

            OnDiceDropOnSlot(uiDiceSlot, uiDiceController);
            
            
            
            yield return new WaitForEndOfFrame();
            uiDiceController.FixScale();
        }

        protected override GameObject CreateSlot()
        {
            return _diceActivationSlotFactory.Create(this.transform);
        }

        protected override UI_DiceSlot InitializeSlot(GameObject goSlot, int slotIndex)
        {
            // The slot object must carry a UI_DiceActivationSlot component, which receives the
            // requirement with the same index.
            UI_DiceActivationSlot slot = goSlot.GetComponent<UI_DiceActivationSlot>();
            slot.Initialize(this, _diceActivatorRequirements[slotIndex]);
            return slot;
        }

        public override bool OnDiceDropOnSlot(UI_DiceSlot slot, UI_DiceController currentDice)
        {
            // Contains is checked first, so the requirement lookup runs only for slots of this
            // manager. A die whose value fails the slot's requirement is refused with false, and
            // the base placement is skipped.
            if (_slots.Contains(slot) && _diceActivatorRequirements[SlotIndexOf(slot)].IsFulfil(currentDice.DiceValue))
            {
                return base.OnDiceDropOnSlot(slot, currentDice);
            }
            else
            {
                return false;
            }
        }
    }
}
