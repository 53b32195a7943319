/*
 * Routes the campaign's current scenario flow block to the game state that carries it out. Execute
 * asks the campaign manager for the current block, using the game FSM's data. It then changes the
 * dispatcher to a state matched to the block's Type, passing the block's Details cast to that
 * state's data class. Each of the target states shown alongside does its work, calls
 * NextScenarioFlow on the current scenario and then BackToPreviousState. Moving through the flow
 * therefore happens in those states, not here.
 */
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class ProcessScenarioFlowGameState : GameState
    {
        public ProcessScenarioFlowGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            // When there is no current block, control goes back to the previous state and no
            // handler state is created.
            var currentScenarioFlowBlock = GetCampaignManager().GetCurrentScenarioFlow(GetGameFsm().GameData);
            if (currentScenarioFlowBlock == null)
            {
                _fsmDispatcher.BackToPreviousState();
                return;
            }

            // The branches are tested in order against Type, and a Type that matches none of them
            // leaves Execute without changing state. Details is cast with as, so Details of the
            // wrong class reaches the new state as null instead of throwing here.
            if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.Popup)
            {
                _fsmDispatcher.ChangeState(new PopupScenarioFlowGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as GameplayPopupData));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.Relocate)
            {
                _fsmDispatcher.ChangeState(new RelocateScenarioFlowGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as RelocateData));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.AddCPAbility)
            {
                _fsmDispatcher.ChangeState(new AddCPAbilityGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as CPAbilityScenarioFlowCondition));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.RemoveCPAbility)
            {
                _fsmDispatcher.ChangeState(new RemoveCPAbilityGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as CPAbilityScenarioFlowCondition));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.ClearCPAbilities)
            {
                // ClearCPAbilities and AddAllCPAbilities take no Details, so only the dispatcher
                // is passed to their states.
                _fsmDispatcher.ChangeState(new ClearCPAbilitiesGameState(_fsmDispatcher));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.SetCPAbilityCost)
            {
                _fsmDispatcher.ChangeState(new SetCPAbilityCostGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as CPAbilityScenarioFlowCondition));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.SetCPAbilityParam)
            {
                _fsmDispatcher.ChangeState(new SetCPAbilityParamGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as CPAbilityScenarioFlowCondition));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.CPAbilityOn)
            {
                _fsmDispatcher.ChangeState(new CPAbilityOnGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as CPAbilityScenarioFlowCondition));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.AddAllCPAbilities)
            {
                _fsmDispatcher.ChangeState(new AddAllCPAbilitiesGameState(_fsmDispatcher));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.HighlightEuropePlace)
            {
                _fsmDispatcher.ChangeState(new HighlightEuropePlaceGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as HighlightEuropePlaceData));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.SetupEuropePlace)
            {
                _fsmDispatcher.ChangeState(new SetupEuropePlaceGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as SetupEuropePlaceData));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.MoveCrowd)
            {
                _fsmDispatcher.ChangeState(new MoveCrowdGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as MoveCrowdData));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.EmbarkShip)
            {
                _fsmDispatcher.ChangeState(new EmbarkShipGameState(_fsmDispatcher, currentScenarioFlowBlock.Details as ShipEmbarkData));
            }
            else if (currentScenarioFlowBlock.Type == ScenarioFlowContentType.ShowScrollBanner)
            {
                _fsmDispatcher.ChangeState(new ShowScrollBannerState(_fsmDispatcher, currentScenarioFlowBlock.Details as ShowScrollBannerData));
            }
        }
    }
}
