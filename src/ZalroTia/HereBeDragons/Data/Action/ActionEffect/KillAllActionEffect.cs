/*
 * Effect that targets one combat entity type and carries a flag read through IsHealByKill. Both
 * values are set in the constructor and cannot be changed afterwards.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class KillAllActionEffect : BaseActionEffect
    {
        private CombatEntityType _combatEntityType;
        private bool _isHealByKill;


        public KillAllActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType,
            CombatEntityType newCombatEntityType, bool newIsHealByKill) : base(newRange, newActionScopeType)
        {
            _combatEntityType = newCombatEntityType;
            _isHealByKill = newIsHealByKill;
        }

        public CombatEntityType CombatEntityType => _combatEntityType;

        public bool IsHealByKill => _isHealByKill;
    }
}
