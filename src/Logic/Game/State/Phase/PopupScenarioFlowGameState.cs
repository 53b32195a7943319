// Scenario-flow popup (a conversation); GameUpdater shows it on entry and holds the FSM until it
// is clicked.
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class PopupScenarioFlowGameState : GameState
    {
        private GameplayPopupData _gameplayPopupData;
        public GameplayPopupData GameplayPopupData => _gameplayPopupData;

        public PopupScenarioFlowGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, GameplayPopupData newGameplayPopupData) : base(newFsmDispatcher)
        {
            _gameplayPopupData = newGameplayPopupData;
        }

        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
