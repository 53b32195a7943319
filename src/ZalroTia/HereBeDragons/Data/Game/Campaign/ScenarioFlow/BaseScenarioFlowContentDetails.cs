/*
 * Common base type for all kinds of scenario flow content details.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class BaseScenarioFlowContentDetails
    {
        public BaseScenarioFlowContentDetails()
        {
        }
    }
}
