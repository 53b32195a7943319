/*
 * Locates a die by slot type plus a details object whose concrete class is chosen from that slot
 * type. The slot type must be known before the details are created, which is why both the
 * constructor and LoadData set it first. Serialization writes the slot type and then delegates to
 * the details. The static presence helpers write only a flag saying whether a coordinate exists.
 */
using Data.Combat;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class DiceCoordinate : IDataSerializable, IComparable
    {
        private DiceSlotType _diceSlotType;
        private BaseDiceCoordinateDetails _diceCoordinateDetails;

        public DiceCoordinate()
        { }

        /// <summary>
        /// The kind ID is kept only for a ChestPool slot; the other slot types ignore it.
        /// </summary>
        public DiceCoordinate(DiceSlotType diceSlotType, KindID kindId)
        {
            _diceSlotType = diceSlotType;
            _diceCoordinateDetails = CreateDiceCoordinateDetails(kindId);
        }

        public DiceCoordinate(ActionCoordinate actionCoordinate)
        {
            _diceSlotType = DiceSlotType.Action;
            _diceCoordinateDetails = new ActionDiceCoordinateDetails(actionCoordinate);
        }

        public DiceSlotType SlotType
        {
            get { return _diceSlotType; }
            set { _diceSlotType = value; }
        }

        public BaseDiceCoordinateDetails DiceCoordinateDetails
        {
            get { return _diceCoordinateDetails; }
            set { _diceCoordinateDetails = value; }
        }

        #region IDataSerialize, IComparable
        /// <summary>
        /// Equal only when the slot types match and the details compare equal; otherwise the result
        /// is -1, so it gives no ordering. A non-DiceCoordinate argument throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            { return 1; }

            DiceCoordinate diceCoordinate = obj as DiceCoordinate;
            if (diceCoordinate != null)
            {
                if (_diceSlotType.CompareTo(diceCoordinate._diceSlotType) == 0 &&
                    _diceCoordinateDetails.CompareTo(diceCoordinate._diceCoordinateDetails) == 0)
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

        public static void SavePresence(Stream stream, BinaryFormatter bformatter, DiceCoordinate diceCoordinate)
        {
            bool isValid = diceCoordinate != null;
            bformatter.Serialize(stream, isValid);
        }

        /// <summary>
        /// Returns an empty instance when the flag is true; its fields stay default until LoadData
        /// is called on it.
        /// </summary>
        public static DiceCoordinate LoadPresence(Stream stream, BinaryFormatter bformatter)
        {
            bool isValid = (bool)bformatter.Deserialize(stream);
            if (isValid)
            {
                return new DiceCoordinate();
            }

            return null;
        }

        public virtual void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _diceSlotType);
            _diceCoordinateDetails.SaveData(stream, bformatter);
        }

        public virtual void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            _diceSlotType = (DiceSlotType)bformatter.Deserialize(stream);
            // KindID.None is passed because the kind for a ChestPool slot is read back by the
            // details' own LoadData. Example: a ChestPool slot yields a
            // KindPoolDiceCoorinateDetails, which reads its base data and then its KindID.
            _diceCoordinateDetails = CreateDiceCoordinateDetails(KindID.None);
            _diceCoordinateDetails.LoadData(stream, bformatter);
        }

        #endregion

        /// <summary>
        /// Returns null for any slot type other than the four handled.
        /// </summary>
        private BaseDiceCoordinateDetails CreateDiceCoordinateDetails(KindID kindId)
        {
            if (_diceSlotType == DiceSlotType.FreeDicePool)
            {
                return new PoolDiceCoordinateDetails();
            }
            else if (_diceSlotType == DiceSlotType.ChestPool)
            {
                return new KindPoolDiceCoorinateDetails(kindId);
            }
            else if (_diceSlotType == DiceSlotType.Stats)
            {
                return new StatsDiceCoordinateDetails();
            }
            else if (_diceSlotType == DiceSlotType.Action)
            {
                return new ActionDiceCoordinateDetails();
            }

            return null;
        }
    }
}
