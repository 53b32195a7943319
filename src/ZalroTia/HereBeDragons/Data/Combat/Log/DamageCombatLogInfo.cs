using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information when a damaged is applied to the target
    /// </summary>
    public class DamageCombatLogInfo : EffectCombatLogInfo
    {
        /// <summary>
        /// Written once by the constructor; the class has no setter.
        /// </summary>
        private int _damages;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newDamages"></param>
        public DamageCombatLogInfo(int newDamages)
        {
            _damages = newDamages;
        }

        #region Specific Fields

        /// <summary>
        /// Damages to apply
        /// </summary>
        public int Damages
        {
            get { return _damages; }
        }
        #endregion
    }
}
