// Scenario-flow item that moves a crowd between places of the Europe board; GameUpdater plays it
// on return.
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class MoveCrowdGameState : GameState
    {
        private MoveCrowdData _moveCrowdData;
        public MoveCrowdData MoveCrowdData => _moveCrowdData;

        public MoveCrowdGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, MoveCrowdData newMoveCrowdData) : base(newFsmDispatcher)
        {
            _moveCrowdData = newMoveCrowdData;
        }

        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
