/*
 * Lets a human player pick the target of a damage effect while a campaign scenario flow drives
 * combat. Activate fills the target list in one of two ways. It either asks the combat rules for
 * every entity allowed by the request's range and scope, or it uses the single entity that the
 * scenario step names. It then shows attack pointers and starts the target detector.
 * ProcessRequest pauses the FSM dispatcher until approval writes the destination into the request,
 * sends the response and unpauses. On a ChooseTarget step the detected target is held, and the
 * scenario flow handler decides when it is accepted.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Salvo;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class ScenarioFlowHumanMankindAssignDamageAnyEffectHandler : CombatHandler
    {
        [Inject] private UI_AttackTargetDetector _uiAttackTargetDetector;
        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private UI_CharacterPanel _uiCharacterPanel;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private CampaignManager _campaignManager;
        [Inject] private ScenarioFlowHandler _scenarioFlowHandler;

        /// <summary>
        /// Static list reused by every instance of this handler. It is cleared at the start of
        /// Activate so targets from an earlier request never carry over, then handed to the pointer
        /// display and the detector.
        /// </summary>
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();

        /// <summary>
        /// Target detected on a ChooseTarget step, kept until the scenario flow handler calls
        /// ExternalAcceptTarget.
        /// </summary>
        private CombatEntityData _chosenCombatEntityTarget;

        public override bool CanHandleRequest(Evsalor.Fsm.Request.BaseRequest request)
        {
            return request is AssignDamageAnyEffectRequest;
        }

        protected AssignDamageAnyEffectRequest DamageAnyEffectRequest()
        {
            return Request as AssignDamageAnyEffectRequest;
        }

        public override void Activate()
        {
            s_targets.Clear();

            ScenarioFlowData scenarioFlowData = _campaignManager.GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());
            ScenarioFlowAttackHandlerData attackData = scenarioFlowData.ScenarioFlowHandlerData as ScenarioFlowAttackHandlerData;

            // On a ChooseTarget step, direct choose-and-approve is blocked and the first detection
            // goes to OnCombatEntityTargetChoosen instead.
            if (attackData.HandlerType == HandlerType.ChooseTarget)
            {
                _uiAttackTargetDetector.BlockChooseAndApproveTarget(true);
                _uiAttackTargetDetector.OnTargetDetected += OnCombatEntityTargetChoosen;
            }

            // A negative index means the step fixes no target, so the rules offer every entity
            // within the request's range and scope of the source entity, taken from the current
            // kind. Otherwise only one entity is offered: for example, TargetEntityIndex 2 offers
            // just CombatEntities[2] of the kind for TargetKindType.
            if (attackData.TargetEntityIndex < 0)
            {
                GetCombatRules().GetPotentialTargetsForRangeAny(GetCombatData().CurrentKindData().CombatEntityForId(DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId), 
                    DamageAnyEffectRequest().Range, 
                    DamageAnyEffectRequest().Scope, 
                    GetCombatData(), s_targets);
            }
            else
            {
                KindData kindData = GetCombatData().KindDataForType(attackData.TargetKindType);
                CombatEntityData combatEntityData = kindData.CombatEntities[attackData.TargetEntityIndex];
                s_targets.Add(combatEntityData);
            }
            
            _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_DamageShout", true) + " " + _hbdLocaleManager.GetString("STR_ChooseTarget", true));
            _uiCombatManager.ChangeCombatPointersVisibility(DamageAnyEffectRequest().InteractionCoordinate.SourceKindId, DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId, 
                true, s_targets, HBDSpriteID.CombatPointerAttack);
            
            // The detector calls OnCombatEntityTargetApproved on approval and is also given the
            // request's damage value.
            _uiAttackTargetDetector.StartTracking(DamageAnyEffectRequest().InteractionCoordinate.SourceKindId, DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId,
                s_targets,OnCombatEntityTargetApproved,
                DamageAnyEffectRequest().Damage);     
        }

        public override void Deactivate()
        {
            _uiCombatManager.ChangeCombatPointersVisibility(DamageAnyEffectRequest().InteractionCoordinate.SourceKindId, DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId, 
                false, null, HBDSpriteID.CombatPointerAttack);
            
            _uiAttackTargetDetector.StopTracking();
        }
                
        private void OnCombatEntityTargetChoosen(CombatEntityData combatEntityData)
        {
            // Unsubscribing first makes this a one-shot callback, so a later detection cannot
            // replace the held target.
            _uiAttackTargetDetector.OnTargetDetected -= OnCombatEntityTargetChoosen;

            ScenarioFlowData scenarioFlowData = _campaignManager.GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());

            if (scenarioFlowData.ScenarioFlowHandlerData.HandlerType == HandlerType.ChooseTarget)
            {
                _chosenCombatEntityTarget = combatEntityData;
                // Input stays blocked while the scenario flow handler decides when to accept the
                // target through the callback passed below.
                _uiAttackTargetDetector.BlockInputTracking(true);

                _scenarioFlowHandler.OnHandlerChooseTarget(ExternalAcceptTarget);
            }
        }        
        
        private void ExternalAcceptTarget()
        {
            OnCombatEntityTargetApproved(_chosenCombatEntityTarget);
        }
        
        protected void OnCombatEntityTargetApproved(CombatEntityData combatEntityData)
        {
            ScenarioFlowData scenarioFlowData = _campaignManager.GetCurrentScenarioFlow(GetCombatData(), GetCombatRules());
            // The step may carry no handler data. On an AttackTarget step, approval also advances
            // the scenario flow before the response is sent.
            if (scenarioFlowData.ScenarioFlowHandlerData != null && scenarioFlowData.ScenarioFlowHandlerData.HandlerType == HandlerType.AttackTarget)
            {
                _scenarioFlowHandler.NextScenarioFlowFromExternalHandler();
            }
            
            DamageAnyEffectRequest().InteractionCoordinate.DestinationKindId = combatEntityData.KindOwner.KindID;
            DamageAnyEffectRequest().InteractionCoordinate.DestinationCombatId = combatEntityData.ID;
            // The response goes out with the destination filled in, and then the dispatcher paused
            // in ProcessRequest is resumed.
            _fsmDispatcher.SendRequestResponse();

            _fsmDispatcher.Unpause();
        }
        
        public override void ProcessRequest()
        {
            // The dispatcher stays paused until OnCombatEntityTargetApproved unpauses it.
            _fsmDispatcher.Pause();
        }     
    }
}
