/*
 * Pool dice coordinate details that also record which kind the pool belongs to. Comparison and
 * serialization defer to the pool base class first and then handle only the kind ID, so the stream
 * holds the base data followed by one KindID.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Data.Combat
{
    public class KindPoolDiceCoorinateDetails : PoolDiceCoordinateDetails
    {
        private KindID _kindId;

        public KindPoolDiceCoorinateDetails()
        { }

        public KindPoolDiceCoorinateDetails(KindID newKindId)
        {
            _kindId = newKindId;
        }

        public KindID KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        #region IDataSerialize, IComparable
        /// <summary>
        /// Returns the base result when it is nonzero. Otherwise it returns 0 only for another
        /// KindPoolDiceCoorinateDetails with the same kind, and -1 for a different kind, so it
        /// tests equality rather than ordering. Any other non-null type throws ArgumentException.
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

            KindPoolDiceCoorinateDetails diceCoordinate = obj as KindPoolDiceCoorinateDetails;
            if (diceCoordinate != null)
            {
                if (_kindId.CompareTo(diceCoordinate.KindId) == 0)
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
        }

        /// <summary>
        /// Must mirror SaveData: the base fields first, then the kind.
        /// </summary>
        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);

            _kindId = (KindID)bformatter.Deserialize(stream);
        }
        #endregion
    }
}
