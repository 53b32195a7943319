/*
 * Declares an action command point slot that adds nothing to UI_CommandPointsSlot, plus a
 * GameObjectFactory subtype for it.
 */
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_ActionCommandPointSlotFactory : GameObjectFactory<UI_ActionCommandPointSlot>
    {
    }

    public class UI_ActionCommandPointSlot : UI_CommandPointsSlot
    {

    }
}
