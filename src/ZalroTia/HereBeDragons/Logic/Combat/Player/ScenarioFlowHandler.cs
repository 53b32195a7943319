/*
 * Drives a scripted campaign sequence during combat, taking one scenario flow step at a time from
 * the campaign manager and presenting it as a popup, timed wait, monster guide, tutorial or
 * scripted player action. ProcessScenarioFlow handles the current step, and each step ends, either
 * directly or through a UI or input callback, in NextScenarioFlow. NextScenarioFlow advances the
 * scenario and then either processes the following step or calls the completion callback that
 * ProcessScenarioFlow stored. Modal steps pause the combat state machine. Tutorial steps that
 * carry a handler instead swap the player's damage-assignment handlers for scenario-flow variants,
 * or subscribe listeners that advance the flow when the player acts.
 */
using System.Collections;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.Tutorial;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player
{
    public class ScenarioFlowHandler : MonoBehaviour
    {
        [Inject]
        private CombatFsm _combatFsm;

        [Inject]
        private CampaignManager _campaignManager;

        [Inject]
        private UI_CombatManager _uiCombatManager;

        [Inject]
        private UI_GameplayConversation _uiGameplayPopup;

        [Inject]
        private UI_TutorialPopup _uiTutorialPopup;

        [Inject]
        private UI_AttackTargetDetector _uiAttackTargetDetector;

        [Inject]
        private DiceRollingManager _diceRollingManager;

        [Inject]
        private UI_FreeDicePool _uiFreeDicePool;

        [Inject]
        private UI_SkillTooltip _uiSkillTooltip;

        [Inject]
        private UI_EndAssignButton _uiEndAssignButton;

        [Inject]
        private UI_DiceManagersView _uiDiceManagersView;

        [Inject]
        private CommandPointsSpawnManager _commandPointsSpawnManager;
        
        [Inject]
        private UI_BootyPhaseManager _uiBootyPhaseManager;

        [Inject] private UI_MankindCombatManager _uiMankindCombatManager;
        [Inject] private UI_NewCpAbilityPopuop _uiNewCpAbilityPopup;

        [Inject] private UI_GameMonsterGuide _uiMonsterGuide;

        [SerializeField] private ActivateSpeedUpOptions _activateSpeedUpOptions;

        /// <summary>
        /// Completion callback passed to ProcessScenarioFlow; NextScenarioFlow reuses it for every
        /// following step and calls it once no step remains.
        /// </summary>
        private global::System.Action _onProcessScenarioFlowCompleted;
        /// <summary>
        /// Set by AddHandlerToScenarioFlow to close the non-blocking tutorial popup; it stays set
        /// afterwards, so each later external advance calls it again before moving on.
        /// </summary>
        private global::System.Action _externalNextScenarioFlowCallback;
        /// <summary>
        /// Accept-target callback saved by OnHandlerChooseTarget, run and cleared the first time an
        /// AttackTarget blocker lifts that interaction.
        /// </summary>
        private global::System.Action _automaticAcceptTargetCallback;

        /// <summary>
        /// Maps each blocker to one UI control: IsInteractionToBlock true turns the interaction off
        /// and false turns it on. Blockers are applied in list order, so a later entry for the same
        /// type wins.
        /// </summary>
        private void ApplyInteractionBlockers(List<InteractionBlocker> interactionBlockers)
        {
            for (int i = 0; i < interactionBlockers.Count; i++)
            {
                switch (interactionBlockers[i].InteractionType)
                {
                    case InteractionType.Drag:
                        _uiFreeDicePool.ForceEnableDraggingAllDice(!interactionBlockers[i].IsInteractionToBlock);
                        break;
                    case InteractionType.ActionHover:
                        _uiSkillTooltip.AllowShow(!interactionBlockers[i].IsInteractionToBlock);
                        break;
                    case InteractionType.EndAssign:
                        // The end-assign button is hidden entirely when blocked rather than made
                        // non-interactive.
                        if (!interactionBlockers[i].IsInteractionToBlock)
                        {
                            _uiEndAssignButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            _uiEndAssignButton.gameObject.SetActive(false);
                        }
                        break;
                    case InteractionType.CpViewButton:
                        _uiDiceManagersView.ChangeCommandPointsButtonInteractivity(!interactionBlockers[i].IsInteractionToBlock);
                        break;
                    case InteractionType.AttackTarget:
                        // A blocking AttackTarget entry does nothing here; an unblocking one acts
                        // only once a target callback has been saved, clearing the detector's
                        // pending data before accepting the target automatically.
                        if (!interactionBlockers[i].IsInteractionToBlock && _automaticAcceptTargetCallback != null)
                        {
                            _uiAttackTargetDetector.BlockChooseAndApproveTarget(false);
                            _uiAttackTargetDetector.ClearDataBeforeTargetApproved();
                            _automaticAcceptTargetCallback();
                            // Cleared so that a later unblocking entry cannot accept the target a
                            // second time.
                            _automaticAcceptTargetCallback = null;
                        }
                        break;
                    case InteractionType.BootyWindow:
                        _uiBootyPhaseManager.EnableInteractions(!interactionBlockers[i].IsInteractionToBlock);
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the completion callback, applies the current step's blockers, UI operations and
        /// handler removal, then dispatches on its type; NextScenarioFlow re-enters it for each
        /// following step.
        /// </summary>
        public void ProcessScenarioFlow(global::System.Action onCompleted)
        {
            _onProcessScenarioFlowCompleted = onCompleted;
            ScenarioFlowData scenarioFlow =
                _campaignManager.GetCurrentScenarioFlow(_combatFsm.CombatData, _combatFsm.CombatRules);

            // A missing step, an unsupported step type, or a tutorial popup that is still open
            // means nothing is processed: the completion callback runs at once and the scenario is
            // not advanced.
            if (scenarioFlow == null || _uiTutorialPopup.IsOpen ||
                (scenarioFlow.Type != ScenarioFlowContentType.Popup && scenarioFlow.Type != ScenarioFlowContentType.CreateAndMove && scenarioFlow.Type != ScenarioFlowContentType.GenericAction &&
                 scenarioFlow.Type != ScenarioFlowContentType.NewCpAbilityPopup && scenarioFlow.Type != ScenarioFlowContentType.TutorialPopup &&
                 scenarioFlow.Type != ScenarioFlowContentType.MonsterGuide && scenarioFlow.Type != ScenarioFlowContentType.Wait))
            {
                if (_onProcessScenarioFlowCompleted != null)
                {
                    _onProcessScenarioFlowCompleted();
                }

                return;
            }

            if (scenarioFlow != null && scenarioFlow.UiOperations != null)
            {
                // A step carrying a SpeedUpOptions operation is handled on its own. Combat pauses
                // until the speed-up message is dismissed, and the step's blockers, other UI
                // operations, handler removal and type dispatch are all skipped.
                var uiOperation = scenarioFlow.UiOperations.Find(x => x.UiOperationType == UiOperationType.SpeedUpOptions);
                if (uiOperation != null)
                {
                    _combatFsm.Pause();
                    _activateSpeedUpOptions.TriggerSpeedUpOptionsMessage(() =>
                    {
                        _combatFsm.Unpause();
                        NextScenarioFlow();
                        
                    });
                    return;
                }
            }
            
            if (scenarioFlow.InteractionBlockers != null)
            {
                ApplyInteractionBlockers(scenarioFlow.InteractionBlockers);
            }

            if (scenarioFlow.UiOperations != null)
            {
                ExecuteUiAction(scenarioFlow.UiOperations);
            }

            HandlerType handlerType = HandlerType.None;
            bool isHandlerToCreate = false;
            // Handler data with IsHandlerToAdd false restores the player's normal handlers right
            // away, for any step type; adding a handler only happens below, for tutorial popup
            // steps.
            if (scenarioFlow.ScenarioFlowHandlerData != null)
            {
                handlerType = scenarioFlow.ScenarioFlowHandlerData.HandlerType;
                isHandlerToCreate = scenarioFlow.ScenarioFlowHandlerData.IsHandlerToAdd;

                if (!isHandlerToCreate)
                {
                    RemoveHandlerToScenarioFlow(scenarioFlow, handlerType, scenarioFlow.Conditions);
                }
            }

            if (scenarioFlow.Type == ScenarioFlowContentType.Popup)
            {
                // The click subscription is removed in OnGamePlayPopupEnd, so each popup advances
                // the flow once.
                _uiGameplayPopup.OnClicked += OnGamePlayPopupEnd;
                _uiGameplayPopup.Setup(scenarioFlow.Details as GameplayPopupData);
                _uiGameplayPopup.Show(true);
                _combatFsm.Pause();
            }
            else if (scenarioFlow.Type == ScenarioFlowContentType.CreateAndMove)
            {
                // The create-and-move completion callback does nothing, and the flow advances
                // immediately without waiting for the move to finish.
                _uiCombatManager.ProcessCreateAndMove(
                    scenarioFlow.Details as CreateAndMoveScenarioFlowData, OnCreateAndMoveCompleted);
                NextScenarioFlow();
            }
            else if (scenarioFlow.Type == ScenarioFlowContentType.TutorialPopup)
            {
                // With a handler to add, the tutorial is shown without pausing and the flow waits
                // for the player's action; without one, it is a modal popup that pauses combat
                // until it is closed.
                if (handlerType != HandlerType.None && isHandlerToCreate)
                {
                    AddHandlerToScenarioFlow(scenarioFlow, handlerType, scenarioFlow.Conditions);
                }
                else
                {
                    _uiTutorialPopup.Open(scenarioFlow.Details as TutorialPopupData, true, OnTutorialPopupEnd);
                    _combatFsm.Pause();
                }
            }
            else if (scenarioFlow.Type == ScenarioFlowContentType.GenericAction)
            {
                // A generic action step only carries the blockers, UI operations and handler
                // removal already applied above, so the flow moves straight on.
                NextScenarioFlow();
            }
            else if (scenarioFlow.Type == ScenarioFlowContentType.NewCpAbilityPopup)
            {
                var cpData = scenarioFlow.Details as NewCommandPointScenarioFlowContentDetails;
                // Takes the first kind that is MankindData and looks up its command point ability
                // for the step's ability type.
                var mankin =
                    _combatFsm.CombatData.KindDatas.Find(x => x is MankindData) as MankindData;
                var newAbilityData = mankin.CommandPointsAbilityForType(cpData.CommandPointsAbilityType);
                _uiNewCpAbilityPopup.Open(newAbilityData, cpData.IsAbilityNew, OnNewCpAbilityPopupClosed);
                _combatFsm.Pause();
            }
            else if (scenarioFlow.Type == ScenarioFlowContentType.MonsterGuide)
            {
                ShowMonsterGuide(scenarioFlow.Details as MonsterGuideFlowData);
            }
            else if (scenarioFlow.Type == ScenarioFlowContentType.Wait)
            {
                WaitScenarioFlow(scenarioFlow.Details as WaitScenarioFlowData);
            }
        }

        /// <summary>
        /// Pauses combat and resumes it after the step's Time, then advances. WaitForSeconds counts
        /// scaled game time, so a Time of 2 with a time scale of 0.5 takes 4 real seconds.
        /// </summary>
        private void WaitScenarioFlow(WaitScenarioFlowData waitScenarioFlowData)
        {
            _combatFsm.Pause();
            StartCoroutine(WaitScenarioFlowCore(waitScenarioFlowData.Time));
        }

        private IEnumerator WaitScenarioFlowCore(float time)
        {
            yield return new WaitForSeconds(time);
            _combatFsm.Unpause();
            NextScenarioFlow();
        }

        private void ShowMonsterGuide(MonsterGuideFlowData monsterGuideFlowData)
        {
            // List.Find returns null when no guide has the requested Id, and that null is passed
            // to the guide view.
            var monsterGuideData =
                _campaignManager.MonsterGuideData.Find(x => x.Id == monsterGuideFlowData.MonsterGuideDataId);
            _uiMonsterGuide.Open(monsterGuideData, OnHideMonsterGuide);
            _combatFsm.Pause();
        }

        private void OnHideMonsterGuide()
        {
            NextScenarioFlow();
        }

        /// <summary>
        /// Returns the phase of the first TurnScenarioFlowCondition in the list, or None when there
        /// is none; the handler selection treats None as a non-salvo phase.
        /// </summary>
        private CombatPhaseType GetCurrentCombatPhase(List<BaseScenarioFlowCondition> conditions)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                if (conditions[i] is TurnScenarioFlowCondition turnCondition)
                {
                    return turnCondition.CombatPhaseType;
                }
            }

            return CombatPhaseType.None;
        }

        /// <summary>
        /// Only AttackTarget is handled: it swaps a scenario-flow damage handler back to its normal
        /// counterpart. The salvo variant is checked first, so at most one swap happens per call,
        /// and other handler types leave the player unchanged.
        /// </summary>
        private void RemoveHandlerToScenarioFlow(ScenarioFlowData scenarioFlowData, HandlerType handlerTypeName,
            List<BaseScenarioFlowCondition> conditions)
        {
            if (handlerTypeName == HandlerType.AttackTarget)
            {
                var player = _combatFsm.GetPlayerByKindType(scenarioFlowData.ScenarioFlowHandlerData.SourceKindType);

                if (player.DoHandlerExist(typeof( ScenarioFlowHumanMankindSingleAssignSalvoHandler)))
                {
                    player.DeleteHandler(typeof(ScenarioFlowHumanMankindSingleAssignSalvoHandler));
                    player.CreateHandler(typeof(HumanMankindSingleAssignSalvoHandler));
                }
                else if(player.DoHandlerExist(typeof(ScenarioFlowHumanMankindAssignDamageAnyEffectHandler)))
                {
                    player.DeleteHandler(typeof(ScenarioFlowHumanMankindAssignDamageAnyEffectHandler));
                    player.CreateHandler(typeof(HumanMankindAssignDamageAnyEffectHandler));
                }
            }
        }

        /// <summary>
        /// Runs the UI operations in list order, with each operation type mapped to one view call.
        /// </summary>
        private void ExecuteUiAction(List<UiOperationExecute> uiOperations)
        {
            for (int i = 0; i < uiOperations.Count; i++)
            {
                if (uiOperations[i].UiOperationType == UiOperationType.SpawnCollectableCp)
                {
                    var data = uiOperations[i] as UiOperationSpawnCollectableCp;
                    List<Vector2> positions = new List<Vector2>();
                    // Spreads the command points along a row: entry j sits at x = -2j with a
                    // height between 1.3 and 2.1, so three points land at x 0, -2 and -4.
                    for (int j = 0; j < data.CpToSpawnCount; j++)
                    {
                        positions.Add(new Vector2(j * -2, Random.Range(1.3f, 2.1f)));
                    }

                    _commandPointsSpawnManager.SpawnCommandPointsOnPosition(positions);
                }
                else if (uiOperations[i].UiOperationType == UiOperationType.HideCpView)
                {
                    _uiDiceManagersView.ShowHideCpExtendedView(false, true);
                }
                else if (uiOperations[i].UiOperationType == UiOperationType.Tooltip)
                {
                    var tooltipData = uiOperations[i] as UiOperationActionTooltip;
                    var kind = _combatFsm.CombatData.KindDataForType(tooltipData.TargetKindType);
                    // EntityIndex and ActionIndex are used directly as indices into the kind's
                    // entities and that entity's actions. The resulting combat action id selects
                    // which action container shows its tooltip.
                    var entityData = kind.CombatEntities[tooltipData.EntityIndex];
                    var action = entityData.Actions[tooltipData.ActionIndex];
                    var combatActionId = _combatFsm.CombatRules.CombatActionId(entityData, action);
                    var actionContainer = _uiMankindCombatManager.GetCombatActionContainerViewByActionId(combatActionId);
                    actionContainer.ShowTooltip();
                }
                else if (uiOperations[i].UiOperationType == UiOperationType.HideAction)
                {
                    _uiSkillTooltip.ForceHide();
                }
                else if (uiOperations[i].UiOperationType == UiOperationType.AnimateStat)
                {
                    var animationStatData = uiOperations[i] as UiOperationStatsAnimation;
                    var kind = _combatFsm.CombatData.KindDataForType(animationStatData.TargetKindType);
                    // An out-of-range entity index returns from the whole method, so operations
                    // after it in the list are not run.
                    if (animationStatData.EntityIndex >= kind.CombatEntities.Count)
                        return;
                    // The final flag is true only when the operation names the Attack element; any
                    // other element passes false.
                    _uiCombatManager.AnimateStatValue(true, kind.KindID,
                        kind.CombatEntities[animationStatData.EntityIndex].ID,
                        animationStatData.UiElementName == UiElementName.Attack);
                }
                else if (uiOperations[i].UiOperationType == UiOperationType.StopStatsAnimation)
                {
                    _uiCombatManager.StopAllStatsAnimations();
                }
                
                if (uiOperations[i].UiOperationType == UiOperationType.SpeedUpOptions)
                {
                    _activateSpeedUpOptions.TriggerSpeedUpOptionsMessage(null);
                }
            }
        }

        /// <summary>
        /// Replaces the player's normal damage-assignment handler with its scenario-flow variant:
        /// the single-assign salvo handler in the Salvo phase, and the any-effect handler in every
        /// other phase, None included.
        /// </summary>
        private void CreateAssignDamageHandler(HBDPlayer hbdPlayer, CombatPhaseType combatPhaseType)
        {
            if (combatPhaseType == CombatPhaseType.Salvo)
            {
                hbdPlayer.DeleteHandler(typeof(HumanMankindSingleAssignSalvoHandler));
                hbdPlayer.CreateHandler(typeof(ScenarioFlowHumanMankindSingleAssignSalvoHandler));
            }
            else
            {
                hbdPlayer.DeleteHandler(typeof(HumanMankindAssignDamageAnyEffectHandler));
                hbdPlayer.CreateHandler(typeof(ScenarioFlowHumanMankindAssignDamageAnyEffectHandler));
            }
        }

        /// <summary>
        /// Sets up a tutorial step that waits for a player action by installing scenario-flow
        /// handlers or subscribing a listener. It then opens the tutorial popup without a close
        /// callback and records CloseTutorialPopup, so the popup closes when the action reports
        /// back through NextScenarioFlowFromExternalHandler or OnHandlerChooseTarget.
        /// </summary>
        private void AddHandlerToScenarioFlow(ScenarioFlowData scenarioFlowData, HandlerType handlerTypeName,
            List<BaseScenarioFlowCondition> conditions)
        {
            var combatPhaseType = GetCurrentCombatPhase(conditions);

            var player = _combatFsm.GetPlayerByKindType(scenarioFlowData.ScenarioFlowHandlerData.SourceKindType);

            // The handler type that CreateAssignDamageHandler would install for this phase, used
            // to tell whether the swap has already happened.
            var tutorialHandler = combatPhaseType == CombatPhaseType.Salvo
                ? typeof(ScenarioFlowHumanMankindSingleAssignSalvoHandler)
                : typeof(ScenarioFlowHumanMankindAssignDamageAnyEffectHandler);

            if (handlerTypeName == HandlerType.ChooseTarget)
            {
                if (!player.DoHandlerExist(tutorialHandler))
                {
                    CreateAssignDamageHandler(player, combatPhaseType);
                }

                _combatFsm.Unpause();
            }
            else if (handlerTypeName == HandlerType.AttackTarget)
            {
                // When the scenario-flow handler is already installed, target selection and input
                // tracking are only unblocked, without calling Unpause.
                if (player.DoHandlerExist(tutorialHandler))
                {
                    _uiAttackTargetDetector.BlockChooseAndApproveTarget(false);
                    _uiAttackTargetDetector.BlockInputTracking(false);
                }
                else
                {
                    CreateAssignDamageHandler(player, combatPhaseType);
                    _combatFsm.Unpause();
                }
            }
            else if (handlerTypeName == HandlerType.RollDice)
            {
                // This branch and the ShowCp, ReRoll and GetAllCP branches leave the pause state
                // as it is; only ChooseTarget, AssignDice, EndAssign and the AttackTarget swap
                // call Unpause.
                _diceRollingManager.onRollingEnd += OnRollingEnd;
            }
            else if (handlerTypeName == HandlerType.AssignDice)
            {
                _uiFreeDicePool.OnAssignDiceCompleted += OnAssignDiceCompleted;
                _combatFsm.Unpause();
            }
            else if (handlerTypeName == HandlerType.EndAssign)
            {
                _uiEndAssignButton.OnEndAssign += OnEndAssignCompleted;
                _combatFsm.Unpause();
            }
            else if (handlerTypeName == HandlerType.ShowCp)
            {
                _uiDiceManagersView.OnCommandPointViewVisibilityChanged +=
                    OnCommandPointViewVisibilityChanged;
            }
            else if (handlerTypeName == HandlerType.ReRoll)
            {
                _uiFreeDicePool.OnPreparingDiceCompleted += OnAssignDiceByReRollCompleted;
            }
            else if(handlerTypeName == HandlerType.GetAllCP)
            {
                _commandPointsSpawnManager.AddListenerToAllCommandPointsCollectibles(NextScenarioFlowFromExternalHandler);
            }

            _uiTutorialPopup.Open(scenarioFlowData.Details as TutorialPopupData, false, null);

            _externalNextScenarioFlowCallback = CloseTutorialPopup;
        }

        /// <summary>
        /// Removes its own subscription before advancing, so a later dice preparation does not
        /// advance the flow again.
        /// </summary>
        public void OnAssignDiceByReRollCompleted()
        {
            _uiFreeDicePool.OnPreparingDiceCompleted -= OnAssignDiceByReRollCompleted;
            NextScenarioFlowFromExternalHandler();
        }

        public void OnCommandPointViewVisibilityChanged(bool isVisible)
        {
            // Only showing the command point view counts; hiding it keeps the listener subscribed
            // for the next change.
            if (!isVisible)
            {
                return;
            }

            _uiDiceManagersView.OnCommandPointViewVisibilityChanged -= OnCommandPointViewVisibilityChanged;
            NextScenarioFlowFromExternalHandler();
        }

        /// <summary>
        /// Unsubscribes first, so the end-assign button advances the flow once per tutorial step.
        /// </summary>
        public void OnEndAssignCompleted()
        {
            _uiEndAssignButton.OnEndAssign -= OnEndAssignCompleted;
            NextScenarioFlowFromExternalHandler();
        }

        private void OnGamePlayPopupEnd(){
            _uiGameplayPopup.OnClicked -= OnGamePlayPopupEnd;
            NextScenarioFlow();
        }

        /// <summary>
        /// The passed dice controller is not used; any completed assignment advances the flow once.
        /// </summary>
        public void OnAssignDiceCompleted(UI_DiceController diceControllers)
        {
            _uiFreeDicePool.OnAssignDiceCompleted -= OnAssignDiceCompleted;
            NextScenarioFlowFromExternalHandler();
        }

        /// <summary>
        /// Unsubscribes before advancing, so the next roll does not skip another step.
        /// </summary>
        public void OnRollingEnd(List<UI_DiceController> diceControllers)
        {
            _diceRollingManager.onRollingEnd -= OnRollingEnd;
            NextScenarioFlowFromExternalHandler();
        }

        /// <summary>
        /// Saves the accept-target callback for a later AttackTarget unblock, closes the recorded
        /// tutorial popup if there is one, and advances to the next step.
        /// </summary>
        public void OnHandlerChooseTarget(global::System.Action automaticAcceptTargetCallback)
        {
            _automaticAcceptTargetCallback = automaticAcceptTargetCallback;
            if (_externalNextScenarioFlowCallback != null)
            {
                _externalNextScenarioFlowCallback();
            }

            NextScenarioFlow();
        }

        /// <summary>
        /// Shared completion path for the action listeners: it closes the recorded tutorial popup,
        /// then advances.
        /// </summary>
        public void NextScenarioFlowFromExternalHandler()
        {
            if (_externalNextScenarioFlowCallback != null)
            {
                _externalNextScenarioFlowCallback();
            }

            NextScenarioFlow();
        }

        private void CloseTutorialPopup()
        {
            _uiTutorialPopup.Close();
        }

        /// <summary>
        /// Tells the current scenario to move to its next flow step and re-enters
        /// ProcessScenarioFlow for it with the same completion callback. With no further step, it
        /// calls that callback instead. Steps that finish synchronously, such as GenericAction or
        /// CreateAndMove, therefore recurse once per step.
        /// </summary>
        private ScenarioFlowData NextScenarioFlow()
        {
            ScenarioData currentScenario = _campaignManager.GetCurrentScenarioData();
            currentScenario.NextScenarioFlow();

             var newScenarioFlow =
                _campaignManager.GetCurrentScenarioFlow(_combatFsm.CombatData, _combatFsm.CombatRules);

            if (newScenarioFlow != null)
            {
                ProcessScenarioFlow(_onProcessScenarioFlowCompleted);
                return newScenarioFlow;
            }
            
            _onProcessScenarioFlowCompleted();

             return null;
        }

        private void OnCreateAndMoveCompleted()
        {
        }

        private void OnTutorialPopupEnd()
        {
            NextScenarioFlow();
        }
        private void OnNewCpAbilityPopupClosed()
        {
            NextScenarioFlow();
        }
    }
}
