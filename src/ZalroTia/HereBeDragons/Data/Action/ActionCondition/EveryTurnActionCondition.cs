/*
 * Turn counter that starts at 1 and is fulfilled only while it equals TurnToActivateCount. With a
 * count of 3, two increments make IsFulfil true, and a third makes it false again until
 * ResetCurrentTurnIndex restores 1. A count below 1 never matches, because the counter only rises.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class EveryTurnActionCondition : BaseActionCondition
    {
        private int _turnToActivateCount;
        private int _currentTurnIndex;

        private const int BeginValue = 1;

        public EveryTurnActionCondition(int newTurnToActivateCount, List<BaseActionEffect> newEffects) : base(newEffects)
        {
            _currentTurnIndex = BeginValue;
            _turnToActivateCount = newTurnToActivateCount;
        }

        public int TurnToActivateCount => _turnToActivateCount;

        public void IncrementCurrentTurnIndex()
        {
            _currentTurnIndex++;
        }

        public void ResetCurrentTurnIndex()
        {
            _currentTurnIndex = BeginValue;
        }

        public override bool IsFulfil()
        {
            return _currentTurnIndex == _turnToActivateCount;
        }

        /// <summary>
        /// The argument is ignored; the result depends only on the turn counter.
        /// </summary>
        public override bool IsFulfil(int valueToCheck)
        {
            return IsFulfil();
        }
    }
}
