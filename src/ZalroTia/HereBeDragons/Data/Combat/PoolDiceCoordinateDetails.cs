/*
 * Adds a dice index to the base dice coordinate. The index breaks ties in ordering and is appended
 * to the binary form. `CompareTo` defers to the base comparison first. `SaveData` and `LoadData`
 * handle base fields before the index, so their order must stay matched.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class PoolDiceCoordinateDetails : BaseDiceCoordinateDetails
    {
        private int _diceIndex;

        public PoolDiceCoordinateDetails()
        {
        }

        public int DiceIndex
        {
            get { return _diceIndex; }
            set { _diceIndex = value; }
        }

        /// <summary>
        /// Ties from the base comparison fall through to a `DiceIndex` comparison. A null argument
        /// then returns 1, and a tie with any other type throws `ArgumentException`.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int compareBase = base.CompareTo(obj);
            if (compareBase != 0)
            {
                return compareBase;
            }
            if (obj == null)
            {
                return 1;
            }

            PoolDiceCoordinateDetails pc = obj as PoolDiceCoordinateDetails;
            if (pc != null)
            {
                return _diceIndex.CompareTo(pc.DiceIndex);
            }
            else
            {
                throw new ArgumentException("Object is not a PoolDiceCoordinateDetails");
            }

            return -1;
        }
        
        public override void SaveData(global::System.IO.Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            // Written after the base fields; `LoadData` reads in the same order.
            bformatter.Serialize(stream, _diceIndex);
        }

        public override void LoadData(global::System.IO.Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _diceIndex = (int) bformatter.Deserialize(stream);
        }
    }
}
