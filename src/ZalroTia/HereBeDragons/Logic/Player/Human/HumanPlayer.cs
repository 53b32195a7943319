using ZalroTia.HereBeDragons.Logic.Player;

namespace ZalroTia.HereBeDragons.Logic.Player.Human
{
    /// <summary>
    /// Fabryka obiektu HumanPlayer.
    /// </summary>
    public class HumanPlayerFactory : Zenject.GameObjectFactory { }

    /// <summary>
    /// Reprezentuje decyzje gracza, który jest sterowany przez człowieka(usera).
    /// </summary>
    public class HumanPlayer : HBDPlayer
    {

    }
}
