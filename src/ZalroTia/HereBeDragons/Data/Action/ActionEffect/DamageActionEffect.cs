/*
 * Effect holding a damage amount and a damage type, both fixed at construction. The type is Normal
 * unless one is given. DamageByDiceActionEffect passes 0 as the amount, and
 * PoisonDamageActionEffect never forwards a type.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class DamageActionEffect : BaseActionEffect
    {
        private int _damages;
        private DamageActionEffectType _damageActionEffectType;


        public DamageActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, int newDamages,
            DamageActionEffectType newDamageActionEffectType = DamageActionEffectType.Normal) : base(newRange,
            newActionScopeType)
        {
            _damages = newDamages;
            _damageActionEffectType = newDamageActionEffectType;
        }

        public int Damages => _damages;
        public DamageActionEffectType ActionEffectType => _damageActionEffectType;
    }
}
