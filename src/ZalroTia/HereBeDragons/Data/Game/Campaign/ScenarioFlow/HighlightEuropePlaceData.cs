/*
 * Flow content that names one BigEuropePlaceType place to highlight.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class HighlightEuropePlaceData : BaseScenarioFlowContentDetails
    {
        private BigEuropePlaceType _bigEuropePlaceType;

        public HighlightEuropePlaceData(BigEuropePlaceType newBigEuropePlaceType)
        {
            _bigEuropePlaceType = newBigEuropePlaceType;
        }

        public BigEuropePlaceType BigEuropePlaceType => _bigEuropePlaceType;
    }
}
