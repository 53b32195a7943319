// Scenario-flow item that embarks characters on a ship of the Europe board; GameUpdater plays it
// on return.
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class EmbarkShipGameState : GameState
    {
        private ShipEmbarkData _shipEmbarkData;
        public ShipEmbarkData ShipEmbarkData => _shipEmbarkData;

        public EmbarkShipGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, ShipEmbarkData newShipEmbarkData) : base(newFsmDispatcher)
        {
            _shipEmbarkData = newShipEmbarkData;
        }

        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
