/*
 * Flow content that holds a single relocate type.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class RelocateData : BaseScenarioFlowContentDetails
    {
        private RelocateType _relocateType;

        public RelocateData(RelocateType newRelocateType)
        {
            _relocateType = newRelocateType;
        }

        public RelocateType RelocateType => _relocateType;
    }
}
