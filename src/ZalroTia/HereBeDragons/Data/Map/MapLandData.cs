/*
 * Holds an unchangeable description of one map island: its name, the UI position root it belongs
 * to and its setting type, all set in the constructor and exposed through getters. MapLandName
 * lists the nine island names that LandTileDataFactory.GetLandData switches on.
 */
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Map;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Map
{
    public class MapLandData
    {
        private string _mapLandName;
        private UIPositionRootType _landPosition;
        private LandSettingType _landSettingType;

        public MapLandData(string newMapLandName, UIPositionRootType newLandPosition, LandSettingType newLandSettingType)
        {
            _mapLandName = newMapLandName;
            _landPosition = newLandPosition;
            _landSettingType = newLandSettingType;
        }

        public string LandName
        {
            get { return _mapLandName; }
        }

        public LandSettingType SettingType
        {
            get { return _landSettingType; }
        }

        public UIPositionRootType LandPosition
        {
            get { return _landPosition; }
        }
    }

    /// <summary>
    /// Each value equals its identifier; a LandName outside these constants makes GetLandData fall
    /// back to island 1's tiles.
    /// </summary>
    public class MapLandName
    {
        public const string MapIsland1 = "MapIsland1";
        public const string MapIsland2 = "MapIsland2";
        public const string MapIsland3 = "MapIsland3";
        public const string MapIsland4 = "MapIsland4";
        public const string MapIsland5 = "MapIsland5";
        public const string MapIsland6 = "MapIsland6";
        public const string MapIsland7 = "MapIsland7";
        public const string MapIsland8 = "MapIsland8";
        public const string MapIsland9 = "MapIsland9";
    }
}
