/*
 * Lets the human player pick the target of a medic heal during combat. Activate gathers entities
 * within the request's range and scope and keeps only those the combat rules accept for healing.
 * It then shows a prompt and heal pointers over them and starts the target detector, and
 * ProcessRequest pauses the FSM dispatcher. Choosing an entity writes its kind and combat ids into
 * the request's destination and resumes the dispatcher, and Deactivate hides the pointers and
 * stops tracking.
 */
using System.Collections.Generic;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindMedicEffectHandler : CombatHandler
    {
        #region fields & properties

        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private UI_CharacterPanel _uiCharacterPanel;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private View.Salvo.UI_BasicTargetDetector _uiTargetDetector;

        /// <summary>
        /// Static, so one list is shared by every instance of this class; Activate clears and
        /// refills it, and the same list is handed to both the pointers and the detector.
        /// </summary>
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();

        #endregion
        
        #region funcs        

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is MedicEffectRequest _;
        }

        protected MedicEffectRequest MedicEffectRequest()
        {
            return Request as MedicEffectRequest;
        }
        
        public override void Activate()
        {
            // Unfiltered query result, kept local so that only healable entities reach s_targets.
            List<CombatEntityData> targetsInRange = new List<CombatEntityData>();
            s_targets.Clear();

            var data = GetCombatData().KindDataForID(MedicEffectRequest().Coordinate.SourceKindId);

            GetCombatRules().GetPotentialTargetsForRangeAny(
                data.CombatEntityForId(MedicEffectRequest().Coordinate.SourceCombatId),
                MedicEffectRequest().Range,
                MedicEffectRequest().Scope,
                GetCombatData(),
                targetsInRange);

            for (int i = 0; i < targetsInRange.Count; i++)
            {
                // Example: of three entities in range, if the rules accept two for healing, only
                // those two get heal pointers and can be selected.
                if (GetCombatRules().IsEntityForHeal(targetsInRange[i]))
                {
                    s_targets.Add(targetsInRange[i]);
                }
            }

            _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_MedicShout") +" " +
                                             _hbdLocaleManager.GetString("STR_ChooseTarget"));
                                                
            _uiCombatManager.ChangeCombatPointersVisibility(MedicEffectRequest().Coordinate.SourceKindId,
                MedicEffectRequest().Coordinate.SourceCombatId, true, s_targets, HBDSpriteID.CombatPointerHeal);
            
            // HealthToAdd is passed along with the targets, and OnCombatEntitySelected is the
            // callback that completes the request.
            _uiTargetDetector.StartTracking(MedicEffectRequest().Coordinate.SourceKindId,
                MedicEffectRequest().Coordinate.SourceCombatId, s_targets, OnCombatEntitySelected, MedicEffectRequest().HealthToAdd);
        }

        public override void Deactivate()
        {           
            // Turns the pointers shown by Activate off again; no target list is needed for hiding.
            _uiCombatManager.ChangeCombatPointersVisibility(MedicEffectRequest().Coordinate.SourceKindId,
                MedicEffectRequest().Coordinate.SourceCombatId, false, null, HBDSpriteID.CombatPointerAttack);
            
            _uiTargetDetector.StopTracking();
        }
        
        protected void OnCombatEntitySelected(CombatEntityData combatEntityData)
        {
            // Fills the destination half of the coordinate; the source half is already set on the
            // request, since Activate reads it.
            MedicEffectRequest().Coordinate.DestinationKindId = combatEntityData.KindOwner.KindID;
            MedicEffectRequest().Coordinate.DestinationCombatId = combatEntityData.ID;
            
            // Answers the request that ProcessRequest paused, so combat resumes with the chosen
            // target.
            _fsmDispatcher.SendRequestResponse();
            _fsmDispatcher.Unpause();            
        }   

        #endregion

        public override void ProcessRequest()
        {
            _fsmDispatcher.Pause();           
        }
    }
}
