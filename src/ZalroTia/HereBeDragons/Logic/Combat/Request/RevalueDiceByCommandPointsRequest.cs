/*
 * Request to move one die's value up or down with command points. DiceIndex picks the die and
 * IsIncreaseValue gives the direction. Both follow the base data in the stream, index first.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class RevalueDiceByCommandPointsRequest : BaseRequest
    {
        private int _diceIndex;
        /// <summary>
        /// False when built with the parameterless constructor; otherwise set only by the
        /// constructor argument or by LoadData.
        /// </summary>
        private bool _isIncreaseValue;
        
        public RevalueDiceByCommandPointsRequest()
        {
        }

        public RevalueDiceByCommandPointsRequest(bool newIsIncreaseValue)
        {
            _isIncreaseValue = newIsIncreaseValue;
        }

        public int DiceIndex
        {
            get => _diceIndex;
            set => _diceIndex = value;
        }

        public bool IsIncreaseValue => _isIncreaseValue;

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _diceIndex);
            bformatter.Serialize(stream, _isIncreaseValue);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
           // Order matches SaveData: index, then direction.
           _diceIndex = (int)bformatter.Deserialize(stream);
           _isIncreaseValue = (bool)bformatter.Deserialize(stream);
        }
    }
}
