/*
 * Restricts revaluing to dice that can still be increased.
 */
using ZalroTia.HereBeDragons.Data.DiceSystem;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem {
    public class UI_IncreaseDiceValueCommandPointsTarget : UI_RevalueDiceValueCommandPointsTarget {
        public override void Initialize() {
            base.Initialize();
            
            // Accepts non-null dice below their Max; for example, a die at 6 with Max 6 is not
            // highlighted.
            diceFilter = (x) => {
                return x != null && x.Value < x.Max;
            };
        }
    }
}
