// Side a gameplay popup shows on, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum GameplayPopupAlignType
    {
        Left,
        Center,
        Right
    }
}
