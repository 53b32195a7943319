/*
 * Damage effect whose Damages value is always 0, because the constructor passes 0 to the base.
 * Only the range, scope and type are supplied by the caller.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class DamageByDiceActionEffect : DamageActionEffect
    {
        public DamageByDiceActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, DamageActionEffectType newDamageActionEffectType = DamageActionEffectType.Normal)
            : base(newRange, newActionScopeType, 0, newDamageActionEffectType)
        {

        }
    }
}
