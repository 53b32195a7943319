/*
 * Request that adds health from a source entity over a range and scope, keeping the source in an
 * InteractionCoordinate. The constructor stores the source kind and combat id on that coordinate,
 * and the amount, range and scope in fields. SaveData writes the base data, scope, range, the
 * coordinate and then the health amount. LoadData reads these in the same order, so adding a field
 * means editing both methods at the same position.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ActionRangeType = ZalroTia.HereBeDragons.Data.Action.ActionEffect.ActionRangeType;
using ActionScopeType = ZalroTia.HereBeDragons.Data.Action.ActionEffect.ActionScopeType;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class MedicEffectRequest : BaseRequest
    {
        private int _healthToAdd;
        
        private ActionScopeType _scope;
        private ActionRangeType _range;
        /// <summary>
        /// Initialized at declaration, which runs before any constructor body. This lets the full
        /// constructor assign SourceKindId and SourceCombatId through Coordinate, and lets LoadData
        /// fill the object in place.
        /// </summary>
        private InteractionCoordinate _interactionCoordinate = new InteractionCoordinate();
        
        public MedicEffectRequest()
        {
            
        }

        public MedicEffectRequest(KindID newSourceKindId, string newSourceCombatEntityId, ActionRangeType newRange, ActionScopeType newScope, int newHealthToAdd)
        {
            Coordinate.SourceKindId = newSourceKindId;
            Coordinate.SourceCombatId = newSourceCombatEntityId;
            _healthToAdd = newHealthToAdd;
            _range = newRange;
            _scope = newScope;
        }

        public InteractionCoordinate Coordinate => _interactionCoordinate;

        public int HealthToAdd => _healthToAdd;

        public ActionScopeType Scope => _scope;

        public ActionRangeType Range => _range;

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _scope);
            bformatter.Serialize(stream, _range);
            _interactionCoordinate.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _healthToAdd);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _scope = (ActionScopeType) bformatter.Deserialize(stream);
            _range = (ActionRangeType) bformatter.Deserialize(stream);
            _interactionCoordinate.LoadData(stream, bformatter);
            _healthToAdd = (int) bformatter.Deserialize(stream);
        }
    }
}
