/*
 * Flow content that moves a group of characters, given by their ids, from a source place to a
 * destination place.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class MoveCrowdData : BaseScenarioFlowContentDetails
    {
        private BigEuropePlaceType _source;
        private BigEuropePlaceType _destination;
        private List<string> _charactersIds;

        public MoveCrowdData(BigEuropePlaceType newSource, BigEuropePlaceType newDestination, 
                            List<string> newCharactersIds)
        {
            _source = newSource;
            _destination = newDestination;
            _charactersIds = newCharactersIds;
        }

        public BigEuropePlaceType Source => _source;

        public BigEuropePlaceType Destination => _destination;

        public List<string> CharactersIds => _charactersIds;
    }
}
