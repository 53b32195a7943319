// Event of an embark-ship flow block, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum EmbarkShipType
    {
        Default,
        Columbus
    }
}
