// UI operation of a scenario flow block, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum UiOperationType
    {
        SpawnCollectableCp,
        HideCpView,
        ShowActionTooltip,
        HideAction,
        SpeedUpOptions,
        AnimateStat,
        StopStatsAnimation,
        // The scenario flow handler's name for the action tooltip the parser reads as ShowActionTooltip.
        Tooltip = ShowActionTooltip
    }
}
