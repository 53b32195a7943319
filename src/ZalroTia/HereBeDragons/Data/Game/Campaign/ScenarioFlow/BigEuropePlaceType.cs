// Place on the big Europe board, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum BigEuropePlaceType
    {
        Palace,
        Tavern,
        Market,
        Shipyard,
        Barracks,
        Laboratory
    }
}
