/*
 * Controls one kind's combat UI: visibility, refreshing stats, dice and actions, switching the
 * stats layout per phase, and looking up dice controllers, slots and action views.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public interface IKindCombatManager
    {
        //Visibility
        void Show();
        void Hide();

        //Refresh
        void RefreshView(KindData kindData);
        /// <summary>
        /// RefreshView takes KindData, while the other refresh calls take no data.
        /// </summary>
        void RefreshStats();
        void RefreshAllDiceValues(bool isAnimated);
        void HighlightAssigningDice(DiceSlotType diceSlotType, bool isTurnOn);
        void ClearDiceIconsAtAllActivities();
        /// <summary>
        /// There is one stats-layout call per phase: assign dice, salvo and action.
        /// </summary>
        void SetStatsLayoutAssignDicePhase();
        void SetStatsLayoutForSalvoPhase();
        void SetStatsLayoutForActionPhase();
        void RefreshCombatEntityActions();
        void ChangeExtendedStatsVisibility(bool isVisible);
        void AnimateStatValue(bool isAnimating, string entityId, bool isAttack);

        //Accessors
        KindData GetKindData();
        /// <summary>
        /// Finds an action view by entity id and the action's index within that entity.
        /// </summary>
        ICombatActionContainerView GetCombatActionContainerViewByActionIndex(string combatEntityId, int combatActionIndex);
        List<UI_DiceController> GetAllDiceControllers();
        /// <summary>
        /// Returns a list of controllers; the flag chooses whether each one is also deleted.
        /// </summary>
        List<UI_DiceController> RemoveAllDiceControllers(bool isDeleteDiceController);
        UI_CombatEntityStats GetCombatEntityStats(string combatEntityId);

        /// <summary>
        /// The next four calls map between DiceCoordinate values, slots and activation-slot
        /// managers in both directions.
        /// </summary>
        UI_DiceActivationSlotsManager GetDiceActivationSlotsManager(DiceCoordinate diceCoordinate);
        UI_DiceSlot GetDiceSlot(DiceCoordinate diceCoordinate);
        DiceCoordinate GetDiceCoordinateForDiceSlot(UI_DiceSlot uiDiceSlot);
        DiceSlotType GetDiceSlotTypeForDiceActivationSlotsManager(UI_DiceActivationSlotsManager uiDiceActivationSlotsManager);
    }
}
