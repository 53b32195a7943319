// Place the game moves to, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum RelocateType
    {
        None,
        Europe,
        Palace,
        Tavern,
        Market,
        Shipyard,
        Barracks,
        Laboratory
    }
}
