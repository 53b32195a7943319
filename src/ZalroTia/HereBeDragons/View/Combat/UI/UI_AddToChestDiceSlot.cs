/*
 * Declares a UI_DiceSlot subtype with no members of its own.
 */
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_AddToChestDiceSlot : UI_DiceSlot
    {
      
    }
}
