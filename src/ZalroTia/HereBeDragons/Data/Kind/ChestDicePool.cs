/*
 * Keeps dice in numbered slots, with null marking an empty slot. The sizing methods set the slot
 * count, the index accessors read or write single slots, and DiceCount counts only filled slots.
 * Saving and loading cover only the filled dice, so a loaded pool has exactly one slot per saved
 * die.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    public class ChestDicePool : IDataSerializable
    {
        private List<HBDDiceData> _pool = new List<HBDDiceData>();

        public ChestDicePool()
        {
        }

        /// <summary>
        /// Discards any existing dice. A size of zero or less leaves the pool empty.
        /// </summary>
        public void Create(int poolSize)
        {
            _pool.Clear();
            for(int i = 0; i < poolSize; ++i)
            {
                _pool.Add(null);
            }
        }

        public void ChangeSlotsCount(int newPoolSize)
        {
            if(_pool.Count == newPoolSize)
            {
                return;
            }

            // Shrinking drops slots from the end, together with any dice in them. For example,
            // going from 5 slots to 3 removes indices 3 and 4. Math.Max keeps the start index at
            // zero when the new size is negative.
            if(_pool.Count > newPoolSize)
            {
                int startIndex = Math.Max(newPoolSize, 0);
                _pool.RemoveRange(startIndex, _pool.Count - startIndex);
                return;
            }

            // Growing appends null slots only past the current count, so existing dice keep their
            // indices.
            for(int i = 0; i < newPoolSize; ++i)
            {
                if(i < _pool.Count)
                    continue;

                _pool.Add(null);
            }
        }

        public void ExtendSlotsCount(int newelementsCount)
        {
            for(int i = 0; i < newelementsCount; ++i)
            {
                _pool.Add(null);
            }
        }

        /// <summary>
        /// An out-of-range index throws from the list, and an empty slot returns null.
        /// </summary>
        public HBDDiceData GetDiceAt(int index)
        {
            return _pool[index];
        }

        public void SetDiceAt(int index, HBDDiceData dice)
        {
            _pool[index] = dice;
        }

        public void RemoveDiceAt(int index)
        {
            _pool[index] = null;
        }

        public int DiceCount()
        {
            int count = 0;
            for(int i = 0; i < _pool.Count; ++i)
            {
                HBDDiceData dice = _pool[i];
                if(null != dice)
                {
                    ++count;
                }
            }
            return count;
        }

        public int Count()
        {
            return _pool.Count;
        }

        /// <summary>
        /// Returns the live list, so any changes the caller makes alter the pool directly.
        /// </summary>
        public List<HBDDiceData> GetData()
        {
            return _pool;
        }

        /// <summary>
        /// Empty slots are not written. For example, slots [A, null, B] save a count of 2, then (0,
        /// A) and (1, B), and load back as [A, B]. Slot positions and the total slot count are
        /// therefore not preserved.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            var diceList = _pool.FindAll(x => null != x);

            bformatter.Serialize(stream, diceList.Count);

            int counter = 0;
            for(int i = 0; i < _pool.Count; ++i)
            {
                if(null != _pool[i])
                {
                    bformatter.Serialize(stream, counter);
                    _pool[i].SaveData(stream, bformatter);
                    ++counter;
                }
            }
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            var diceListCount = (int)bformatter.Deserialize(stream);

            Create(diceListCount);

            for(int i = 0; i < diceListCount; ++i)
            {
                var id = (int)bformatter.Deserialize(stream);
                _pool[id] = new HBDDiceData();
                _pool[id].LoadData(stream, bformatter);
            }
        }
    }
}
