// Completes the interlude and moves the campaign on, to its next scenario or, once it is completed,
// to the next campaign, as the end of a won combat does.
using ZalroTia.HereBeDragons.Data.Game.Campaign;

namespace Logic.Game.State.Phase
{
    public class FinishInterludiumGameState : GameState
    {
        public FinishInterludiumGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            CampaignManager campaignManager = GetCampaignManager();
            campaignManager.ScenarioCompleted();

            if (campaignManager.GetCurrentCampaignData().IsCompleted())
            {
                campaignManager.CampaignBegin(campaignManager.GetNextCampaign().Id);
            }
            else
            {
                campaignManager.ScenarioBegin();
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
