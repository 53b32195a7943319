// UI step a scenario flow condition waits for, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum UiSubphase
    {
        None,
        BootyPhaseWindow
    }
}
