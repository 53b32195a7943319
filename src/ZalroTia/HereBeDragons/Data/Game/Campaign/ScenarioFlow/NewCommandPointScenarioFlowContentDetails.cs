/*
 * Flow content that presents a command points ability type, with a flag marking whether the
 * ability is new.
 */
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class NewCommandPointScenarioFlowContentDetails : BaseScenarioFlowContentDetails
    {
        private CommandPointsAbilityType _commandPointsAbilityType;
        private bool _isAbilityNew;

        public NewCommandPointScenarioFlowContentDetails(CommandPointsAbilityType newCommandPointsAbilityType, bool isNew)
        {
            _commandPointsAbilityType = newCommandPointsAbilityType;
            _isAbilityNew = isNew;
        }

        public CommandPointsAbilityType CommandPointsAbilityType => _commandPointsAbilityType;

        public bool IsAbilityNew => _isAbilityNew;
    }
}
