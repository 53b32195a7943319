/*
 * Collects string constants for scenario ids, each equal to its own constant name, so call sites
 * can refer to ids without typing literals. Because they are const, the values are fixed into each
 * caller when it is built, so changing one means rebuilding everything that uses it.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class ScenarioIDs
    {
        public const string ID_All1 = "ID_All1";
        public const string ID_All2 = "ID_All2";
        public const string ID_All3 = "ID_All3";
        public const string ID_All4 = "ID_All4";
        public const string ID_All5 = "ID_All5";
        public const string ID_All6 = "ID_All6";
        public const string ID_All7 = "ID_All7";
        public const string ID_All8 = "ID_All8";
        public const string ID_All9 = "ID_All9";
        public const string ID_All10 = "ID_All10";
        public const string ID_All11 = "ID_All11";
        public const string ID_All12 = "ID_All12";

        /// <summary>
        /// These follow the same rule as the numbered set above: each value is exactly its constant
        /// name.
        /// </summary>
        public const string ID_ZosiaNest = "ID_ZosiaNest";
        public const string ID_ZosiaCherub = "ID_ZosiaCherub";
        public const string ID_GoingFishing1 = "ID_GoingFishing1";
        public const string ID_GoingFishing2 = "ID_GoingFishing2";
        public const string ID_GoingFishing3 = "ID_GoingFishing3";
        public const string ID_GoingFishing4 = "ID_GoingFishing4";
        public const string ID_WhaleHunting1 = "ID_WhaleHunting1";
        public const string ID_WhaleHunting2 = "ID_WhaleHunting2";
        public const string ID_WhaleHunting3 = "ID_WhaleHunting3";
        public const string ID_WhaleHunting4 = "ID_WhaleHunting4";
    }
}
