/*
 * Builds HBDDiceData for standard die sizes. Each range starts at 1 and ends at the die's face
 * count, and the starting value defaults to 1 unless the caller passes another.
 */
namespace ZalroTia.HereBeDragons.Data.DiceSystem
{
    public class HBDDiceDataFactory
    {
        public HBDDiceDataFactory()
        {
        }

        /// <summary>
        /// Returns a die with range 0..0 and value -1 whatever newValue is passed. For example,
        /// DNull(5) still yields (0, 0, -1).
        /// </summary>
        public HBDDiceData DNull(int newValue = 1)
        {
            return new HBDDiceData(0, 0, -1);
        }

        public HBDDiceData D4(int newValue = 1)
        {
            return new HBDDiceData(1, 4, newValue);
        }

        public HBDDiceData D6(int newValue = 1)
        {
            return new HBDDiceData(1, 6, newValue);
        }

        public HBDDiceData D10(int newValue = 1)
        {
            return new HBDDiceData(1, 10, newValue);
        }

        public HBDDiceData D12(int newValue = 1)
        {
            return new HBDDiceData(1, 12, newValue);
        }

        public HBDDiceData D20(int newValue = 1)
        {
            return new HBDDiceData(1, 20, newValue);
        }

        public HBDDiceData D100(int newValue = 1)
        {
            return new HBDDiceData(1, 100, newValue);
        }
    }
}
