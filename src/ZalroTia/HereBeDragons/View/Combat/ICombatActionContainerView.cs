/*
 * Controls the view of one combat action: showing or hiding it, optionally animated, showing a
 * tooltip, marking fulfilled conditions and bonuses by index, refreshing dice values and content,
 * and switching to the execute layout.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public interface ICombatActionContainerView
    {
        void Show(bool isAnimated);
        void Hide(bool isAnimated);
        void ShowTooltip();
        void SetActiveConditionsAndBonuses(List<int> fulfilledConditions, List<int> fulfilledBonuses);
        void RefreshDiceValues(CombatActionData combatActionData, bool isAnimated);
        /// <summary>
        /// Takes the owning entity's data along with the action's data.
        /// </summary>
        void RefreshView(CombatEntityData combatEntityData, CombatActionData combatActionData);
        void SetExecuteLayout(bool isExecuteMode);
        void SetTemporarySpecialDescription(string description);
        void ClearDiceIconsAtAllActivities(CombatEntityData combatEntityData, CombatActionData combatActionData);
        /// <summary>
        /// Returns the concrete UI_CombatActionView behind this interface.
        /// </summary>
        UI_CombatActionView GetCombatActionView();
    }
}
