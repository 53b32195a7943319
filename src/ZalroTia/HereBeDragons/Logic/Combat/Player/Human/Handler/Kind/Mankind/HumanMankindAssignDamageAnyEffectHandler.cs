/*
 * Lets the human pick the target of a damage effect that can hit any entity in range. Activate
 * computes candidate targets for the source entity, shows a shout balloon, turns on attack
 * pointers and starts the target detector. ProcessRequest pauses the dispatcher, and a selection
 * writes the chosen entity into the request and resumes it. Deactivate hides the pointers and
 * stops tracking.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Salvo;
using Evsalor.Fsm.Request;
using System;
using System.Collections.Generic;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindAssignDamageAnyEffectHandler : CombatHandler
    {
        [Inject]
        private UI_AttackTargetDetector _uiAttackTargetDetector;

        [Inject]
        private UI_CombatManager _uiCombatManager;

        [Inject]
        private UI_CharacterPanel _uiCharacterPanel;

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        /// <summary>
        /// Static, so every instance of this handler shares one list. It is passed to the rules
        /// call to receive the candidates, then to the pointers and the detector.
        /// </summary>
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is AssignDamageAnyEffectRequest;
        }

        protected AssignDamageAnyEffectRequest DamageAnyEffectRequest()
        {
            return Request as AssignDamageAnyEffectRequest;
        }

        public override void Activate()
        {
            // Activate reads the current Request, so the request must already be set when the
            // handler is activated.
            GetCombatRules().GetPotentialTargetsForRangeAny(GetCombatData().CurrentKindData().CombatEntityForId(DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId), DamageAnyEffectRequest().Range, DamageAnyEffectRequest().Scope, GetCombatData(), s_targets);
            // The balloon text joins two localized strings with a single space.
            _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_DamageShout", true) + " " +
                _hbdLocaleManager.GetString("STR_ChooseTarget", true));

            _uiCombatManager.ChangeCombatPointersVisibility(DamageAnyEffectRequest().InteractionCoordinate.SourceKindId, DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId, true, s_targets, HBDSpriteID.CombatPointerAttack);

            _uiAttackTargetDetector.StartTracking(DamageAnyEffectRequest().InteractionCoordinate.SourceKindId, DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId, s_targets, OnCombatEntitySelected, DamageAnyEffectRequest().Damage);
        }

        public override void Deactivate()
        {
            _uiCombatManager.ChangeCombatPointersVisibility(DamageAnyEffectRequest().InteractionCoordinate.SourceKindId, DamageAnyEffectRequest().InteractionCoordinate.SourceCombatId, false, null, HBDSpriteID.CombatPointerAttack);

            _uiAttackTargetDetector.StopTracking();
        }

        protected void OnCombatEntitySelected(CombatEntityData combatEntityData)
        {
            // The destination is filled from the selected entity's owning kind and its ID,
            // completing the coordinate whose source fields came with the request.
            DamageAnyEffectRequest().InteractionCoordinate.DestinationKindId = combatEntityData.KindOwner.KindID;
            DamageAnyEffectRequest().InteractionCoordinate.DestinationCombatId = combatEntityData.ID;

            _fsmDispatcher.SendRequestResponse();
            _fsmDispatcher.Unpause();
        }
        
        public override void ProcessRequest()
        {
            _fsmDispatcher.Pause();
        }
    }
}
