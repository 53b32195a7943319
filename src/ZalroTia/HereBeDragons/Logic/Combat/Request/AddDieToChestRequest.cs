/*
 * A request message holding a source and a destination dice coordinate for adding a die to a
 * chest, written to and read from a stream with BinaryFormatter. Either coordinate may be null:
 * each one is stored as a presence marker, followed by its data only when present.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class AddDieToChestRequest : BaseRequest
    {
        private DiceCoordinate _source;
        private DiceCoordinate _destination;

        public DiceCoordinate Source
        {
            get => _source;
            set => _source = value;
        }

        public DiceCoordinate Destination
        {
            get => _destination;
            set => _destination = value;
        }

        /// <summary>
        /// Fields are written in the same order LoadData reads them, base data first; changing
        /// either order breaks reading of saved requests.
        /// </summary>
        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            DiceCoordinate.SavePresence(stream, bformatter, _source);
            _source?.SaveData(stream, bformatter);
            DiceCoordinate.SavePresence(stream, bformatter, _destination);
            _destination?.SaveData(stream, bformatter);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _source = DiceCoordinate.LoadPresence(stream, bformatter);
            _source?.LoadData(stream, bformatter);
            _destination = DiceCoordinate.LoadPresence(stream, bformatter);
            _destination?.LoadData(stream, bformatter);
        }
    }
}
