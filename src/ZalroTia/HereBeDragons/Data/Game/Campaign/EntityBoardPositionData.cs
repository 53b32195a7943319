/*
 * Immutable record pairing a raw entity id with a board cell whose X and Y coordinates are fixed
 * at construction.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class EntityBoardPositionData
    {
        private string _rawId;
        private int _x;
        private int _y;

        public EntityBoardPositionData(string newRawId, int newX, int newY)
        {
            _rawId = newRawId;
            _x = newX;
            _y = newY;
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        public string RawId
        {
            get { return _rawId; }
        }
    }
}
