// Scenario-flow item that turns the command point abilities on (1) or off (0).
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace Logic.Game.State.Phase
{
    public class CPAbilityOnGameState : GameState
    {
        /// <summary>
        /// The flow item this state was built from; Execute reads only its ParameterFirst.
        /// </summary>
        private CPAbilityScenarioFlowCondition _cpAbilityScenarioFlowCondition;

        public CPAbilityOnGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, CPAbilityScenarioFlowCondition newCpAbilityScenarioFlowCondition) : base(newFsmDispatcher)
        {
            _cpAbilityScenarioFlowCondition = newCpAbilityScenarioFlowCondition;
        }

        public override void Execute()
        {
            // ParameterFirst is read as a flag: any non-zero value turns the abilities on, not
            // only 1 (for example, 2 gives true), and 0 turns them off.
            GetGameRules().CpAbilityOn(_cpAbilityScenarioFlowCondition.ParameterFirst != 0, GetGameData());

            // The flow is advanced after the rule is applied and before control returns.
            ScenarioData currentScenarioData = GetCampaignManager().GetCurrentScenarioData();
            currentScenarioData.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
