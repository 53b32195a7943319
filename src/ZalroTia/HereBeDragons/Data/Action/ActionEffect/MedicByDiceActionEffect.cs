// Heal effect whose amount is the dice total on the acting activity (CombatData.HealthIncrease).
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class MedicByDiceActionEffect : MedicActionEffect
    {
        public MedicByDiceActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
            : base(newRange, newActionScopeType, 0)
        {
        }
    }
}
