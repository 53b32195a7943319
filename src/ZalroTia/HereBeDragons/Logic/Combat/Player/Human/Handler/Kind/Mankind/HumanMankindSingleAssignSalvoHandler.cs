/*
 * Lets the human player aim one salvo at an enemy. Activate empties the shared target list.
 * ProcessRequest then fills it with every enemy reachable from the request's source entity, shows
 * attack pointers on them, starts the attack target detector and pauses the dispatcher. When a
 * target is approved, its ids become the request's destination, an undo button may be enabled and
 * the request is answered; Deactivate hides the pointers again.
 */
using System.Collections.Generic;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Salvo;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindSingleAssignSalvoHandler : CombatHandler
    {
        #region fields & properties       

        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private UI_CharacterPanel _uiCharacterPanel;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private UI_AttackTargetDetector _uiAttackTargetDetector;

        /// <summary>
        /// Static, so shared by all instances of this class; it is cleared only in Activate, not
        /// between ProcessRequest calls.
        /// </summary>
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();

        #endregion
        
        #region funcs

        public HumanMankindSingleAssignSalvoHandler()
        {
        }

        public override bool CanHandleRequest(BaseRequest request)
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
            _uiCombatManager.ChangeCombatPointersVisibility(SingleSalvoRequest().InteractionCoordinate.SourceKindId,
                SingleSalvoRequest().InteractionCoordinate.SourceCombatId, false, null, HBDSpriteID.CombatPointerAttack);
        }
        
        protected void OnCombatEntityTargetApproved(CombatEntityData combatEntityData)
        {
            KindData kindData = GetCombatData().KindDataForID(GetCombatData().CurrentKindID);
            int salvosCount = GetCombatRules().GetSalvosCount(kindData, GetCombatData());

            // Undo is offered only if at least one more salvo remains after this one. Example:
            // with 3 salvos allowed and 0 recorded, 0 + 1 < 3 enables it; with 2 recorded, 2 + 1 <
            // 3 is false and it stays off.
            if (GetCombatData().Salvos.Count + 1 < salvosCount)
            {
                TargetPointerData targetPointerData =
                   _uiAttackTargetDetector.FindTargetPointerDataForCombatEntityId(SingleSalvoRequest().InteractionCoordinate.SourceCombatId);
    
                _uiCombatManager.EnableSalvoUndoButton(targetPointerData.AttackInformation.UndoButton);
            }

            SingleSalvoRequest().InteractionCoordinate.DestinationKindId = combatEntityData.KindOwner.KindID;
            SingleSalvoRequest().InteractionCoordinate.DestinationCombatId = combatEntityData.ID;
            
            _fsmDispatcher.SendRequestResponse();
            _fsmDispatcher.Unpause();            
        }

        public override void ProcessRequest()
        {            
            KindData kindData = GetCombatData().KindDataForID(SingleSalvoRequest().InteractionCoordinate.SourceKindId);
            
            GetCombatRules().GetPotentialTargetsForRangeAny(
                kindData.CombatEntityForId(SingleSalvoRequest().InteractionCoordinate.SourceCombatId),
                ActionRangeType.All, ActionScopeType.Enemy,
                GetCombatData(),
                s_targets);
            
            _uiCombatManager.ChangeCombatPointersVisibility(SingleSalvoRequest().InteractionCoordinate.SourceKindId,
                SingleSalvoRequest().InteractionCoordinate.SourceCombatId, true, s_targets, HBDSpriteID.CombatPointerAttack);
                    
            _uiAttackTargetDetector.StartTracking(SingleSalvoRequest().InteractionCoordinate.SourceKindId,
                SingleSalvoRequest().InteractionCoordinate.SourceCombatId, s_targets, OnCombatEntityTargetApproved);
            
            // Paused last, after tracking has started; OnCombatEntityTargetApproved unpauses it.
            _fsmDispatcher.Pause();
        }

        #endregion
    }
}
