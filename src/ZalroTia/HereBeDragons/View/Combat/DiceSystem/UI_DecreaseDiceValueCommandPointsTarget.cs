/*
 * Decrease option target whose dice filter keeps only non-null dice with a value above their
 * minimum, so a die already at its minimum is excluded.
 */
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DecreaseDiceValueCommandPointsTarget : UI_RevalueDiceValueCommandPointsTarget
    {
        public override void Initialize()
        {
            base.Initialize();
            diceFilter = x => x != null && x.Value > x.Min;
        }
    }
}
