/*
 * Flow content details that list the character ids for an embark step and an embark ship type. The
 * ship type falls back to EmbarkShipType.Default when the constructor is called without it.
 */
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ShipEmbarkData : BaseScenarioFlowContentDetails
    {
        private List<string> _charactersIds;
        private EmbarkShipType _embarkShipType;

        public ShipEmbarkData(List<string> newCharactersIds, EmbarkShipType newEmbarkShipType = EmbarkShipType.Default)
        {
            _charactersIds = newCharactersIds;
            _embarkShipType = newEmbarkShipType;
        }
        
        public List<string> CharactersIds => _charactersIds;
        public EmbarkShipType EmbarkShipType => _embarkShipType;
    }
}
