/*
 * Request for assigning a salvo from a source entity. The source's kind and combat id are stored
 * in an InteractionCoordinate, which is the only data written after the base request.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class SingleAssignSalvoRequest : BaseRequest
    {
        private InteractionCoordinate _interactionCoordinate;
        
        /// <summary>
        /// The parameterless constructor still allocates the coordinate, because LoadData fills
        /// that object in place and would throw on null.
        /// </summary>
        public SingleAssignSalvoRequest()
        {
            _interactionCoordinate = new InteractionCoordinate();
        }

        public SingleAssignSalvoRequest(KindID newSourceKindId, string newSourceCombatId)
        {
            _interactionCoordinate = new InteractionCoordinate(newSourceKindId, newSourceCombatId, true);
        }

        public InteractionCoordinate InteractionCoordinate => _interactionCoordinate;

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            _interactionCoordinate.SaveData(stream, bformatter);
        }
        
        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _interactionCoordinate.LoadData(stream, bformatter);
        }
    }
}
