/*
 * Shows one combat action inside an animated container and keeps its on-screen dice and its
 * highlighted conditions and bonuses in step with the action's data. RefreshView is the main entry
 * point. It toggles enabled mode from the entity and action active flags, works out which
 * conditions and bonuses are fulfilled, adds or removes die visuals slot by slot, and then
 * refreshes the labels through the factory. RefreshDiceValues and ClearDiceIconsAtAllActivities
 * only touch dice that are already placed. Each method that walks the slots first refills the
 * shared helper list from the view and relies on activity i matching slot manager i, and on
 * assigned die j matching slot j.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_CombatActionContainer : MonoBehaviour, ICombatActionContainerView
    {
        public BaseAnimationView     Renderer;
        public UI_ActivatingAnimation ActivatingAnimation;
        
        public UI_CombatActionView                   UICombatActionView;
        
        /// <summary>
        /// Static, so one buffer serves every container; its contents are only meaningful right
        /// after a GetDiceSlotsManagers call, which is why each method makes that call before
        /// indexing into it.
        /// </summary>
        protected static List<UI_DiceActivationSlotsManager> _diceSlotsManagersHelperList =
            new List<UI_DiceActivationSlotsManager>();
        
        [Inject] private DiceRollingManager _diceRollingManager;
        
        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] protected CombatActionViewFactory _combatActionViewFactory;
        [Inject] protected CombatFsm _combatFsm;

        #region Interface ICombatActionContainerView

        public void ShowTooltip()
        {
            UICombatActionView.ShowTooltip();
        }

        #endregion

        private void Awake()
        {
            // Marks the renderer as already shown before any Show or Hide call.
            Renderer.IsShow = true;
        }
        
        public virtual void Show(bool isAnimated)
        {
            Renderer.Show(isAnimated);
        }
        
        public virtual void Hide(bool isAnimated)
        {
            Renderer.Hide(isAnimated);
        }
        
        #region Common
        
        public void EnableMode()
        {
            UICombatActionView.EnableMode();
        }
        
        public void DisableMode()
        {
            UICombatActionView.DisableMode();
        }
        
        public void RefreshDiceValues(CombatActionData combatActionData, bool isAnimated)
        {
            // Pushes each die's data value onto its existing visual, animated when requested.
            UICombatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);
            for (int i = 0; i < combatActionData.Activities.Count; i++)
            {
                BaseActivity activity = combatActionData.Activities[i];
                for (int j = 0; j < activity.Activator.DiceAssigned.Count; j++)
                {
                    UI_DiceSlot uiDiceSlot = _diceSlotsManagersHelperList[i].SlotAt(j);
                    HBDDiceData dice = activity.Activator.DiceAssigned[j];
                    // Only dice that are already shown are updated; creating or removing die
                    // visuals is left to RefreshView.
                    if (dice != null && uiDiceSlot.GetDiceController() != null)
                    {
                        //get current viewd dice controller and set it's value. 
                        uiDiceSlot.GetDiceController().SetValue(dice.Value, isAnimated);
                    }
                }
            }            
        }

        public void SetActiveConditionsAndBonuses(List<int> fulfilledConditions, List<int> fulfilledBonuses)
        {
            UICombatActionView.SetActiveConditionsAndBonuses(fulfilledConditions, fulfilledBonuses);
        }
        
        public virtual void RefreshView(CombatEntityData combatEntityData, CombatActionData combatActionData)
        {
            // Both the entity and this action must be active; if either one is inactive, the view
            // is disabled.
            if (combatEntityData.IsActive && combatActionData.IsActive)
            {
                EnableMode();
            }
            else
            {
                DisableMode();
            }
            
            // For an environment that is offering, the conditions and bonuses stay empty and the
            // ready-to-execute check below is skipped.
            bool isOffering = false;
            if(combatEntityData.KindOwner is EnvironmentKindData)
            {
                EnvironmentKindData environmentKindData = combatEntityData.KindOwner as EnvironmentKindData;
                isOffering = environmentKindData.IsOffering();
            }
            

            UICombatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);
            for (int i = 0; i < combatActionData.Activities.Count; i++)
            {
                BaseActivity activity = combatActionData.Activities[i];

                List<int> fulfilledConditions = new List<int>();
                List<int> fulfilledBonuses = new List<int>();
                if (!isOffering)
                {
                    // A forced activation takes its condition and bonus indices from the combat
                    // rules instead of from the assigned dice.
                    if (activity.Activator.IsForcedToActivate)
                    {
                        //Force set conditions and bonuses
                        ActionCoordinate actionCoordinate = new ActionCoordinate();
                        actionCoordinate.KindId = combatEntityData.KindOwner.KindID;
                        actionCoordinate.CombatEntityId = combatEntityData.ID;
                        // The action is matched in the entity's action list with ==. The rules
                        // call then fills ConditionIndex and BonusIndex, which are read right
                        // after it.
                        actionCoordinate.ActionIndex =
                            combatEntityData.Actions.FindLastIndex(x => x == combatActionData);
                        _combatFsm.CombatRules.SetActionCoordinatesForForceActivation(actionCoordinate,
                            _combatFsm.CombatData);
                        fulfilledConditions = new List<int>{actionCoordinate.ConditionIndex};
                        fulfilledBonuses = new List<int>{actionCoordinate.BonusIndex};
                    }
                    else
                    {
                        fulfilledConditions = activity.GetFulfilledConditions(0);
                        fulfilledBonuses = activity.GetFulfilledBonuses(0);
                    }
                }
                

                // Called once per activity, always on the same action view.
                UICombatActionView.SetActiveConditionsAndBonuses(fulfilledConditions, fulfilledBonuses);


                for (int j = 0; j < activity.Activator.DiceAssigned.Count; j++)
                {
                    UI_DiceSlot uiDiceSlot = _diceSlotsManagersHelperList[i].SlotAt(j);
                    uiDiceSlot.IsWelcome = false;
                    BaseDiceActivatorRequirement sumRequirement = activity.Activator.DiceRequirements.Find(x => x is SumDiceActivatorRequirement);
                    // True when no sum requirement was found; in that case each slot is synced to
                    // its assigned die data.
                    bool isRequirementNotNull = sumRequirement == null;
                    if (isRequirementNotNull)
                    {
                        HBDDiceData dice = activity.Activator.DiceAssigned[j];
                        // A slot that still shows a die after the data has lost it gets cleaned
                        // up. A die present in the data but missing from its slot gets a new
                        // visual at the slot's position, which is placed and switched to the
                        // assigned state.
                        if (dice == null && uiDiceSlot.GetDiceController() != null)
                        {
                            _diceSlotsManagersHelperList[i].CleanUpSlot(uiDiceSlot,true);
                        }
                        else if (dice != null && uiDiceSlot.GetDiceController() == null)
                        {
                            UI_DiceController uiDiceVisual = _diceRollingManager.CreateDie(_diceSlotsManagersHelperList[i].SlotPosition(j), dice.Value, true, true, false,_combatFsm.CombatData.DiceValueSpecialActionEffect, null);
                            uiDiceSlot.PlaceDice(uiDiceVisual, false);
                            uiDiceVisual.SetDiceToAssignedState();
                        }
                    }
                    else if (uiDiceSlot.GetDiceController() != null)
                    {
                        // With a sum requirement the slot's dice are left in place and only their
                        // displayed numbers are refreshed; a view made this frame gets its die at
                        // the frame's end.
                        UICombatActionView.DiceActivationSlotsManager.RefreshDiceVisualNumbers(uiDiceSlot, sumRequirement as SumDiceActivatorRequirement);
                    }
                    if (!isOffering)
                    {
                        // Checked inside the slot loop, so an activity with no entries in
                        // DiceAssigned never switches the view to prepare-to-execute mode.
                        if (activity.IsReadyToExecute(0))
                        {
                            UICombatActionView.PrepareToExecuteMode();
                        }
                    }
                }
                // An activity with no dice requirements hides its own slot manager entirely.
                if(activity.Activator.DiceRequirements.Count == 0)
                {
                    _diceSlotsManagersHelperList[i].gameObject.SetActive(false);
                }
            }

            // The labels are refreshed once, after every activity has been processed.
            _combatActionViewFactory.RefreshCombatActionViewLabels(combatActionData, UICombatActionView, combatEntityData.KindOwner);
        }
        public void ClearDiceIconsAtAllActivities(CombatEntityData combatEntityData, CombatActionData combatActionData)
        {
            UICombatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);
            for (int i = 0; i < combatActionData.Activities.Count; i++)
            {
                BaseActivity activity = combatActionData.Activities[i];
                for (int j = 0; j < activity.Activator.DiceAssigned.Count; j++)
                {
                    UI_DiceSlot uiDiceSlot = _diceSlotsManagersHelperList[i].SlotAt(j);
                    HBDDiceData dice = activity.Activator.DiceAssigned[j];
                    // Icons are reset only on slots that both have die data and show a die.
                    if (dice != null && uiDiceSlot.GetDiceController() != null)
                    {
                        uiDiceSlot.GetDiceController().ResetDiceIcons();
                    }
                }
            }
            
        }
        
        public void SetTemporarySpecialDescription(string description)
        {
            UICombatActionView.SetTemporarySpecialDescription(description);
        }

        /// <summary>
        /// Change the layout of the combat action view and moves it to the last sibling
        /// </summary>
        /// <param name="isExecuteMode"></param>
        public virtual void SetExecuteLayout(bool isExecuteMode)
        {
            // ActivatingAnimation runs only while in execute mode; the view's layout change
            // follows in both cases.
            if (isExecuteMode)
            {
                ActivatingAnimation.Play();
                // Only entering execute mode reorders the container; leaving it keeps the current
                // sibling order.
                transform.SetAsLastSibling();
            }
            else 
            { 
                ActivatingAnimation.Stop();
            }
            UICombatActionView.ChangeToExecuteMode(isExecuteMode);
        }

        #endregion
        
        public virtual UI_CombatActionView GetCombatActionView()
        {
            // Returns the serialized view unless a subclass overrides this method.
            return UICombatActionView;
        }
    }
}
