/*
 * Log entry for burn damage, tied to the action that caused it.
 */
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information when a burn occurs
    /// </summary>
    public class BurnCombatLogInfo : CombatLogInfo
    {
        private int _damages;
        /// <summary>
        /// Created by its initializer, which runs before the constructor body, so the constructor
        /// can copy the kind, entity ID and action index into it instead of keeping the caller's
        /// ActionCoordinate.
        /// </summary>
        private ActionCoordinate _actionCoordinate = new ActionCoordinate();

        // Constructor
        public BurnCombatLogInfo(ActionCoordinate newActionCoordinate, int newDamages)
        {
            Coordinate.KindId = newActionCoordinate.KindId;
            Coordinate.CombatEntityId = newActionCoordinate.CombatEntityId;
            Coordinate.ActionIndex = newActionCoordinate.ActionIndex;

            _damages = newDamages;
        }

        #region Specific Fields

        public ActionCoordinate Coordinate
        {
            get { return _actionCoordinate; }
        }

        public int Damages
        {
            get { return _damages; }
        }

        #endregion
    }
}
