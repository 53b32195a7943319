/*
 * Request pairing a KindID with the OperationInAssignDiceType picked during dice assignment. The
 * kind is fixed at construction, while the operation is set afterwards through its property. Both
 * are serialized after the base data, kind first, and LoadData reads them back in that order.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class ChooseOperationInAssignDiceRequest : BaseRequest
    {
        private KindID _kindId;
        /// <summary>
        /// None is the default, so an unset choice survives a save and load as None.
        /// </summary>
        private OperationInAssignDiceType _operationInAssignDiceType = OperationInAssignDiceType.None;
        
        public ChooseOperationInAssignDiceRequest()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves KindId at the default value of KindID.
        /// </summary>
        public ChooseOperationInAssignDiceRequest(KindID newkindId)
        {
            _kindId = newkindId;
        }

        public OperationInAssignDiceType OperationInAssignDiceType
        {
            get => _operationInAssignDiceType;
            set => _operationInAssignDiceType = value;
        }

        public KindID KindId => _kindId;

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _kindId);
            bformatter.Serialize(stream, _operationInAssignDiceType);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _kindId = (KindID)bformatter.Deserialize(stream);
            _operationInAssignDiceType = (OperationInAssignDiceType) bformatter.Deserialize(stream);
        }
    }
}
