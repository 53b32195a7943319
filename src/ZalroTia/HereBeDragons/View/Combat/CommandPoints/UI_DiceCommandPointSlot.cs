/*
 * Subclass of UI_CommandPointsSlot that adds no members; its constructor is empty.
 */
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.CommandPoints
{
    public class UI_DiceCommandPointSlot : UI_CommandPointsSlot
    {
        public UI_DiceCommandPointSlot()
        {
            
        }
    }
}
