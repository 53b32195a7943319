/*
 * Extends RollingDiceRequest with the index of the single die being rolled with command points.
 * The index is written after everything the base class writes, which is the dice count and the
 * results, so LoadData must read it after the base call.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class RollingDiceByCommandPointsRequest : RollingDiceRequest
    {
        private int _diceIndex; 
        
        public RollingDiceByCommandPointsRequest()
        {
            
        }

        /// <summary>
        /// newCountDiceToRoll defaults to 1 and is passed to the base as the number of dice to
        /// roll.
        /// </summary>
        public RollingDiceByCommandPointsRequest(int newDiceIndex, int newCountDiceToRoll=1)
            : base(newCountDiceToRoll)
        {
            DiceIndex = newDiceIndex;
        }

        public int DiceIndex
        {
            get => _diceIndex;
            set => _diceIndex = value;
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _diceIndex);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _diceIndex = (int)bformatter.Deserialize(stream);
        }
    }
}
