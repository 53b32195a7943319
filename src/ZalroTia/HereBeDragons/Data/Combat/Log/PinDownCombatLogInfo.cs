namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information for an effect pindown on target
    /// </summary>
    public class PinDownCombatLogInfo : EffectCombatLogInfo
    {
        /// <summary>
        /// Value given to the pin-down effect, stored as it was passed in.
        /// </summary>
        private int _time;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newTime"></param>
        public PinDownCombatLogInfo(int newTime)
        {
            _time = newTime;
        }

        #region Specific Fields

        public int Time
        {
            get { return _time; }
        }

        #endregion
    }
}
