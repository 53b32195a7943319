/*
 * Holds a RelocateData block from the scenario flow and exposes it through RelocateData. Execute
 * only moves the current scenario to its next flow block and returns the dispatcher to the
 * previous state.
 */
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class RelocateScenarioFlowGameState : GameState
    {
        private RelocateData _relocateData;
        public RelocateData RelocateData => _relocateData;

        public RelocateScenarioFlowGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, RelocateData newRelocateData) : base(newFsmDispatcher)
        {
            _relocateData = newRelocateData;
        }

        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
