/*
 * Extends the combat entity dice coordinate, whose constructor takes kind, entity id and dice
 * index, with an action index and an activity index. An instance can be built by copying another
 * one, from an ActionCoordinate with dice index -1, or from all five values. Comparison, saving
 * and loading handle the base part first and then the two indexes.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class ActionDiceCoordinateDetails : CombatEntityDiceCoordinateDetails
    {
        private int _actionIndex;
        private int _activityIndex;

        public ActionDiceCoordinateDetails()
        {
        }

        public ActionDiceCoordinateDetails(ActionDiceCoordinateDetails actionDiceCoordinateDetails) : base (actionDiceCoordinateDetails.KindId, 
            actionDiceCoordinateDetails.CombatEntityId, actionDiceCoordinateDetails.DiceIndex)
        {
            _actionIndex = actionDiceCoordinateDetails.ActionIndex;
            _activityIndex = actionDiceCoordinateDetails.ActivityIndex;
        }

        /// <summary>
        /// Takes the kind, the entity and the two indexes from the coordinate and passes -1 as the
        /// dice index. The coordinate's condition, effect and bonus indexes are not carried over.
        /// </summary>
        public ActionDiceCoordinateDetails(ActionCoordinate actionCoordinate): base(actionCoordinate.KindId, actionCoordinate.CombatEntityId, 
            -1)
        {
            _actionIndex = actionCoordinate.ActionIndex;
            _activityIndex = actionCoordinate.ActivityIndex;
        }

        public ActionDiceCoordinateDetails(KindID newKindId, string newCombatEntityId, int newActionIndex, int newActivityIndex, 
            int newDiceIndex) : base (newKindId, newCombatEntityId, newDiceIndex)
        {
            _actionIndex = newActionIndex;
            _activityIndex = newActivityIndex;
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

        /// <summary>
        /// Uses the base comparison first and returns its result when that is not 0. After that, a
        /// null object gives 1, an object of another type throws ArgumentException, and matching
        /// action and activity indexes give 0.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int result = base.CompareTo(obj);

            if (result != 0)
            {
                return result;
            }
            
            if (obj == null)
            {
                return 1;
            }

            ActionDiceCoordinateDetails otherSourceActionCoordinate = obj as ActionDiceCoordinateDetails;

            if (otherSourceActionCoordinate != null)
            {
                if (_actionIndex.CompareTo(otherSourceActionCoordinate.ActionIndex) == 0 && 
                _activityIndex.CompareTo(otherSourceActionCoordinate.ActivityIndex) == 0)
                {
                    return 0;
                }
            }
            else
            {
                throw new ArgumentException("Object is not a SourceActionCoordinate");
            }
            return -1;
        }

        /// <summary>
        /// Appends the two indexes after whatever the base writes, which is why LoadData reads the
        /// base part first.
        /// </summary>
        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _actionIndex);
            bformatter.Serialize(stream, _activityIndex);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _actionIndex = (int) bformatter.Deserialize(stream);
            _activityIndex = (int) bformatter.Deserialize(stream);
        }
    }
}
