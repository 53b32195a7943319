namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information for an healing that occurs on target
    /// </summary>
    public class MedicCombatLoginInfo : EffectCombatLogInfo
    {
        /// <summary>
        /// Amount of health the heal restored.
        /// </summary>
        private int _healthAdded;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newHealthAdded"></param>
        public MedicCombatLoginInfo(int newHealthAdded)
        {
            _healthAdded = newHealthAdded;
        }

        #region Specific Fields

        public int HealthAdded
        {
            get { return _healthAdded; }
        }
        #endregion
    }
}
