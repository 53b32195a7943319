// Scenario-flow item that highlights a place of the Europe board; GameUpdater plays it on return.
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class HighlightEuropePlaceGameState : GameState
    {
        private HighlightEuropePlaceData _highlightEuropePlaceData;
        /// <summary>
        /// Read-only access to the data passed at construction; Execute never reads it, so whatever
        /// plays the highlight has to take it from here.
        /// </summary>
        public HighlightEuropePlaceData HighlightEuropePlaceData => _highlightEuropePlaceData;

        public HighlightEuropePlaceGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, HighlightEuropePlaceData newHighlightEuropePlaceData) : base(newFsmDispatcher)
        {
            _highlightEuropePlaceData = newHighlightEuropePlaceData;
        }

        /// <summary>
        /// Nothing happens on the board here: Execute only advances the current scenario's flow and
        /// returns, and the highlight is left to be played from HighlightEuropePlaceData.
        /// </summary>
        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
