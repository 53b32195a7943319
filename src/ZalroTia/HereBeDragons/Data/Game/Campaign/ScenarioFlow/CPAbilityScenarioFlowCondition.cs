/*
 * Flow content details naming a command points ability type, with an optional integer parameter.
 */
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class CPAbilityScenarioFlowCondition : BaseScenarioFlowContentDetails
    {
        private CommandPointsAbilityType _commandPointsAbilityType;
        
        private int _parameterFirst;

        public CPAbilityScenarioFlowCondition(CommandPointsAbilityType newCommandPointsAbilityType)
        {
            _commandPointsAbilityType = newCommandPointsAbilityType;
        }

        /// <summary>
        /// The single-argument constructor leaves ParameterFirst at 0, so 0 cannot be told apart
        /// from "no parameter given".
        /// </summary>
        public CPAbilityScenarioFlowCondition(CommandPointsAbilityType newCommandPointsAbilityType, int newParameterFirst)
        {
            _commandPointsAbilityType = newCommandPointsAbilityType;
            _parameterFirst = newParameterFirst;
        }
        
        public CommandPointsAbilityType CommandPointsAbilityType => _commandPointsAbilityType;
        public int ParameterFirst => _parameterFirst;
    }
}
