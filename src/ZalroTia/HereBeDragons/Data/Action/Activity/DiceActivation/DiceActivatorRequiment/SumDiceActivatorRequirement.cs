/*
 * Requirement that builds up a running sum of dice toward a target held in the base value. It also
 * keeps a source kind name and a source time type. The sum is reset to 0 at construction and
 * capped at the target when set.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using System;

namespace ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment
{
    public class SumDiceActivatorRequirement : BaseDiceActivatorRequirement
    {
        private int _currentSumValue = 0;
        private string _diceSourceKindName;
        private SumDiceSourceTimeType _diceSourceTimeType;

        public SumDiceActivatorRequirement(int newDiceSumToAchieve, string newDiceSourceKindName,
            SumDiceSourceTimeType newDiceSourceTimeType) : base(newDiceSumToAchieve)
        {
            _currentSumValue = 0;
            _diceSourceKindName = newDiceSourceKindName;
            _diceSourceTimeType = newDiceSourceTimeType;
        }

        /// <summary>
        /// Never negative while the sum is capped. Example: target 10 and sum 7 leave 3.
        /// </summary>
        public int DiceSumLeft => _value - CurrentSumValue;
        public int Value => _value;

        public int CurrentSumValue
        {
            get => _currentSumValue;
            // Marks the requirement dirty even when the value does not change. Values above the
            // target are capped: target 10 and set 13 store 10. Negative values are not capped.
            set
            {
                IsDirty = true;
                _currentSumValue = value;
                if (_currentSumValue > _value)
                    _currentSumValue = _value;
            }
        }

        public string DiceSourceKindName => _diceSourceKindName;
        public SumDiceSourceTimeType DiceSourceTimeType => _diceSourceTimeType;

        /// <summary>
        /// This overload has no parameter, so it does not override IsFulfil(int). DiceActivator
        /// calls IsFulfil(int), which resolves to the base version and returns false.
        /// </summary>
        public bool IsFulfil()
        {
            return _currentSumValue >= _value;
        }
    }
}
