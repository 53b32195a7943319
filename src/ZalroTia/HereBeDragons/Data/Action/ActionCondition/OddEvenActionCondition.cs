/*
 * Tests the parity of a given value against the chosen side. The parameterless IsFulfil stays
 * false.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class OddEvenActionCondition : BaseActionCondition
    {
        private bool _isOdd;


        public OddEvenActionCondition(bool newIsOdd, List<BaseActionEffect> newEffects) : base(newEffects)
        {
            _isOdd = newIsOdd;
        }

        public bool IsOdd => _isOdd;

        public override bool IsFulfil(int valueToCheck)
        {
            // C# % keeps the sign of the left operand, so -3 % 2 is -1. Testing != 0 therefore
            // counts negative odd values as odd.
            return _isOdd ? valueToCheck % 2 != 0 : valueToCheck % 2 == 0;
        }
    }
}
