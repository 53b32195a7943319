using ZalroTia.HereBeDragons.Logic.Player;

namespace ZalroTia.HereBeDragons.Logic.Player.Human
{
    /// <summary>
    /// Fabryka obiektu CombatMinionHumanPlayer.
    /// </summary>
    public class CombatMinionHumanPlayerFactory : Zenject.GameObjectFactory { }

    /// <summary>
    /// Reprezentuje decyzje gracza MAIN COMBAT MINION, który jest sterowany przez człowieka(usera).
    /// </summary>
    public class CombatMinionHumanPlayer : HBDPlayer
    {

    }
}
