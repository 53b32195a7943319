/*
 * Lets a human player assign the attack of the source combat entity during a scenario flow. The
 * target is chosen from the enemies, or is the single entity the scenario step names. Activate
 * only empties the shared target list. ProcessRequest builds the targets, shows attack pointers,
 * starts the target detector and pauses the FSM dispatcher. The _isProcessing flag is raised just
 * before tracking starts and dropped in Deactivate, and approvals arriving while it is down are
 * ignored. On approval the chosen entity is written into the request's interaction coordinate, the
 * response is sent and the dispatcher unpauses. On a ChooseTarget step the scenario flow handler
 * decides when that approval happens.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Salvo;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    /// <summary>
    /// Handler that assigns the attack of the currently assigned combat entity to any local enemy
    /// 
    /// Can be used only with SingleAssignSalvoRequest type of requests
    /// </summary>
    public class ScenarioFlowHumanMankindSingleAssignSalvoHandler : CombatHandler
    {
        [Inject] private CampaignManager _campaignManager;
        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private UI_AttackTargetDetector _uiAttackTargetDetector;
        [Inject] private ScenarioFlowHandler _scenarioFlowHandler;
        
        /// <summary>
        /// Static list shared by all instances of this handler. It is emptied in Activate and
        /// refilled in ProcessRequest before being passed to the pointer display and the detector.
        /// </summary>
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();
        
        
        /// <summary>
        /// Target detected on a ChooseTarget step, held until the scenario flow handler calls
        /// ExternalAcceptTarget.
        /// </summary>
        private CombatEntityData _chosenCombatEntityTarget;
        
        /// <summary>
        /// True only from the start of tracking in ProcessRequest until Deactivate;
        /// OnCombatEntityTargetApproved returns early while it is false.
        /// </summary>
        private bool _isProcessing;
        
        public override bool CanHandleRequest(Evsalor.Fsm.Request.BaseRequest request)
        {
            return request is SingleAssignSalvoRequest;
        }
        
        protected SingleAssignSalvoRequest SingleSalvoRequest()
        {
            return Request as SingleAssignSalvoRequest;
        }
        
        public override void Activate()
        {
            s_targets.Clear();
        }

        public override void Deactivate()
        {
            _isProcessing = false;
            // Removing the ChooseTarget subscription here covers deactivation before any target
            // was detected.
            _uiAttackTargetDetector.OnTargetDetected -= OnCombatEntityTargetChoosen;
            _uiCombatManager.ChangeCombatPointersVisibility(SingleSalvoRequest().InteractionCoordinate.SourceKindId, SingleSalvoRequest().InteractionCoordinate.SourceCombatId, 
                false, null, HBDSpriteID.CombatPointerAttack);
        }
        
        private void OnCombatEntityTargetChoosen(CombatEntityData combatEntityData)
        {
            // One-shot: unsubscribing first keeps later detections from replacing the held target.
            _uiAttackTargetDetector.OnTargetDetected -= OnCombatEntityTargetChoosen;

            ScenarioFlowData scenarioFlowData = _campaignManager.GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());

            if (scenarioFlowData.ScenarioFlowHandlerData.HandlerType == HandlerType.ChooseTarget)
            {
                _chosenCombatEntityTarget = combatEntityData;
                // Further input is blocked while the scenario flow handler decides when to accept
                // the target through ExternalAcceptTarget.
                _uiAttackTargetDetector.BlockInputTracking(true);

                _scenarioFlowHandler.OnHandlerChooseTarget(ExternalAcceptTarget);
            }
        }        
        
        private void ExternalAcceptTarget()
        {
            OnCombatEntityTargetApproved(_chosenCombatEntityTarget);
        }        
        
        /// <summary>
        /// Attack the combat entity
        /// </summary>
        /// <param name="combatEntityData"></param>
        protected void OnCombatEntityTargetApproved(CombatEntityData combatEntityData)
        {
            // Ignores approvals that arrive before ProcessRequest has started tracking or after
            // Deactivate.
            if (!_isProcessing)
                return;
            ScenarioFlowData scenarioFlowData = _campaignManager.GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());
            // The step may have no handler data. Only an AttackTarget step advances the scenario
            // flow here, before the destination is written.
            if (scenarioFlowData.ScenarioFlowHandlerData != null && scenarioFlowData.ScenarioFlowHandlerData.HandlerType == HandlerType.AttackTarget)
            {
                _scenarioFlowHandler.NextScenarioFlowFromExternalHandler();
            }
            
            SingleSalvoRequest().InteractionCoordinate.DestinationKindId = combatEntityData.KindOwner.KindID;
            SingleSalvoRequest().InteractionCoordinate.DestinationCombatId = combatEntityData.ID;
            _fsmDispatcher.SendRequestResponse();
            
            _fsmDispatcher.Unpause();
        }

        public override void ProcessRequest()
        {
            ScenarioFlowData scenarioFlowData = _campaignManager.GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());
            ScenarioFlowAttackHandlerData attackData = scenarioFlowData.ScenarioFlowHandlerData as ScenarioFlowAttackHandlerData;

            // ChooseTarget steps block direct choose-and-approve and route the first detection to
            // OnCombatEntityTargetChoosen.
            if (attackData.HandlerType == HandlerType.ChooseTarget)
            {
                _uiAttackTargetDetector.BlockChooseAndApproveTarget(true);
                _uiAttackTargetDetector.OnTargetDetected += OnCombatEntityTargetChoosen;                
            }
            
            // A negative index offers every enemy at any range of the source entity, found in the
            // kind whose ID is SourceKindId. Otherwise only CombatEntities[TargetEntityIndex] of
            // the kind for TargetKindType is offered; for example, index 0 offers that kind's
            // first entity alone.
            if (attackData.TargetEntityIndex < 0)
            {
                KindData sourceKindData = GetCombatData().KindDataForID(SingleSalvoRequest().InteractionCoordinate.SourceKindId);
            
                GetCombatRules().GetPotentialTargetsForRangeAny(
                    sourceKindData.CombatEntityForId(SingleSalvoRequest().InteractionCoordinate.SourceCombatId), 
                    Data.Action.ActionEffect.ActionRangeType.All, 
                    Data.Action.ActionEffect.ActionScopeType.Enemy, 
                    GetCombatData(), 
                    s_targets);
            }
            else
            {
                KindData kindData = GetCombatData().KindDataForType(attackData.TargetKindType);
                CombatEntityData combatEntityData = kindData.CombatEntities[attackData.TargetEntityIndex];
                s_targets.Add(combatEntityData);
            }
            
            // Show Entites available for assignation            
            _uiCombatManager.ChangeCombatPointersVisibility(SingleSalvoRequest().InteractionCoordinate.SourceKindId, SingleSalvoRequest().InteractionCoordinate.SourceCombatId, true, s_targets, HBDSpriteID.CombatPointerAttack);                                
            
            // Show Concrete Attack
            _isProcessing = true;
            // -1 is passed where the damage-effect handler passes the request's damage value.
            _uiAttackTargetDetector.StartTracking(SingleSalvoRequest().InteractionCoordinate.SourceKindId, SingleSalvoRequest().InteractionCoordinate.SourceCombatId, s_targets, 
                OnCombatEntityTargetApproved, -1);     
            
            // Paused until OnCombatEntityTargetApproved sends the response and unpauses.
            _fsmDispatcher.Pause();
        }   
    }
}
