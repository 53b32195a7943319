/*
 * Holds the state of one game: its kind data list, a lookup from kind id to kind data, the current
 * kind id and game phase, the player profiles and the starting campaign id. The constructor fills
 * the lookup and the profile list from the given kinds, so the kind list must be non-null.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Player;

namespace ZalroTia.HereBeDragons.Data.Game
{
    public class GameData
    {
        private List<KindData> _kindDatas;
        private List<KindID> _kindOrder;
        private KindID _currentKindID = KindID.None;
        private List<PlayerProfileData> _playerProfileDatas;
        private GamePhaseType _gamePhase;
        private string _startCampaignId;
        
        private Dictionary<KindID, KindData> _kindDataByID;
        
        public GameData(List<KindData> newKindDatas, string newStartCampaignId)
        {
            _kindDatas = newKindDatas;
            // Only the capacity is set here. The kind order list starts empty, and nothing in this
            // class fills it.
            _kindOrder = new List<KindID>(newKindDatas.Count);
            _kindDataByID = new Dictionary<KindID, KindData>();
            
            // If two kinds share an id, the later one replaces the earlier in the lookup, while
            // the kind list still keeps both.
            for (int kindIndex = 0; kindIndex < _kindDatas.Count; kindIndex++)
            {
                KindID kindID = _kindDatas[kindIndex].KindID;
                _kindDataByID[kindID] = _kindDatas[kindIndex];
            }

            // Profiles are added in kind list order, one for each kind, so index i in this list
            // matches index i in KindDatas.
            PlayerProfileDatas = new List<PlayerProfileData>(_kindDatas.Count);
            for (int kindIndex = 0; kindIndex < _kindDatas.Count; kindIndex++)
            {
                PlayerProfileDatas.Add(_kindDatas[kindIndex].ProfileData);
            }

            _startCampaignId = newStartCampaignId;
        }

        public GamePhaseType GamePhase
        {
            get => _gamePhase;
            set => _gamePhase = value;
        }
        public List<KindData> KindDatas => _kindDatas;
        public List<KindID> KindOrder => _kindOrder;
        public KindID CurrentKindID
        {
            get => _currentKindID;
            set => _currentKindID = value;
        }
        public List<PlayerProfileData> PlayerProfileDatas
        {
            get => _playerProfileDatas;
            set => _playerProfileDatas = value;
        }
        public string StartCampaignId => _startCampaignId;
    }
}
