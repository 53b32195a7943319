// Scenario-flow item that gives the player's mankind a command point ability.
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class AddCPAbilityGameState : GameState
    {
        /// <summary>
        /// The flow item this state was built from; Execute reads only its
        /// CommandPointsAbilityType, which picks the ability the rules add.
        /// </summary>
        private CPAbilityScenarioFlowCondition _cpAbilityScenarioFlowCondition;

        public AddCPAbilityGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, CPAbilityScenarioFlowCondition newCpAbilityScenarioFlowCondition) : base(newFsmDispatcher)
        {
            _cpAbilityScenarioFlowCondition = newCpAbilityScenarioFlowCondition;
        }

        /// <summary>
        /// This runs the same three steps as the other flow-item states: apply the rule to
        /// GameData, advance the current scenario's flow, then return with BackToPreviousState.
        /// </summary>
        public override void Execute()
        {
            GetGameRules().AddCPAbility(_cpAbilityScenarioFlowCondition.CommandPointsAbilityType, GetGameData());

            ScenarioData currentScenarioData = GetCampaignManager().GetCurrentScenarioData();
            currentScenarioData.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
