/*
 * Request that names an action, through an ActionCoordinate, to be executed by spending command
 * points. Serialization hands everything after the base data to that coordinate.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class ExecuteActionByCommandPointsRequest : BaseRequest
    {
        /// <summary>
        /// Created with the field so the kind constructor can set KindId on it and LoadData can
        /// fill it in place. Assigning null through the setter would make both SaveData and
        /// LoadData throw.
        /// </summary>
        private ActionCoordinate _actionCoordinate = new ActionCoordinate();

        public ExecuteActionByCommandPointsRequest()
        {

        }

        public ExecuteActionByCommandPointsRequest(KindID newKindId)
        {
            _actionCoordinate.KindId = newKindId;
        }

        public ActionCoordinate ActionCoordinate
        {
            get => _actionCoordinate;
            set => _actionCoordinate = value;
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            _actionCoordinate.SaveData(stream, bformatter);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _actionCoordinate.LoadData(stream, bformatter);
        }
    }
}
