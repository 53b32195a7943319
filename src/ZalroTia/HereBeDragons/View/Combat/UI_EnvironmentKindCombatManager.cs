/*
 * Specializes the combat kind manager for environment kinds. It exposes the kind data as
 * EnvironmentKindData. Before the base dice-assignment flow starts, it asks the combat rules
 * whether the current kind may assign dice to this environment, and does nothing when refused.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_EnvironmentKindCombatManager : UI_KindCombatManager
    {
        /// <summary>
        /// The as cast gives null when _kindData is not an EnvironmentKindData.
        /// </summary>
        public EnvironmentKindData EnvironmentKindData => _kindData as EnvironmentKindData;

        public override KindData GetKindData()
           => _kindData as EnvironmentKindData;

        protected override void OnAssignDiceBegin(int diceIndex, DiceSlotType diceSlotType)
        {
            if (!_combatFsm.CombatRules.IsAssignDiceForEnvironmentPossible(_combatFsm.CombatData.CurrentKindID, EnvironmentKindData, _combatFsm.CombatData))
            {
                return;
            }

            base.OnAssignDiceBegin(diceIndex, diceSlotType);
        }
    }
}
