/*
 * Data for an effect that changes a stat: the stat kind and the change amount are fixed at
 * construction and exposed read-only.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class StatsActionEffect : BaseActionEffect
    {
        private StatsActionType _statsActionType;
        private int _changeStatsValue;

        /// <summary>
        /// Check InterfacedActionData for parameter descriptions.
        /// </summary>
        public StatsActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType, 
            int newChangeStatsValue, StatsActionType newStatsActionType) : base(newRange, newActionScopeType)
        {
            _statsActionType = newStatsActionType;
            // The amount is stored as given; this class never checks its range.
            _changeStatsValue = newChangeStatsValue;
        }

        public StatsActionType StatsActionType => _statsActionType;
        public int ChangeStatsValue => _changeStatsValue;
    }
}
