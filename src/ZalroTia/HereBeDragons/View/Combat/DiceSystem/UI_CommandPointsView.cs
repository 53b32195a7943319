/*
 * Builds and maintains the command point panel for combat. Initialize creates five option buttons,
 * each a renderer with a target component added to its Renderer child. It also subscribes to the
 * free dice pool and the mankind combat manager, so a drop slot is attached to each dice slot and
 * combat action view as they appear. RefreshView shows the current points and asks the combat
 * rules which options exist and which are usable. The highlight methods reveal matching drop
 * slots, the lookup methods turn a slot back into a dice index or an action coordinate, and
 * Dispose removes the four subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evsalor.Utils;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using ZalroTia.HereBeDragons.View.EntityView;
using TMPro;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CommandPointsView : MonoBehaviour
    {
        #region ISP
        #region Filters
        
        /// <summary>
        /// Predicate that accepts every item; HighlightDiceSlotsWithSpecificValueOnDice uses it
        /// when no filter is given, so every die matches.
        /// </summary>
        private bool NoFilter<T>(T item) => true;
        
        #endregion
        #endregion

        #region Fields

        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private UI_CommandPointsTargetFactory _uiCommandPointsTargetFactory;
        [Inject] private DiContainer _DiContainer;
        [Inject] private CombatFsm _combatFsm;
        [Inject] private UI_FreeDicePool _freeDicePool;
        [Inject] private UI_MankindCombatManager _uiMankindCombatManager;
        [Inject] private UI_DiceCommandPointSlotFactory _uiDiceCommandPointSlotFactory;
        [Inject] private UI_ActionCommandPointSlotFactory _uiActionCommandPointSlotFactory;
        [Inject] private UI_ActionToolTipsController _uiActionToolTipsController;

        /// <summary>
        /// Static buffers shared by every instance and refilled on each visibility refresh: the
        /// first receives the options offered for the current kind, the second those usable now.
        /// </summary>
        static List<OperationInAssignDiceType> s_targets = new List<OperationInAssignDiceType>();
        static List<OperationInAssignDiceType> s_targets2 = new List<OperationInAssignDiceType>();


        public Transform CanvasTransform;
        public GameObject CommandPointsTargets;
        public TMP_Text CommandPointsValue;

        /// <summary>
        /// Maps a free dice pool slot index to the drop slot created under that dice slot.
        /// </summary>
        protected Dictionary<int, UI_DiceCommandPointSlot> _slotfreeDicePoolIdToCommandPointslots = new Dictionary<int, UI_DiceCommandPointSlot>();
        /// <summary>
        /// Maps a combat action id to the drop slot created under that action's view;
        /// GetActionCoordinate later parses the key back into an entity id and action index.
        /// </summary>
        protected Dictionary<string, UI_ActionCommandPointSlot> _combatActionIdExecuteActionCommandPoitsSlot = new Dictionary<string, UI_ActionCommandPointSlot>();

        /// <summary>
        /// Targets and renderers are appended in pairs, so the same index names the same option in
        /// both lists.
        /// </summary>
        private readonly List<UI_CommandPointsTarget> _uiCommandPointsTargets = new List<UI_CommandPointsTarget>();

        public List<UI_CommandPointsTarget> UICommandPointsTargets 
        { 
            get => _uiCommandPointsTargets; 
        }

        private readonly List<UI_CommandPointsRenderer> _uiCommandPointsRenderers = new List<UI_CommandPointsRenderer>();

        #endregion

        #region Methods

        /// <summary>
        /// Undoes the four subscriptions from Initialize; the option buttons and both slot maps
        /// stay as they are.
        /// </summary>
        public void Dispose()
        {
            _freeDicePool.OnSlotAdded -= OnSlotOnFreeDicePoolAdded;
            _freeDicePool.OnSlotRemoved -= OnSlotOnFreeDicePoolRemoved;
            _uiMankindCombatManager.OnCombatActionContainerCreated -= OnCombatActionContainerCreated;
            _uiMankindCombatManager.OnCombatActionContainerDestroyed -= OnCombatActionContainerDestroyed;
        }

        /// <summary>
        /// Gives both images the option's icon, links the target to its renderer and the canvas,
        /// then appends the pair to the two lists.
        /// </summary>
        private void InitializeCommandPointsTarget(UI_CommandPointsRenderer uiCommandPointsRenderer,
            UI_CommandPointsTarget uiCommandPointsTarget, HBDSpriteID iconName)
        {
            uiCommandPointsRenderer.Initalize(iconName);
            uiCommandPointsTarget.Initialize(CanvasTransform, uiCommandPointsRenderer);

            UICommandPointsTargets.Add(uiCommandPointsTarget);
            _uiCommandPointsRenderers.Add(uiCommandPointsRenderer);
        }
      
        public void Initialize()
        {
            // Subscribing first means that dice slots and action containers created from here on
            // get their drop slots.
            _freeDicePool.OnSlotAdded += OnSlotOnFreeDicePoolAdded;
            _freeDicePool.OnSlotRemoved += OnSlotOnFreeDicePoolRemoved;
            _uiMankindCombatManager.OnCombatActionContainerCreated += OnCombatActionContainerCreated;
            _uiMankindCombatManager.OnCombatActionContainerDestroyed += OnCombatActionContainerDestroyed;

            // List position i is later read as OperationInAssignDiceType i, so this build order
            // must match that enum's integer values; swapping two blocks would pair a button with
            // the wrong operation.
            var CommandPointsTargetGo = BuildCommandPointsSlot("RerollSlot");
            UI_CommandPointsRenderer uiCommandPointsRenderer =
                CommandPointsTargetGo.GetComponent<UI_CommandPointsRenderer>();
            UI_CommandPointsTarget uiCommandPointsTarget;
            // The Zenject container adds the target component to the renderer's Renderer child and
            // injects it, so the draggable part is the same object that Enable shows and hides.
            uiCommandPointsTarget =
                _DiContainer.InstantiateComponent<UI_RerollDiceCommandPointsTarget>(uiCommandPointsRenderer.Renderer);
            InitializeCommandPointsTarget(uiCommandPointsRenderer, uiCommandPointsTarget, HBDSpriteID.CP_Reroll);

            CommandPointsTargetGo = BuildCommandPointsSlot("IncreaseSlot");
            uiCommandPointsRenderer = CommandPointsTargetGo.GetComponent<UI_CommandPointsRenderer>();
            uiCommandPointsTarget =
                _DiContainer.InstantiateComponent<UI_IncreaseDiceValueCommandPointsTarget>(
                    uiCommandPointsRenderer.Renderer);
            InitializeCommandPointsTarget(uiCommandPointsRenderer, uiCommandPointsTarget, HBDSpriteID.CP_Increase);

            CommandPointsTargetGo = BuildCommandPointsSlot("DecreaseSlot");
            uiCommandPointsRenderer = CommandPointsTargetGo.GetComponent<UI_CommandPointsRenderer>();
            uiCommandPointsTarget =
                _DiContainer.InstantiateComponent<UI_DecreaseDiceValueCommandPointsTarget>(
                    uiCommandPointsRenderer.Renderer);
            InitializeCommandPointsTarget(uiCommandPointsRenderer, uiCommandPointsTarget, HBDSpriteID.CP_Decrease);

            CommandPointsTargetGo = BuildCommandPointsSlot("ActivateSlot");
            uiCommandPointsRenderer = CommandPointsTargetGo.GetComponent<UI_CommandPointsRenderer>();
            uiCommandPointsTarget =
                _DiContainer.InstantiateComponent<UI_ExecuteActionByCommandPointsTarget>(
                    uiCommandPointsRenderer.Renderer);
            InitializeCommandPointsTarget(uiCommandPointsRenderer, uiCommandPointsTarget, HBDSpriteID.CP_Activate);

            CommandPointsTargetGo = BuildCommandPointsSlot("HealSlot");
            uiCommandPointsRenderer = CommandPointsTargetGo.GetComponent<UI_CommandPointsRenderer>();
            uiCommandPointsTarget =
                _DiContainer.InstantiateComponent<UI_HealByCommandPointsTarget>(
                    uiCommandPointsRenderer.Renderer);
            InitializeCommandPointsTarget(uiCommandPointsRenderer, uiCommandPointsTarget, HBDSpriteID.CP_HP);
        }

        /// <summary>
        /// Creates an option object as a child of CommandPointsTargets and gives it the passed
        /// name.
        /// </summary>
        private GameObject BuildCommandPointsSlot(string slotGoName)
        {
            GameObject go = _uiCommandPointsTargetFactory.Create(CommandPointsTargets.transform);
            go.name = slotGoName;
            return go;
        }

        public void RefreshView(MankindData mankindData)
        {
            CommandPointsValue.text = mankindData.CommandPoints.CurrentCommandPoints.ToString();
            RefreshCommandPointsFunctionsVisibility(mankindData);
        }
        
        public void RefreshCommandPointsFunctionsVisibility(MankindData mankindData)
        {
            // Both rule queries use the current kind in the combat data.
            _combatFsm.CombatRules.GetTargetsForCommandPoints(_combatFsm.CombatData.CurrentKindID, _combatFsm.CombatData, s_targets);
            _combatFsm.CombatRules.GetActiveTargetsForCommandPoints(_combatFsm.CombatData.CurrentKindID, _combatFsm.CombatData, s_targets2);
            // Example: with offered {0, 2} and active {2}, option 0 shows with its target
            // disabled, option 1 is hidden, option 2 shows enabled, and options 3 and 4 are
            // hidden.
            for (int i = 0; i < UICommandPointsTargets.Count; i++)
            {
                bool isExist = s_targets.Exists(x => (int)x == i);
                _uiCommandPointsRenderers[i].SetExist(isExist);
                // A missing option skips the label and target update, so its last text and enabled
                // state remain while it is hidden.
                if (isExist  == false)
                {
                    continue;
                }
        
                CommandPointsAbilityData commandPointsAbility = _combatFsm.CombatRules.CPAbilityForOperationInAssingDiceType(_combatFsm.CombatData.CurrentKindID, (OperationInAssignDiceType) i, _combatFsm.CombatData);
                // Without ability data the label keeps its previous text, but the target is still
                // enabled or disabled.
                if (commandPointsAbility != null)
                {
                    _uiCommandPointsRenderers[i].RefreshView(commandPointsAbility.Name, commandPointsAbility.ActivateCost);
                }
        
                UICommandPointsTargets[i].Enable(s_targets2.Exists(x => (int)x == i));
            }
        }

        public void OnSlotOnFreeDicePoolRemoved(int slotIndex)
        {
            // Only the mapping is dropped; an index with no entry is ignored.
            if (_slotfreeDicePoolIdToCommandPointslots.ContainsKey(slotIndex))
            {
                _slotfreeDicePoolIdToCommandPointslots.Remove(slotIndex);
            }
        }

        public void OnSlotOnFreeDicePoolAdded(int slotIndex)
        {
            // The new drop slot is parented to the dice slot's transform and replaces any entry
            // already stored under that index.
            UI_DiceSlot uiDiceSlot = _freeDicePool.SlotAt(slotIndex);
            GameObject uiDiceCommandPointSlotGO = _uiDiceCommandPointSlotFactory.Create(uiDiceSlot.transform);
            _slotfreeDicePoolIdToCommandPointslots[slotIndex] = uiDiceCommandPointSlotGO.GetComponent<UI_DiceCommandPointSlot>();
        }

        public void RefreshAllDiceSlots()
        {
            // Reads keys 0 through Count - 1, so it expects the mapped slot indices to run from
            // zero without gaps; each slot gets its normal color and is hidden.
            for (int i = 0; i < _slotfreeDicePoolIdToCommandPointslots.Count; i++)
            {
                _slotfreeDicePoolIdToCommandPointslots[i].RefreshBackgroundColor();
                _slotfreeDicePoolIdToCommandPointslots[i].ChangeVisibility(false);
            }
        }

        public void HighlightDiceSlotsWithSpecificValueOnDice(Predicate<HBDDiceData> filter = null)
        {
            if (filter == null)
                filter = NoFilter;
            // The filter runs over the dice data and yields dice indices, which the free dice pool
            // converts to slot indices before the map lookup; unmatched slots keep their current
            // state.
            List<int> diceIndicesToBeHighlighted = _combatFsm.CombatData.FreeDicePoolData.FindAllIndex(filter);
            UI_DiceCommandPointSlot[] uiDiceCommandPointSlots = new UI_DiceCommandPointSlot[diceIndicesToBeHighlighted.Count];
            for (int i = 0; i < diceIndicesToBeHighlighted.Count; i++)
            {
                int slotIndex = _freeDicePool.GetSlotIndexForDiceIndex(diceIndicesToBeHighlighted[i]);
                uiDiceCommandPointSlots[i] =_slotfreeDicePoolIdToCommandPointslots[slotIndex];
                uiDiceCommandPointSlots[i].ChangeVisibility(true);
                uiDiceCommandPointSlots[i].HighlightSlot();
            }
        }

        public int GetDiceIndexByDiceCommandPointSlot(UI_DiceCommandPointSlot diceCommandPointSlot)
        {
            // Reverse lookup that scans the map; LINQ First throws InvalidOperationException when
            // the slot is not in it.
            int slotIndex = _slotfreeDicePoolIdToCommandPointslots.First(x => x.Value == diceCommandPointSlot).Key;
            return _freeDicePool.GetDiceIndexForSlotIndex(slotIndex);
        }

        /// <summary>
        /// Scans the action slot map for the given slot. On a match, the combat rules split its key
        /// into a combat entity id and an action index, which together with the mankind kind id
        /// form the coordinate. Returns null when the slot is not mapped.
        /// </summary>
        public ActionCoordinate GetActionCoordinate(UI_ActionCommandPointSlot uiActionCommandPointSlot)
        {
            foreach (string mapEntry in _combatActionIdExecuteActionCommandPoitsSlot.Keys)
            {
                KindData kindData = _uiMankindCombatManager.MankindData;
                if (uiActionCommandPointSlot == _combatActionIdExecuteActionCommandPoitsSlot[mapEntry])
                {
                    string combatEntityId;
                    int actionIndex;
                    _combatFsm.CombatRules.ExtractCombatActionId(kindData, mapEntry, out combatEntityId, out actionIndex);
                    return new ActionCoordinate(){KindId = kindData.KindID, CombatEntityId = combatEntityId, ActionIndex = actionIndex};
                }
            }
            return null;
        }
        
        /// <summary>
        /// Each id must be a key of the action slot map, or the indexer throws
        /// KeyNotFoundException; listed slots are shown and highlighted, unlisted ones are
        /// untouched, and action tooltips are turned off.
        /// </summary>
        public void SetActionCommandPointsSlotsHighlightedByActionDatas(List<string> actionIdTargets)
        {
            for (int i = 0; i < actionIdTargets.Count; i++)
            {
                _combatActionIdExecuteActionCommandPoitsSlot[actionIdTargets[i]].ChangeVisibility(true);
                _combatActionIdExecuteActionCommandPoitsSlot[actionIdTargets[i]].HighlightSlot();
            }
            _uiActionToolTipsController.ChangeTooltipAbility(false);
        }

        /// <summary>
        /// Applies to every mapped action slot: showing also highlights it, and hiding also
        /// restores its normal background color.
        /// </summary>
        public void SetActionCommandPointsSlotsVisibility(bool isShow)
        {
            foreach (KeyValuePair<string, UI_ActionCommandPointSlot> keyValuePair in _combatActionIdExecuteActionCommandPoitsSlot)
            {
                keyValuePair.Value.ChangeVisibility(isShow);
                if (isShow)
                {
                    keyValuePair.Value.HighlightSlot();
                }
                else
                {
                    keyValuePair.Value.RefreshBackgroundColor();
                }
            }

            _uiActionToolTipsController.ChangeTooltipAbility(!isShow); // action tooltip should show up only if its not action command point mode
        }

        public void OnCombatActionContainerCreated(string combatActionId)
        {
            // Ids with no container view get no drop slot, so later lookups for them find nothing.
            ICombatActionContainerView iCombatActionContainerView = _uiMankindCombatManager.GetCombatActionContainerViewByActionId(combatActionId);
            if (iCombatActionContainerView == null)
            {
                return;
            }
            
            // The drop slot is parented to the action's view and starts hidden until a visibility
            // method reveals it; an existing entry for the id is replaced.
            GameObject go = _uiActionCommandPointSlotFactory.Create(iCombatActionContainerView.GetCombatActionView().transform);
            UI_ActionCommandPointSlot uiActionCommandPointSlot = go.GetComponent<UI_ActionCommandPointSlot>();
            uiActionCommandPointSlot.ChangeVisibility(false);
            _combatActionIdExecuteActionCommandPoitsSlot[combatActionId] = uiActionCommandPointSlot;
        }

        public void OnCombatActionContainerDestroyed(string combatActionId)
        {
            // Only the map entry is removed; unknown ids are ignored.
            if (_combatActionIdExecuteActionCommandPoitsSlot.ContainsKey(combatActionId))
            {
                _combatActionIdExecuteActionCommandPoitsSlot.Remove(combatActionId);
            }
        }
        
        #endregion
    }
}
