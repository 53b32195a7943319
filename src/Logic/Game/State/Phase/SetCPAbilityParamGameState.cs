/*
 * Sets a parameter of one command-point ability from a scenario flow condition, then advances the
 * current scenario's flow and returns to the previous state.
 */
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace Logic.Game.State.Phase
{
    public class SetCPAbilityParamGameState : GameState
    {
        private CPAbilityScenarioFlowCondition _cpAbilityScenarioFlowCondition;

        public SetCPAbilityParamGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, CPAbilityScenarioFlowCondition newCpAbilityScenarioFlowCondition) : base(newFsmDispatcher)
        {
            _cpAbilityScenarioFlowCondition = newCpAbilityScenarioFlowCondition;
        }

        public override void Execute()
        {
            // The argument layout matches the cost state: the ability type, then ParameterFirst as
            // the value. The condition must be non-null, since both values are read from it.
            GetGameRules().SetCPAbilityParam(_cpAbilityScenarioFlowCondition.CommandPointsAbilityType, _cpAbilityScenarioFlowCondition.ParameterFirst, GetGameData());
            
            ScenarioData currentScenarioData = GetCampaignManager().GetCurrentScenarioData();
            currentScenarioData.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
