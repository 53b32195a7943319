/*
 * Addresses one piece of an action in combat: the owning kind, the combat entity id, and a chain
 * of indexes for action, activity, condition, effect, bonus and bonus effect. Instances can be
 * copied field by field, reset with Clear, and written to or read from a BinaryFormatter stream.
 * The stream form is eight values in a fixed order.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class ActionCoordinate : IDataSerializable
    {
        private KindID _kindId;
        /// <summary>
        /// Starts as an empty string, the same value Clear sets.
        /// </summary>
        private string _combatEntityId = string.Empty;
        private int _actionIndex;
        private int _activityIndex;
        private int _conditionIndex;
        private int _effectIndex;
        private int _bonusIndex;
        private int _bonusEffectIndex;

        /// <summary>
        /// Leaves every index at 0 and the kind at its default value, unlike the -1 indexes that
        /// Clear sets. Call Clear when a new instance must not point at index 0.
        /// </summary>
        public ActionCoordinate()
        {
        }

        /// <summary>
        /// Copies all eight values through the other instance's properties, so later setter calls
        /// on either instance do not affect the other.
        /// </summary>
        public ActionCoordinate(ActionCoordinate otherActionCoordinate)
        {
            _kindId = otherActionCoordinate.KindId;
            _combatEntityId = otherActionCoordinate.CombatEntityId;
            _actionIndex = otherActionCoordinate.ActionIndex;
            _activityIndex = otherActionCoordinate.ActivityIndex;
            _conditionIndex = otherActionCoordinate.ConditionIndex;
            _effectIndex = otherActionCoordinate.EffectIndex;
            _bonusIndex = otherActionCoordinate.BonusIndex;
            _bonusEffectIndex = otherActionCoordinate.BonusEffectIndex;
        }

        public KindID KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        public string CombatEntityId
        {
            get { return _combatEntityId; }
            set { _combatEntityId = value; }
        }

        public int ActionIndex
        {
            get { return _actionIndex; }
            set { _actionIndex = value; }
        }

        public int ActivityIndex
        {
            get { return _activityIndex; }
            set { _activityIndex = value; }
        }
        public int ConditionIndex
        {
            get { return _conditionIndex; }
            set { _conditionIndex = value; }
        }

        public int EffectIndex
        {
            get { return _effectIndex; }
            set { _effectIndex = value; }
        }

        public int BonusIndex
        {
            get { return _bonusIndex; }
            set { _bonusIndex = value; }
        }

        public int BonusEffectIndex
        {
            get { return _bonusEffectIndex; }
            set { _bonusEffectIndex = value; }
        }

        /// <summary>
        /// Sets KindID.None, an empty entity id and -1 for all six indexes; -1 is never a valid
        /// list index.
        /// </summary>
        public void Clear()
        {
            KindId = KindID.None;
            CombatEntityId = string.Empty;
            EffectIndex = -1;
            BonusIndex = -1;
            BonusEffectIndex = -1;
            ActionIndex = -1;
            ActivityIndex = -1;
            ConditionIndex = -1;
        }

        /// <summary>
        /// Writes the kind, the entity id, then the six indexes from action to bonus effect.
        /// LoadData reads them in exactly this order, so a new field must be added at the same
        /// position in both methods.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _kindId);
            bformatter.Serialize(stream, _combatEntityId);
            bformatter.Serialize(stream, _actionIndex);
            bformatter.Serialize(stream, _activityIndex);
            bformatter.Serialize(stream, _conditionIndex);
            bformatter.Serialize(stream, _effectIndex);
            bformatter.Serialize(stream, _bonusIndex);
            bformatter.Serialize(stream, _bonusEffectIndex);
        }

        /// <summary>
        /// Each cast must match the type written at that position; a stream written in another
        /// order fails with InvalidCastException or loads values into the wrong indexes.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            _kindId = (KindID)bformatter.Deserialize(stream);
            _combatEntityId = (string)bformatter.Deserialize(stream);
            _actionIndex = (int)bformatter.Deserialize(stream);
            _activityIndex = (int)bformatter.Deserialize(stream);
            _conditionIndex = (int)bformatter.Deserialize(stream);
            _effectIndex = (int)bformatter.Deserialize(stream);
            _bonusIndex = (int)bformatter.Deserialize(stream);
            _bonusEffectIndex = (int)bformatter.Deserialize(stream);
        }
    }
}
