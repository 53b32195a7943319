/*
 * Adds nothing to GameObjectFactory; it only gives this slot's factory a distinct type.
 */
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CombatEntityCommandPointsSlotFactory : GameObjectFactory
    {
    }
}
