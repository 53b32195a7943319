// Kind of a scenario, parsed from the scenario table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public enum ScenarioType
    {
        Usual,
        Combat,
        Interludium,
        StoryEnd
    }
}
