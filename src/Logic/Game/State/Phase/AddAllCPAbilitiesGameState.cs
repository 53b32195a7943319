// Scenario-flow item that gives the player's mankind every command point ability.
using ZalroTia.HereBeDragons.Data.Game.Campaign;

namespace Logic.Game.State.Phase
{
    public class AddAllCPAbilitiesGameState : GameState
    {
        public AddAllCPAbilitiesGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        /// <summary>
        /// The order matters: the rules change GameData first, then NextScenarioFlow moves the
        /// current scenario to its next flow item, and only then does BackToPreviousState hand
        /// control back.
        /// </summary>
        public override void Execute()
        {
            GetGameRules().AddAllCPAbilities(GetGameData());

            ScenarioData currentScenarioData = GetCampaignManager().GetCurrentScenarioData();
            currentScenarioData.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
