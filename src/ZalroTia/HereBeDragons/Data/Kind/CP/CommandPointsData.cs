/*
 * Holds a current and a maximal command-point count and writes them to a binary stream as two
 * ints, current first. LoadData reads them back in the same order. Neither setter clamps, so the
 * current count can exceed the maximum or go negative unless callers prevent it.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using UnityEngine;
using Zenject;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ZalroTia.HereBeDragons.Data.Kind.CP
{
    public class CommandPointsData : IDataSerializable
    {
        private int _currentCommandPoints;
        private int _maximalCommandPoints;

        public CommandPointsData(int newCurrentCommandPoints, int newMaximalCommandPoints)
        {
            _currentCommandPoints = newCurrentCommandPoints;
            _maximalCommandPoints = newMaximalCommandPoints;
        }

        public int CurrentCommandPoints
        {
            get
            {
                return _currentCommandPoints;
            }
            set
            {
                _currentCommandPoints = value;
            }
        }

        public int MaximalCommandPoints
        {
            get
            {
                return _maximalCommandPoints;
            }
            set
            {
                _maximalCommandPoints = value;
            }
        }

        /// <summary>
        /// Stream layout is current, then maximal. LoadData must keep this order.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _currentCommandPoints);
            bformatter.Serialize(stream, _maximalCommandPoints);
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            // Each Deserialize result is unboxed to int, so the stream must hold exactly the two
            // ints that SaveData wrote at this point.
            _currentCommandPoints = (int)bformatter.Deserialize(stream);
            _maximalCommandPoints = (int)bformatter.Deserialize(stream);
        }
    }
}
