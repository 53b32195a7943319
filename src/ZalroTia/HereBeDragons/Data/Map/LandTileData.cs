/*
 * Supplies hard-coded tile layouts for map islands. GetLandData maps an island name from
 * MapLandName to one of nine private builders. Each builder returns a fresh list of LandTileData
 * entries pairing a tile name from LandTileName with two grid indexes and a rotation about the z
 * axis. LandTileData is a read-only record filled once by its constructor. Unrecognised names fall
 * back to the first island's layout, so callers always receive a non-empty list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Map
{
    public class LandTileData
    {
        private string _name;
        /// <summary>
        /// Rotation about the z axis for this tile; the layouts below use only 0, 90, -90 and 180.
        /// </summary>
        private float _zRotation;
        private int _xGridIndex;
        private int _yGridIndex;

        /// <summary>
        /// Sets all four fields once; with no setters, a tile's name, placement and rotation cannot
        /// change after construction.
        /// </summary>
        public LandTileData(string newName, int newXGridIndex, int newYGridIndex, float newZRotation)
        {
            _name = newName;
            _zRotation = newZRotation;
            _xGridIndex = newYGridIndex;
            _yGridIndex = newXGridIndex;
        }

        public string Name
        {
            get { return _name; }
        }

        public float ZRotation
        {
            get { return _zRotation; }
        }

        public int XGridIndex
        {
            get { return _xGridIndex; }
        }

        public int YGridIndex
        {
            get { return _yGridIndex; }
        }
    }

    public class LandTileDataFactory
    {
        private static Dictionary<string, int> _indexes;

        public LandTileDataFactory()
        {

        }

        /// <summary>
        /// Compares the name against the MapLandName constants with a string switch, which matches
        /// exact ordinal text, so a difference in case or spacing misses every case. Any miss,
        /// including a null name, reaches the default branch, so an unknown island is never
        /// reported as an error.
        /// </summary>
        public List<LandTileData> GetLandData(string islandName)
        {
            switch(islandName)
            {
                case MapLandName.MapIsland1: return GetLand1();
                case MapLandName.MapIsland2: return GetLand2();
                case MapLandName.MapIsland3: return GetLand3();
                case MapLandName.MapIsland4: return GetLand4();
                case MapLandName.MapIsland5: return GetLand5();
                case MapLandName.MapIsland6: return GetLand6();
                case MapLandName.MapIsland7: return GetLand7();
                case MapLandName.MapIsland8: return GetLand8();
                case MapLandName.MapIsland9: return GetLand9();
                // Fallback example: GetLandData("MapIsland10") returns the same five tiles as
                // MapIsland1.
                default: return GetLand1();
            }
        }

        /// <summary>
        /// Each builder creates a new list on every call, so a caller may add, remove or reorder
        /// entries without affecting what the next call returns. Island 1 has five tiles, with
        /// first index 0 to 2 and second index 0 to 1.
        /// </summary>
        private List<LandTileData> GetLand1()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land, 0, 0, 0),
                new LandTileData(LandTileName.Tile_land_straight_04, 0, 1, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_02, 1, 0, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_06, 1,1, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_02, 2, 0, 0f)
            };
        }

        /// <summary>
        /// Island 2 has seven tiles across first index 0 to 3 and second index 0 to 1, and mixes 90
        /// and -90 rotations on curve and straight pieces.
        /// </summary>
        private List<LandTileData> GetLand2()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land_straight_05, 0, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_02, 1, 0, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_06, 1,1, 90f),
                new LandTileData(LandTileName.Tile_land, 2, 0, 0f),
                new LandTileData(LandTileName.Tile_land_straight_04, 2, 1, 0f),
                new LandTileData(LandTileName.Tile_land_straight_08, 3, 0, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_07, 3, 1, 0f)
            };
        }

        /// <summary>
        /// Island 3 has six tiles; the second index only reaches 1, at first indexes 0 and 1.
        /// </summary>
        private List<LandTileData> GetLand3()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land, 0, 0, 0f),
                new LandTileData(LandTileName.Tile_land_straight_04, 0, 1, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_02, 1, 0, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_07, 1,1, 0f),
                new LandTileData(LandTileName.Tile_land_straight_05, 2, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_06, 3, 0, 0f)
            };
        }

        /// <summary>
        /// Island 4 has eleven tiles; straight_06 repeats at first indexes 3, 4 and 5 on second
        /// index 0, forming a run that ends with curve_A_02 at first index 6.
        /// </summary>
        private List<LandTileData> GetLand4()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land, 0, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_07, 0, 1, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_01, 0, 2, 0f),
                new LandTileData(LandTileName.Tile_land, 1, 0, 0f),
                new LandTileData(LandTileName.Tile_land_straight_09, 1, 1, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_09, 2, 0, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_08, 2,1, 0f),
                new LandTileData(LandTileName.Tile_land_straight_06, 3, 0, 0f),
                new LandTileData(LandTileName.Tile_land_straight_06, 4, 0, 0f),
                new LandTileData(LandTileName.Tile_land_straight_06, 5, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_02, 6, 0, 0f)
            };
        }

        /// <summary>
        /// Island 5 has twelve entries spread over first index 0 to 2 and second index 0 to 3.
        /// </summary>
        private List<LandTileData> GetLand5()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land, 0, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_05, 0, 1, 180f),
                new LandTileData(LandTileName.Tile_land_curve_B_04, 0, 2, 90f),
                new LandTileData(LandTileName.Tile_land_straight_05, 0, 3, 0f),
                new LandTileData(LandTileName.Tile_land_straight_07, 1, 0, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_01, 1,1, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_01, 1, 1, 180f),
                new LandTileData(LandTileName.Tile_land_curve_B_01, 1, 2, 0f),
                new LandTileData(LandTileName.Tile_land_straight_04, 1, 3, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_04, 2,1, -90f),
                new LandTileData(LandTileName.Tile_land_straight_06, 2, 2, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_01, 2, 3, 0f)
            };
        }

        /// <summary>
        /// Island 6 is the largest layout, with sixteen entries over first index 0 to 5 and second
        /// index 0 to 2.
        /// </summary>
        private List<LandTileData> GetLand6()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land, 0, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_05, 0, 1, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_02, 0, 2, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_03, 1, 0, 90f),
                new LandTileData(LandTileName.Tile_land_straight_04, 1, 1, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_08, 2, 0, 0f),
                new LandTileData(LandTileName.Tile_land_straight_10, 2,1, 0f),
                new LandTileData(LandTileName.Tile_land_straight_10, 3, 0, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_09, 3, 0, 0f),
                new LandTileData(LandTileName.Tile_land_curve_B_05, 3, 1, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_02, 3, 2, 90f),
                new LandTileData(LandTileName.Tile_land_straight_03, 4, 0, 180f),
                new LandTileData(LandTileName.Tile_land_curve_B_01, 4,1, 180f),
                new LandTileData(LandTileName.Tile_land_curve_A_04, 4, 2, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_02, 5, 0, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_02, 5, 1, 0f)
            };
        }

        /// <summary>
        /// Layouts need not fill a rectangle: island 7 has five tiles and no entry with first index
        /// 1 and second index 0.
        /// </summary>
        private List<LandTileData> GetLand7()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land_curve_A_02, 0, 0, -90f),
                new LandTileData(LandTileName.Tile_land_curve_B_05, 0, 1, 90f),
                new LandTileData(LandTileName.Tile_land_straight_05, 0, 2, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_04, 1, 1, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_06, 1, 2, 0f)
            };
        }

        /// <summary>
        /// Island 8 has twelve entries. First index 0 runs along second index 0 to 7, while first
        /// index 1 appears only at second indexes 2, 3, 6 and 7.
        /// </summary>
        private List<LandTileData> GetLand8()
        {
            return new List<LandTileData>()
            {
                new LandTileData(LandTileName.Tile_land_curve_A_03, 0, 0, -90f),
                new LandTileData(LandTileName.Tile_land_straight_08, 0, 1, -90f),
                new LandTileData(LandTileName.Tile_land_curve_B_01, 0, 2, 90f),
                new LandTileData(LandTileName.Tile_land_curve_B_09, 0, 3, 180f),
                new LandTileData(LandTileName.Tile_land_straight_10, 0, 4, -90f),
                new LandTileData(LandTileName.Tile_land_straight_09, 0, 5, -90f),
                new LandTileData(LandTileName.Tile_land_curve_B_05, 0, 6, 90f),
                new LandTileData(LandTileName.Tile_land_straight_03, 0, 7, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_09, 1, 2, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_09, 1, 3, 0f),
                new LandTileData(LandTileName.Tile_land_curve_A_09, 1, 6, -90f),
                new LandTileData(LandTileName.Tile_land_curve_A_04, 1, 7, 0f)
            };
        }

        /// <summary>
        /// Island 9 is a single line of six tiles at first index 0 and second index 0 to 5, all
        /// rotated -90 except the last.
        /// </summary>
        private List<LandTileData> GetLand9()
        {
            return new List<LandTileData>()
            {
                 new LandTileData(LandTileName.Tile_land_curve_A_04, 0, 0, -90f),
                 new LandTileData(LandTileName.Tile_land_straight_06, 0, 1, -90f),
                 new LandTileData(LandTileName.Tile_land_straight_08, 0, 2, -90f),
                 new LandTileData(LandTileName.Tile_land_straight_09, 0, 3, -90f),
                 new LandTileData(LandTileName.Tile_land_straight_10, 0, 4, -90f),
                 new LandTileData(LandTileName.Tile_land_curve_A_01, 0, 5, 0f)
            };
        }
    }

    /// <summary>
    /// Names of the tile pieces used in the layouts; each value is spelled exactly like its
    /// identifier. Layouts refer to tiles only through these constants, so changing a value changes
    /// the name that every layout using it hands out.
    /// </summary>
    public class LandTileName
    {
        public const string Tile_land = "Tile_land";
        public const string Tile_land_curve_A_02 = "Tile_land_curve_A_02";
        public const string Tile_land_curve_A_06 = "Tile_land_curve_A_06";
        public const string Tile_land_curve_B_02 = "Tile_land_curve_B_02";
        public const string Tile_land_straight_04 = "Tile_land_straight_04";
        public const string Tile_land_straight_05 = "Tile_land_straight_05";
        public const string Tile_land_straight_08 = "Tile_land_straight_08";
        public const string Tile_land_curve_A_07 = "Tile_land_curve_A_07";
        public const string Tile_land_straight_06 = "Tile_land_straight_06";
        public const string Tile_land_curve_B_09 = "Tile_land_curve_B_09";
        public const string Tile_land_curve_A_08 = "Tile_land_curve_A_08";
        public const string Tile_land_straight_09 = "Tile_land_straight_09";
        public const string Tile_land_curve_B_07 = "Tile_land_curve_B_07";
        public const string Tile_land_curve_A_01 = "Tile_land_curve_A_01";
        public const string Tile_land_curve_B_05 = "Tile_land_curve_B_05";
        public const string Tile_land_curve_B_04 = "Tile_land_curve_B_04";
        public const string Tile_land_straight_07 = "Tile_land_straight_07";
        public const string Tile_land_curve_B_01 = "Tile_land_curve_B_01";
        public const string Tile_land_curve_A_04 = "Tile_land_curve_A_04";
        public const string Tile_land_curve_B_03 = "Tile_land_curve_B_03";
        public const string Tile_land_curve_B_08 = "Tile_land_curve_B_08";
        public const string Tile_land_straight_10 = "Tile_land_straight_10";
        public const string Tile_land_curve_A_09 = "Tile_land_curve_A_09";
        public const string Tile_land_straight_03 = "Tile_land_straight_03";
        public const string Tile_land_curve_A_03 = "Tile_land_curve_A_03";
    }
}
