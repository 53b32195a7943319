/*
 * Request that records which AssignDiceTypeInBootyState option was picked, tagged with a KindID.
 * It writes both values to a binary stream after the base request data. LoadData reads them back
 * in the same order, so the two methods must change together.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public class ChooseOperationByAssignDiceInBootyStateRequest : BaseRequest
    {
        private KindID _kindId;
        /// <summary>
        /// Starts as None, so a request saved before a choice is set reads back as None.
        /// </summary>
        private AssignDiceTypeInBootyState _assignDiceTypeInBootyState = AssignDiceTypeInBootyState.None;
        
        public ChooseOperationByAssignDiceInBootyStateRequest()
        {
        }

        public ChooseOperationByAssignDiceInBootyStateRequest(KindID newkindId)
        {
            _kindId = newkindId;
        }

        public AssignDiceTypeInBootyState AssignDiceTypeInBootyState
        {
            get => _assignDiceTypeInBootyState;
            set => _assignDiceTypeInBootyState = value;
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _kindId);
            bformatter.Serialize(stream, _assignDiceTypeInBootyState);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            // Reads mirror SaveData, kind first and then the choice; swapping the pair in only one
            // method makes each cast read the other value's data.
            _kindId = (KindID) bformatter.Deserialize(stream);
            _assignDiceTypeInBootyState = (AssignDiceTypeInBootyState)bformatter.Deserialize(stream);
        }
    }
}
