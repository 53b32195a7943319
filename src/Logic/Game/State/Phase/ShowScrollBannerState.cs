/*
 * Holds a ShowScrollBannerData block, readable through ShowScrollBannerData. Execute only moves
 * the current scenario to its next flow block and hands control back to the previous state.
 */
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class ShowScrollBannerState : GameState
    {
        private ShowScrollBannerData _showScrollBannerData;
        public ShowScrollBannerData ShowScrollBannerData => _showScrollBannerData;

        public ShowScrollBannerState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, ShowScrollBannerData newShowScrollBannerData) : base(newFsmDispatcher)
        {
            _showScrollBannerData = newShowScrollBannerData;
        }

        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
