/*
 * Standard is the only member and is 0, the enum's default.
 */
namespace ZalroTia.HereBeDragons.Logic.Player.Game
{
    public enum GameConfigurationMode
    {
        Standard = 0
    }
}
