// Heal effect whose amount is the damage resolved so far in the round (CombatData.HealthIncrease).
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class MedicByDamageActionEffect : MedicActionEffect
    {
        public MedicByDamageActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
            : base(newRange, newActionScopeType, 0)
        {
        }
    }
}
