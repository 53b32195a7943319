/*
 * Dice coordinate details that pin a die to one combat entity of a kind, by kind ID, entity ID and
 * dice index. CompareTo and the save/load pair both call the base class before handling these
 * three fields. As a result, the stream order is base data, then kind, then entity ID, then dice
 * index.
 */
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Data.Combat
{
    public abstract class CombatEntityDiceCoordinateDetails : BaseDiceCoordinateDetails
    {
        private KindID _kindId;
        private string _combatEntityId;
        private int _diceIndex;

        public CombatEntityDiceCoordinateDetails()
        { }

        public CombatEntityDiceCoordinateDetails(KindID newKindId, string newCombatEntityId, int newDiceIndex)
        {
            _combatEntityId = newCombatEntityId;
            _diceIndex = newDiceIndex;
            _kindId = newKindId;
        }

        public string CombatEntityId
        {
            get { return _combatEntityId; }
            set { _combatEntityId = value; }
        }

        public int DiceIndex
        {
            get { return _diceIndex; }
            set { _diceIndex = value; }
        }

        public KindID KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        #region IDataSerializable, IComparable methods
        /// <summary>
        /// Acts as an equality test, not an ordering. A nonzero base result is returned as is.
        /// Otherwise the result is 0 when kind, entity ID and dice index all match, and -1 in every
        /// other case. The other object must be a StatsDiceCoordinateDetails, or ArgumentException
        /// is thrown.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int compareTo = base.CompareTo(obj);
            if (compareTo != 0)
            {
                return compareTo;
            }
            if (obj == null)
            { return 1; }

            StatsDiceCoordinateDetails diceCoordinate = obj as StatsDiceCoordinateDetails;
            if (diceCoordinate != null)
            {
                if (_kindId.CompareTo(diceCoordinate.KindId) == 0 &&
                    _combatEntityId.CompareTo(diceCoordinate.CombatEntityId) == 0 &&
                    _diceIndex.CompareTo(diceCoordinate.DiceIndex) == 0)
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

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);

            bformatter.Serialize(stream, _kindId);
            bformatter.Serialize(stream, _combatEntityId);
            bformatter.Serialize(stream, _diceIndex);
        }

        /// <summary>
        /// Reads in exactly the order SaveData writes. Changing one side without the other
        /// misaligns every later value in the stream.
        /// </summary>
        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);

            _kindId = (KindID)bformatter.Deserialize(stream);
            _combatEntityId = (string)bformatter.Deserialize(stream);
            _diceIndex = (int)bformatter.Deserialize(stream);
        }

        #endregion
    }
}
