/*
 * Holds one dice slot per requirement and the die placed in each slot, and checks whether the
 * placed dice meet the requirements. With AND every slot must hold a passing die; with OR one
 * passing die is enough. A hypothetical value can stand in for one slot, so a caller can test a
 * die before placing it. Helpers report the first free slot, the filled count and the sum of
 * values. Clear empties the slots and resets the forced flag. SaveData and LoadData store only
 * filled slots as index and die pairs, so the slots stay where they were.
 */
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;

namespace ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation
{
    public class DiceActivator : IDataSerializable
    {
        /// <summary>
        /// Requirement i always belongs to slot i of _diceAssigned; both lists have the same count.
        /// </summary>
        private List<BaseDiceActivatorRequirement> _diceRequirements;
        /// <summary>
        /// Stays null when the activator is built with null requirements; every counting, checking
        /// and save method reads its Count and needs it set.
        /// </summary>
        protected List<HBDDiceData> _diceAssigned = null;

        private bool _isForcedToActivate = false;
        /// <summary>
        /// BaseActivity.IsReadyToExecute returns false when this is set, unless the forced flag is
        /// also set.
        /// </summary>
        private bool _isManualActivating = false;

        private RequirementsEvaulationType _requirementsEvaulationType;

        public DiceActivator(List<BaseDiceActivatorRequirement> newDiceRequirements, 
            RequirementsEvaulationType newRequirementsEvaulationType, bool newIsManualActivating = false)
        {
            _diceRequirements = newDiceRequirements;
            _requirementsEvaulationType = newRequirementsEvaulationType;
            _isManualActivating = newIsManualActivating;

            if (_diceRequirements != null)
            {
                InitializeDiceAssigned(_diceRequirements.Count);
            }
        }

        public List<HBDDiceData> DiceAssigned => _diceAssigned;
        public List<BaseDiceActivatorRequirement> DiceRequirements => _diceRequirements;

        /// <summary>
        /// BaseActivity.IsReadyToExecute returns true when this is set, before any check; Clear
        /// resets it to false.
        /// </summary>
        public bool IsForcedToActivate
        {
            get => _isForcedToActivate;
            set => _isForcedToActivate = value;
        }

        public bool IsManualActivating => _isManualActivating;
        public RequirementsEvaulationType EvaulationType => _requirementsEvaulationType;

        /// <summary>
        /// Fills the list with nulls so Count equals the slot count. A list built only with a
        /// capacity starts with Count 0, and indexing a slot would throw.
        /// </summary>
        protected void InitializeDiceAssigned(int count)
        {
            _diceAssigned = new List<HBDDiceData>(count);
            for (int i = 0; i < count; i++)
            {
                DiceAssigned.Add(null);
            }
        }

        /// <summary>
        /// The -1 defaults mean no slot is replaced. Any evaluation type other than AND or OR gives
        /// false.
        /// </summary>
        public bool IsFulfillRequiments(int diceIndex = -1, int diceValue = -1)
        {
            if (_requirementsEvaulationType == RequirementsEvaulationType.AND)
            {
                return IsFulfillRequimentsAndEvaulationType(diceIndex, diceValue);
            }
            else if (_requirementsEvaulationType == RequirementsEvaulationType.OR)
            {
                return IsFulfillRequimentsOrEvaulationType(diceIndex, diceValue);
            }

            return false;
        }

        /// <summary>
        /// Every slot must pass. An empty slot that is not being replaced fails at once. With no
        /// slots the result is true. Example: requirements [1..3] and [4..6], slot 0 holds a 2 and
        /// slot 1 is empty; a call with index 1 and value 5 returns true, and a call without them
        /// returns false.
        /// </summary>
        public bool IsFulfillRequimentsAndEvaulationType(int diceIndex = -1, int diceValue = -1)
        {
            int valueToCheck = -1;

            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                // The replacement value wins over any die already in that slot. A value of -1
                // can't be tested, and an index of -1, such as from a full
                // FirstFreeIndexToDiceAssign, replaces nothing.
                if (diceIndex == i && diceValue != -1)
                {
                    valueToCheck = diceValue;
                }
                else
                {
                    HBDDiceData currentDice = _diceAssigned[i];
                    if (currentDice == null)
                    {
                        return false;
                    }
                    else
                    {
                        valueToCheck = currentDice.Value;
                    }
                }

                if (!_diceRequirements[i].IsFulfil(valueToCheck))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empty slots are skipped and the first passing slot returns true. No slots, or only empty
        /// ones, give false.
        /// </summary>
        private bool IsFulfillRequimentsOrEvaulationType(int diceIndex = -1, int diceValue = -1)
        {
            int valueToCheck = -1;

            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                if (diceIndex == i && diceValue != -1)
                {
                    valueToCheck = diceValue;
                }
                else
                {
                    HBDDiceData currentDice = _diceAssigned[i];
                    if (currentDice == null)
                    {
                        continue;
                    }
                    else
                    {
                        valueToCheck = currentDice.Value;
                    }
                }

                if (_diceRequirements[i].IsFulfil(valueToCheck))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns -1 when every slot is filled.
        /// </summary>
        public int FirstFreeIndexToDiceAssign()
        {
            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                HBDDiceData currentDice = _diceAssigned[i];
                if (currentDice == null)
                {
                    return i;
                }
            }

            return -1;
        }

        public int DiceAssignedCount()
        {
            int count = 0;
            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                HBDDiceData currentDice = _diceAssigned[i];
                if (currentDice != null)
                {
                    count++;
                }
            }

            return count;
        }

        public bool IsAllDiceAssigned()
        {
            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                HBDDiceData currentDice = _diceAssigned[i];
                if (currentDice == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empty slots add 0. Example: slots [3, empty, 5] total 8.
        /// </summary>
        public int TotalValue()
        {
            int returnValue = 0;
            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                HBDDiceData currentDice = _diceAssigned[i];
                if (currentDice == null)
                {
                    continue;
                }

                returnValue += currentDice.Value;
            }

            return returnValue;
        }

        /// <summary>
        /// Keeps the slot count and leaves the manual flag as it is.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                DiceAssigned[i] = null;
            }
            _isForcedToActivate = false;
        }

        /// <summary>
        /// Format: the filled count, then for each filled slot its index followed by the die's own
        /// data. Example: slots [d3, empty, d5] write 2, 0, d3, 2, d5.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, DiceAssignedCount());
            for (int i = 0; i < _diceAssigned.Count; i++)
            {
                if (_diceAssigned[i] == null)
                    continue;

                bformatter.Serialize(stream, i);
                _diceAssigned[i].SaveData(stream, bformatter);
            }
        }

        /// <summary>
        /// Each loaded die goes back into its saved slot and replaces what is there. Slots missing
        /// from the stream keep their current contents, because this method does not clear first.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            int count = (int)bformatter.Deserialize(stream);
            for (int i = 0; i < count; i++)
            {
                int index = (int)bformatter.Deserialize(stream);
                if (i < _diceAssigned.Count)
                {
                    _diceAssigned[index] = new HBDDiceData();
                    _diceAssigned[index].LoadData(stream, bformatter);
                }
            }
        }
    }
}
