/*
 * Represents one die as a minimum, a maximum and a current value, and writes or reads those three
 * ints through a BinaryFormatter in a fixed order. Min and Max cannot change except through
 * construction or LoadData, while Value has a public setter.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.DiceSystem
{
    [Serializable()]
    public class HBDDiceData: Evsalor.Serialize.IDataSerializable
    {
        private int _min;
        private int _max;
        private int _value;

        /// <summary>
        /// Leaves all three fields at zero until LoadData fills them.
        /// </summary>
        public HBDDiceData()
        {
            
        }

        public HBDDiceData(int newMin, int newMax, int newValue)
        {
            _min = newMin;
            _max = newMax;
            _value = newValue;
        }

        #region Properties

        /// <summary>
        /// Writes min, max, then value. LoadData reads in the same order, so reordering either
        /// method breaks streams written by the other.
        /// </summary>
        public virtual void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _min);
            bformatter.Serialize(stream, _max);
            bformatter.Serialize(stream, _value);
        }

        public virtual void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            _min = (int)bformatter.Deserialize(stream);
            _max = (int)bformatter.Deserialize(stream);
            _value = (int)bformatter.Deserialize(stream);
        }

        public int Min
        {
            get { return _min; }
        }

        public int Max
        {
            get { return _max; }
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }


        #endregion
    }
}
