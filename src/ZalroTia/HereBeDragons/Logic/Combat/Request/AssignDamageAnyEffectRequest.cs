/*
 * Request describing damage from a source entity, applied with a given range and scope and tied to
 * an ActionCoordinate. The source is held as an InteractionCoordinate built from its kind and
 * combat id. SaveData writes the base data, scope, range, the interaction coordinate and then the
 * action coordinate. LoadData reads them in exactly that order into the existing coordinate
 * objects.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class AssignDamageAnyEffectRequest : BaseRequest
    {
        private ActionCoordinate _actionCoordinate;

        private InteractionCoordinate _interactionCoordinate;
        private ActionScopeType _scope;
        private ActionRangeType _range;
        private int _damage;

        /// <summary>
        /// Both coordinates are allocated here because LoadData fills them in place; without this,
        /// a request created for loading would throw on the first coordinate read.
        /// </summary>
        public AssignDamageAnyEffectRequest()
        {
            _interactionCoordinate = new InteractionCoordinate();
            _actionCoordinate = new ActionCoordinate();
        }

        public AssignDamageAnyEffectRequest(KindID newSourceKindId, string newSourceCombatId, ActionRangeType newRange,
            ActionScopeType newScope, int newDamage, ActionCoordinate newActionCoordinate)
        {
            _interactionCoordinate = new InteractionCoordinate(newSourceKindId, newSourceCombatId, true);
            // A new ActionCoordinate instance is built from the argument, and the field holds that
            // instance rather than the caller's object.
            _actionCoordinate = new ActionCoordinate(newActionCoordinate);
            _range = newRange;
            _scope = newScope;
            _damage = newDamage;
        }

        public InteractionCoordinate InteractionCoordinate => _interactionCoordinate;

        public ActionScopeType Scope => _scope;

        public ActionRangeType Range => _range;

        public int Damage => _damage;

        public ActionCoordinate ActionCoordinate => _actionCoordinate;

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _scope);
            bformatter.Serialize(stream, _range);
            _interactionCoordinate.SaveData(stream, bformatter);
            ActionCoordinate.SaveData(stream, bformatter);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _scope = (ActionScopeType) bformatter.Deserialize(stream);
            _range = (ActionRangeType) bformatter.Deserialize(stream);
            _interactionCoordinate.LoadData(stream, bformatter);
            ActionCoordinate.LoadData(stream, bformatter);
        }
    }
}
