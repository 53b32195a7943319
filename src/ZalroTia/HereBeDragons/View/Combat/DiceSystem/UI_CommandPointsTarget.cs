/*
 * Draggable command point target built on UI_DragAndDrop; subclasses react to a drop in
 * OnCommandPointsSlotSelected, which does nothing here. Initialize must run before Enable, because
 * Enable forwards to the renderer stored by Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CommandPointsTarget : UI_DragAndDrop
    {
        #region Fields in Inspector

        private UI_CommandPointsRenderer _uiCommandPointsRenderer;

        #endregion

        #region Events

        /// <summary>
        /// Callback fields that carry a combat action id or a dice index, for listeners of a used
        /// command point.
        /// </summary>
        public Action<string> OnCommandPointsUsedWithCombatId;

        public Action<int> OnCommandPointsUsedWithDiceIndex;

        #endregion

        #region Methods

        public virtual void OnCommandPointsSlotSelected(UI_CommandPointsSlot commandPointSlot)
        {
        }

        public void Initialize(Transform canvasTransform, UI_CommandPointsRenderer uiCommandPointsRenderer)
        {
            _uiCommandPointsRenderer = uiCommandPointsRenderer;
            CanvasTransform = canvasTransform;
        }
        
        public void Enable(bool isEnable)
        {
            _uiCommandPointsRenderer.Enable(isEnable);
        }
        #endregion
    }
}
