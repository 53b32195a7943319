// UI element a scenario flow operation points at, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum UiElementName
    {
        Attack
    }
}
