/*
 * Flow content details holding a single float wait time, stored as given without any range check.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class WaitScenarioFlowData : BaseScenarioFlowContentDetails
    {
        private float _time;
        
        public WaitScenarioFlowData(float newTime)
        {
            _time = newTime;
        }
        
        public float Time => _time;
    }
}
