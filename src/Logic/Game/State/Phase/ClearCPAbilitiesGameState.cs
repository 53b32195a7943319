// Scenario-flow item that takes every command point ability from the player's mankind.
using ZalroTia.HereBeDragons.Data.Game.Campaign;

namespace Logic.Game.State.Phase
{
    public class ClearCPAbilitiesGameState : GameState
    {
        public ClearCPAbilitiesGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        /// <summary>
        /// The rule change comes first, then NextScenarioFlow, then BackToPreviousState, in the
        /// same order as AddAllCPAbilitiesGameState.
        /// </summary>
        public override void Execute()
        {
            GetGameRules().ClearCPAbilities(GetGameData());

            ScenarioData currentScenarioData = GetCampaignManager().GetCurrentScenarioData();
            currentScenarioData.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
