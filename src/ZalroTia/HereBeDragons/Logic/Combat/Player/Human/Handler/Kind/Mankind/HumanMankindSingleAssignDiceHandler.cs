/*
 * Drives the human player's dice assignment phase, in which dice from the free pool are dragged
 * onto slots one at a time. Activate unfreezes the dice, subscribes to drops and to the end-assign
 * button, and highlights the slot types the rules allow on the current kind and, if present, the
 * environment kind. Each ChooseOperationInAssignDiceRequest pauses the dispatcher and waits; a
 * legal drop records source and destination and answers with AssignDice, while the end button
 * answers with End. The following SingleAssignDiceRequest copies the recorded coordinates from a
 * private holder and is answered straight away. Deactivate undoes the subscriptions and
 * highlights.
 */
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System.Collections.Generic;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindSingleAssignDiceHandler : CombatHandler
    {
        #region fields & properties

        [Inject] private UI_FreeDicePool _uiFreeDicePool;
        [Inject] private UI_EndAssignButton _uiEndAssignButton;
        [Inject] private UI_EnvironmentKindCombatManager _uiEnvironmentKindCombatManager;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private DiceHelper _diceHelper;
        [Inject] private UI_DiceMovementDetector _uiDiceMovementDetector;
        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private UI_CharacterPanel _uiCharacterPanel;
        [Inject] private CampaignManager _campaignManager;
        [Inject] private UI_DiceManagersView _uiDiceManagersView;

        /// <summary>
        /// Recomputed from the rules in both Activate and Deactivate rather than kept from
        /// activation.
        /// </summary>
        private List<DiceSlotType> _possibleDiceSlotType;
        /// <summary>
        /// Never dispatched; it only holds the source and destination of the last legal drop until
        /// the SingleAssignDiceRequest copies them.
        /// </summary>
        private SingleAssignDiceRequest _singleAssignDiceRequest = new SingleAssignDiceRequest();
        private UI_DiceController _currentDice;
        
        #endregion

        #region funcs

        public HumanMankindSingleAssignDiceHandler()
        {
        }

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseOperationInAssignDiceRequest _ || request is SingleAssignDiceRequest _;
        }

        protected ChooseOperationInAssignDiceRequest ChooseOperationInAssignDiceRequest()
        {
            return Request as ChooseOperationInAssignDiceRequest;
        }

        protected SingleAssignDiceRequest SingleAssignDiceRequest()
        {
            return Request as SingleAssignDiceRequest;
        }
        
        public override void Activate()
        {
            // OnEndAssignClicked freezes all dice, so each activation makes them draggable again.
            _uiFreeDicePool.FreezeAllDiceControllers(false);
            
            _uiDiceMovementDetector.OnDropOnSlot += OnDropOnSlot;                       
           _uiEndAssignButton.OnEndAssign += OnEndAssignClicked;

           View.Combat.IKindCombatManager kindCombatManager =
               _uiCombatManager.GetKindCombatManagerForKindId(GetCombatData().CurrentKindID);

           _possibleDiceSlotType = GetCombatRules().PossibleDiceSlotTypeSourcesToAssign(GetCombatData().CurrentKindID,
               GetCombatData());
           
           // Highlights each slot type the rules allow the current kind to assign to; Deactivate
           // removes the same highlights.
           for (int i = 0; i < _possibleDiceSlotType.Count; i++)
           {
               kindCombatManager.HighlightAssigningDice(_possibleDiceSlotType[i], true);
           }
           
           // Highlight environment kind
           if (_uiEnvironmentKindCombatManager.EnvironmentKindData != null)
           {
               for (int i = 0; i < _possibleDiceSlotType.Count; i++)
               {
                   _uiEnvironmentKindCombatManager.HighlightAssigningDice(_possibleDiceSlotType[i], true);
               }
           }
           
           // Show end assigning button
           if (!_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoEndAssignButton))
           {
               // Skipped for scenarios configured without an end button; in those,
               // ProcessChooseOperationInAssignDiceRequest ends the phase on its own once the
               // rules allow it.
               _uiFreeDicePool.EnableEndAssign(true);
               _uiEndAssignButton.RefreshDiceMessage();
           }
        }

        public override void Deactivate()
        {
           _uiDiceMovementDetector.OnDropOnSlot -= OnDropOnSlot;           
           _uiEndAssignButton.OnEndAssign -= OnEndAssignClicked;
           
           View.Combat.IKindCombatManager kindCombatManager =
               _uiCombatManager.GetKindCombatManagerForKindId(GetCombatData().CurrentKindID);
           
           // The list is fetched again, so highlights are removed for whatever slot types the
           // rules return at this point.
           _possibleDiceSlotType = GetCombatRules().PossibleDiceSlotTypeSourcesToAssign(GetCombatData().CurrentKindID,
               GetCombatData());

           for (int i = 0; i < _possibleDiceSlotType.Count; i++)
           {
               kindCombatManager.HighlightAssigningDice(_possibleDiceSlotType[i], false);
           }
           
           // Remove environment kind highlight
           if (_uiEnvironmentKindCombatManager.EnvironmentKindData != null)
           {
               for (int i = 0; i < _possibleDiceSlotType.Count; i++)
               {
                   _uiEnvironmentKindCombatManager.HighlightAssigningDice(_possibleDiceSlotType[i], false);
               }
           }
           // Clears the tip balloon shown during the phase.
           _uiCharacterPanel.HideBallonText();
        }

        public override void ProcessRequest()
        {
            // The two requests alternate: a choose-operation request waits for the player, and the
            // single-assign request that follows reads what the drop recorded.
            if (ChooseOperationInAssignDiceRequest() != null)
            {
                ProcessChooseOperationInAssignDiceRequest();
            }
            else
            {
                ProcessSingleAssignDiceRequest();
            }
        }

        private void ProcessChooseOperationInAssignDiceRequest()
        {
            // Stays paused until OnDropOnSlot or OnEndAssignClicked unpauses it.
            _fsmDispatcher.Pause();
            
            // Reset single assign data
            _singleAssignDiceRequest.Source = null;
            _singleAssignDiceRequest.Destination = null;
            
            // Check phase end assign
            if (GetCombatRules().IsEndAssignAvailable(GetCombatData().CurrentKindID, GetCombatData()))
            {
                // Scenarios without the button end the phase automatically as soon as the rules
                // allow it, with no player input.
                if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoEndAssignButton))
                {
                    OnEndAssignClicked();
                }
                else
                {
                    // When FreeDicePoolAssignsCount is nonzero, the button also shows the
                    // STR_AssignDiceCant message; the highlight and the tip appear either way.
                    if (GetCombatData().FreeDicePoolAssignsCount != 0)
                    {
                        _uiEndAssignButton.DisplayCustomDiceMessage(_hbdLocaleManager.GetString("STR_AssignDiceCant"));
                    }               
                    _uiFreeDicePool.HighlightEndAssign(true);
                    _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_AssignDiceEndPhaseTip"));
                }
            }
            else
            {
                // End is not available yet, so the button loses its highlight and the regular
                // phase tip is shown.
                _uiFreeDicePool.HighlightEndAssign(false);
                _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_AssignDicePhaseTip"));
            }
        }

        private void ProcessSingleAssignDiceRequest()
        { 
            // Null source and destination are copied if no drop was recorded since the last
            // choose-operation request, because that request resets them.
            SingleAssignDiceRequest().Source = _singleAssignDiceRequest.Source;
            SingleAssignDiceRequest().Destination = _singleAssignDiceRequest.Destination;

            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
        private void OnDropOnSlot(UI_DiceController uiDiceController, UI_DiceSlot uiDiceSlot, bool isProperDropOnSlot)
        {
            // Both coordinates are built for the current kind, and the source's pool is looked up
            // so the die can be returned to it or released from it.
            DiceCoordinate source = _diceHelper.CreateDiceCoordinate(uiDiceController, GetCombatData().CurrentKindID);
            DiceCoordinate destination = _diceHelper.CreateDiceCoordinate(uiDiceSlot, GetCombatData().CurrentKindID);

            UI_DicePool uiDicePool = _diceHelper.GetUIDicePool(source);
            
            // On an illegal drop, or one on a taken slot, the die is returned to its pool and the
            // paused request stays unanswered.
            if (!isProperDropOnSlot || !GetCombatRules().IsAssignDicePossible(GetCombatData().CurrentKindID, source, destination, GetCombatData()))
            {
                uiDicePool.AssignCancel(uiDiceController);
                return;
            }                       
            
            uiDicePool.AssignCompleted(uiDiceController);
            uiDiceSlot.PlaceDice(uiDiceController);
            uiDiceController.SetDiceToAssignedState();           
                               
            // Recorded here for the next SingleAssignDiceRequest, which
            // ProcessSingleAssignDiceRequest fills from these values.
            _singleAssignDiceRequest.Source = source;
            _singleAssignDiceRequest.Destination = destination;
            
            // Assumes the current request is a ChooseOperationInAssignDiceRequest; a drop handled
            // under another request would make this cast null.
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.AssignDice;
            
            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();     
        }
      
        // Rule: End assign for pools when you can end phase without using all dices - human decide
        private void OnEndAssignClicked()
        {           
            // Besides answering End, this freezes the dice and hides the command point elements,
            // the dice modifiers and the end button. It runs both from the button event and
            // directly from ProcessChooseOperationInAssignDiceRequest, and in both cases the
            // dispatcher is paused at that point.
            _uiCombatManager.RefreshUndoButton(true);
            _uiFreeDicePool.FreezeAllDiceControllers(true);
            _uiDiceManagersView.ShowHideCommandPointElements(false, true);
            _uiDiceManagersView.ShowHideDiceModificators(false, true);
            _uiFreeDicePool.EnableEndAssign(false);
           
            ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = OperationInAssignDiceType.End;
            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }
        #endregion
    }
}
