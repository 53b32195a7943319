/*
 * Base request for dice rolls that holds how many dice to roll and a list for the results.
 * SaveData writes the count and then the list after the base data, and LoadData reads them back in
 * that order. The command-point subclass appends its die index after these values.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class RollingDiceRequest : BaseRequest
    {
        private int countDiceToRoll;
        private List<int> _diceResults = new List<int>();
        
        public RollingDiceRequest()
        {
        }

        public RollingDiceRequest(int newCountDiceToRoll)
        {
            countDiceToRoll = newCountDiceToRoll;
        }

        public List<int> DiceResults
        {
            get => _diceResults;
        }

        public int CountDiceToRoll => countDiceToRoll;

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, countDiceToRoll);
            bformatter.Serialize(stream, _diceResults);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            countDiceToRoll = (int) bformatter.Deserialize(stream);
            // Replaces the list object, so a reference to DiceResults taken before loading no
            // longer reflects the request.
            _diceResults = (List<int>) bformatter.Deserialize(stream);
        }
    }
}
