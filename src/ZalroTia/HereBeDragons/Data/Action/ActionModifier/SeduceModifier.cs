/*
 * Poisoned modifier with damage -1 and duration 10000 that also holds two actions: a combat action
 * and the action that removes it. Both can be replaced later through their setters. GetName
 * reports "Seduce".
 */
using ZalroTia.HereBeDragons.Data.Action;

namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class SeduceModifier : PoisonedModifier
    {
        private BaseAction _combatActionData = null;
        private BaseAction _removeSeduceActionData = null;

        /// <summary>
        /// The first parameter is the removal action and the second is the combat action, the
        /// reverse of the field order; -1 and 10000 go to the poisoned base as damage and duration.
        /// </summary>
        public SeduceModifier(BaseAction newRemoveActionData, BaseAction newCombatActionData) : base(-1, 10000)
        {
            _removeSeduceActionData = newRemoveActionData;
            _combatActionData = newCombatActionData;
        }

        public BaseAction CombatActionData
        {
            get => _combatActionData;
            set => _combatActionData = value;
        }

        public BaseAction RemoveSeduceActionData
        {
            get => _removeSeduceActionData;
            set => _removeSeduceActionData = value;
        }


        public override string GetName()
        {
            return "Seduce";
        }
    }
}
