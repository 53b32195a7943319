/*
 * Request carrying a count of command points to collect. SaveData writes the count after the base
 * data, and LoadData reads it back from the same position.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Kind;

namespace _Game.Scripts.Logic.Combat.Request
{
    public class CollectCommandPointsRequest : BaseRequest
    {
        /// <summary>
        /// Zero until the Count setter runs, and nothing here limits it to non-negative values.
        /// </summary>
        private int _count;
        
        public CollectCommandPointsRequest()
        {
        }

        public int Count
        {
            get => _count;
            set => _count = value;
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _count);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _count = (int)bformatter.Deserialize(stream);
        }
    }
}
