// Modifier icon created on a unit's stats and on the captain's panel by UI_EntityModifierFactory.
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_EntityModifier : UI_BaseModifierPanel
    {
    }
}
