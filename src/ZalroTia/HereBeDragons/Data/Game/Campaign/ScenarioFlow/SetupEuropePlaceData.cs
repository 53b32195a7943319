/*
 * Flow content details that name a place type, whether it is shown, and a list of character ids.
 * The list reference is stored as given, so it is the caller's own instance and may be null.
 */
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class SetupEuropePlaceData : BaseScenarioFlowContentDetails
    {
        private BigEuropePlaceType _bigEuropePlaceType;
        private bool _isShow;
        private List<string> _charactersIds;
        
        public SetupEuropePlaceData(BigEuropePlaceType newBigEuropePlaceType, bool newIsShow, List<string> newCharactersIds)
        {
            _bigEuropePlaceType = newBigEuropePlaceType;
            _isShow = newIsShow;
            _charactersIds = newCharactersIds;
        }

        public BigEuropePlaceType BigEuropePlaceType => _bigEuropePlaceType;
        public bool IsShow => _isShow;
        public List<string> CharactersIds => _charactersIds;
    }
}
