/*
 * Request to heal a combat entity during the booty phase, identified by KindID and combat entity
 * id. An optional DiceCoordinate names the die used as the source. SaveData writes the kind, the
 * id, a presence marker for the source and then the source body only when it is present. LoadData
 * mirrors that sequence.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class HealByBootyPhaseRequest : BaseRequest
    {
        private KindID _kindId;
        private string _combatEntityId;
        /// <summary>
        /// May be null; the presence marker written by SavePresence records that in the stream.
        /// </summary>
        private DiceCoordinate _source;
        
        public HealByBootyPhaseRequest()
        {
        }

        public HealByBootyPhaseRequest(KindID newKindId)
        {
            _kindId = newKindId;
        }

        public KindID KindId => _kindId;

        public string CombatEntityId
        {
            get => _combatEntityId;
            set => _combatEntityId = value;
        }

        public DiceCoordinate Source
        {
            get => _source;
            set => _source = value;
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _kindId);
            bformatter.Serialize(stream, _combatEntityId);
            DiceCoordinate.SavePresence(stream, bformatter, _source);
            if(_source != null)
                _source.SaveData(stream, bformatter);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _kindId = (KindID)bformatter.Deserialize(stream);
            _combatEntityId = (string)bformatter.Deserialize(stream);
            // A null result means no source was saved and no body follows in the stream; a
            // non-null result is filled by the next call.
            _source = DiceCoordinate.LoadPresence(stream, bformatter);
            if(_source != null)
                _source.LoadData(stream, bformatter);
        }
    }
}
