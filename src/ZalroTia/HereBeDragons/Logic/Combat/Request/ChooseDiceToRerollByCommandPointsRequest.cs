/*
 * Request carrying the index of one die chosen for a reroll paid with command points. SaveData
 * appends the index after the base data, and LoadData reads it back from the same position.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class ChooseDiceToRerollByCommandPointsRequest : BaseRequest
    {
        /// <summary>
        /// Stays 0 until the setter or LoadData assigns it.
        /// </summary>
        private int _diceIndex;

        public ChooseDiceToRerollByCommandPointsRequest()
        {
            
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
