// Phase of the game outside combat.
namespace ZalroTia.HereBeDragons.Data.Game
{
    public enum GamePhaseType
    {
        None
    }
}
