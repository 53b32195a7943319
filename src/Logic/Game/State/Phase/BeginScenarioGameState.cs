// Begins the current scenario: the rules select its prolog flow, a combat scenario passes through
// ChooseCombat, then the prolog is played item by item.
using ZalroTia.HereBeDragons.Data.Game.Campaign;

namespace Logic.Game.State.Phase
{
    /// <summary>
    /// Each flag makes its step run once over repeated Execute calls. A combat scenario takes three
    /// passes: begin it and push ChooseCombat, push ProcessScenarioFlow, then return. An interlude
    /// takes two, because it goes straight on to the prolog.
    /// </summary>
    public class BeginScenarioGameState : GameState
    {
        private bool _isBegun;
        private bool _isPrologPlayed;

        public BeginScenarioGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isBegun)
            {
                _isBegun = true;
                CampaignManager campaignManager = GetCampaignManager();
                ScenarioData scenarioData = campaignManager.GetCurrentScenarioData();
                GetGameRules().BeginScenario(campaignManager, campaignManager.GetCurrentCampaignData().Id, scenarioData.Id, GetGameData());

                // An interlude skips ChooseCombat and falls through to the prolog in this same
                // pass; any other type returns here and reaches the prolog on the next Execute.
                if (scenarioData.ScenarioType != ScenarioType.Interludium)
                {
                    _fsmDispatcher.ChangeState(new ChooseCombatGameState(_fsmDispatcher));
                    return;
                }
            }

            if (!_isPrologPlayed)
            {
                _isPrologPlayed = true;
                _fsmDispatcher.ChangeState(new ProcessScenarioFlowGameState(_fsmDispatcher));
                return;
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
