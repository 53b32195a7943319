/*
 * Log entry listing the dice coordinates to remove.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information when a dice need to be remove
    /// </summary>
    public class DiceRemoveCombatLogInfo : EffectCombatLogInfo
    {
        private List<DiceCoordinate> _diceCoordinateList = null;
        private List<StatsDiceCoordinateDetails> _assignDiceStatsCoordinateList = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public DiceRemoveCombatLogInfo(List<DiceCoordinate> newDiceCoordinateList)
        {
            // A null or empty input leaves the list null rather than empty, so readers of
            // DiceCoordinateList must check for null. Otherwise the list is a new copy holding the
            // same DiceCoordinate objects.
            if (newDiceCoordinateList != null && newDiceCoordinateList.Count > 0)
            {
                _diceCoordinateList = new List<DiceCoordinate>();
                _diceCoordinateList.AddRange(newDiceCoordinateList);
            }
        }

        #region Specific Fields
        public List<DiceCoordinate> DiceCoordinateList
        {
            get { return _diceCoordinateList; }
        }

        #endregion
    }
}
