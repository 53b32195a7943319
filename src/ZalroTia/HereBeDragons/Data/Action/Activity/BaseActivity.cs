using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;

namespace ZalroTia.HereBeDragons.Data.Action.Activity
{
    /// <summary>
    /// One dice-activated step of an action: an activator plus condition and bonus lists. Only the
    /// activator's assigned dice are saved.
    /// </summary>
    public class BaseActivity : IDataSerializable
    {
        private DiceActivator _activator;
        private List<BaseActionCondition> _conditions;
        private List<BaseActionCondition> _bonuses;

        public BaseActivity(DiceActivator newDiceActivator, List<BaseActionCondition> newConditions, List<BaseActionCondition> newBonuses = null)
        {
            _activator = newDiceActivator;
            _conditions = newConditions;
            _bonuses = newBonuses;

            // Both lists are sorted in place at construction. Indices returned later refer to this
            // sorted order, not the import order.
            SortMinimalValueActionCondition(_conditions);
            SortMinimalValueActionCondition(_bonuses);
        }

        public DiceActivator Activator => _activator;

        public List<BaseActionCondition> Conditions => _conditions;
        public List<BaseActionCondition> Bonuses => _bonuses;

        public void SortMinimalValueActionCondition(List<BaseActionCondition> givenConditions)
        {
            if (givenConditions == null)
                return;

            // Non-value conditions come first, and value conditions follow by descending Min. For
            // example, Mins 2, 5, 3 become 5, 3, 2.
            givenConditions.Sort(delegate (BaseActionCondition condition1, BaseActionCondition condition2)
            {
                if (!(condition1 is ValueActionCondition))
                    return (condition2 is ValueActionCondition) ? -1 : 0;
                if (!(condition2 is ValueActionCondition))
                    return 1;

                ValueActionCondition con1 = (condition1 as ValueActionCondition);
                ValueActionCondition con2 = (condition2 as ValueActionCondition);
                // con1 == con2 is reference equality, because no operator is defined in the code
                // here.
                if (con1 == con2 || con1.Min == con2.Min)
                    return 0;
                if (con1.Min > con2.Min)
                    return -1;
                else
                    return 1;
            });
        }

        /// <summary>
        /// Return the index of every fulfiled condition. 
        /// If a fulfiled condition is not found, no entry is added.
        /// If valueToAdd is set, and an condition gets fulfiled becaues of it, 
        /// its index is added to the list, even if current value is not.
        /// </summary>
        public List<int> GetFulfilledConditions(int valueToAdd = 0)
        {
            return GetFulfilled(_conditions, valueToAdd);
        }

        /// <summary>
        /// Return the index of every fulfiled condition. 
        /// If a fulfiled condition is not found, no entry is added.
        /// If valueToAdd is set, and an condition gets fulfiled becaues of it, 
        /// its index is added to the list, even if current value is not.
        /// </summary>
        public List<int> GetFulfilledBonuses(int valueToAdd = 0)
        {
            return GetFulfilled(_bonuses, valueToAdd);
        }

        /// <summary>
        /// Null lists give an empty result. NoneActionCondition entries never appear in the result.
        /// </summary>
        private List<int> GetFulfilled(List<BaseActionCondition> conditions, int valueToAdd = 0)
        {
            List<int> returnValue = new List<int>();

            if (conditions == null)
                return returnValue;

            int endOfConditions = conditions.Count;
            for (int i = 0; i < endOfConditions; i++)
            {
                BaseActionCondition currentCondition = conditions[i];
                if (currentCondition is NoneActionCondition)
                {
                    continue;
                }

                // The sum is computed per condition through the virtual hook, so subclasses can
                // change what is compared.
                if (currentCondition.IsFulfil(ConditionFulfillmentValue() + valueToAdd))
                {
                    returnValue.Add(i);
                }
            }

            return returnValue;
        }

        protected virtual int ConditionFulfillmentValue()
        {
            return _activator.TotalValue();
        }

        /// <summary>
        /// Is one condition completed.
        /// </summary>
        public bool IsReadyToExecute(int valueToAdd = 0)
        {
            // A forced activation wins over manual activation and over all conditions.
            if (_activator.IsForcedToActivate)
                return true;

            // Manual activators never become ready through dice conditions.
            if (_activator.IsManualActivating)
                return false;

            int conditionCount = _conditions.Count;
            for (int i = 0; i < conditionCount; i++)
            {
                BaseActionCondition currentCondition = _conditions[i];
                if (currentCondition is NoneActionCondition)
                {
                    // If none condition, check if a dice can be assigned for seduce.
                    if (valueToAdd == 0)
                    {
                        if (_activator.IsFulfillRequiments())
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Tests valueToAdd placed in the first empty slot. With no empty slot the
                        // index is -1, so only assigned dice are checked.
                        if (_activator.IsFulfillRequiments(_activator.FirstFreeIndexToDiceAssign(), valueToAdd))
                        {
                            return true;
                        }
                    }
                }
                // If only one condition is fullfiled
                else if (currentCondition.IsFulfil(_activator.TotalValue() + valueToAdd))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Conditions and bonuses are not written; they come from import data at construction.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            _activator.SaveData(stream, bformatter);
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            _activator.LoadData(stream, bformatter);
        }
    }
}
