using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.Import;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    /// <summary>
    /// Poison damage effect created with the largest possible int as its duration, so per-turn
    /// duration counting will not end it in practice.
    /// </summary>
    public class SeducePoisonDamageActionEffect : PoisonDamageActionEffect
    {
        /// <summary>
        /// Seduce Poison Damage is set with unlimited duration, it has to get removed by a remove seduce action
        /// </summary>
        public SeducePoisonDamageActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, int newDamages) : base(newRange, newActionScopeType, newDamages, int.MaxValue)
        {
        }

        /// <summary>
        /// Hides object.ToString with new, so this text is returned only when the static type is
        /// this class.
        /// </summary>
        public new string ToString()
        {
            return "SeducePoisonDamageActionEffect";
        }
    }
}
