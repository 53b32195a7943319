// Effect that charms its target and blocks one of its actions.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class SeduceActionEffect : BaseActionEffect
    {
        private CombatActionData _combatActionData;

        public SeduceActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
            : base(newRange, newActionScopeType)
        {
        }

        /// <summary>
        /// The action the charmed target gets for removing the charm; set when the effect runs.
        /// </summary>
        public CombatActionData CombatActionData
        {
            get => _combatActionData;
            set => _combatActionData = value;
        }
    }
}
