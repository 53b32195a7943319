/*
 * Request to heal a combat entity with command points, identifying it by KindID and combat entity
 * id. The kind is set only through the constructor and the entity id through its property. Both
 * follow the base data in the stream, kind first, and LoadData must read them in the same order.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class HealByCommandPointsRequest : BaseRequest
    {
        private KindID _kindId;
        private string _combatEntityId;
        
        public HealByCommandPointsRequest()
        {
        }

        public HealByCommandPointsRequest(KindID newKindId)
        {
            _kindId = newKindId;
        }

        /// <summary>
        /// Has no setter, though LoadData replaces the value when reading a stream.
        /// </summary>
        public KindID KindId => _kindId;

        public string CombatEntityId
        {
            get => _combatEntityId;
            set => _combatEntityId = value;
        }


        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _kindId);
            bformatter.Serialize(stream, _combatEntityId);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _kindId = (KindID)bformatter.Deserialize(stream);
            _combatEntityId = (string)bformatter.Deserialize(stream);
        }
    }
}
