using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information for an extra salvo
    /// </summary>
    public class ExtraSalvoCombatLogInfo : EffectCombatLogInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExtraSalvoCombatLogInfo()
        { }
    }
}
