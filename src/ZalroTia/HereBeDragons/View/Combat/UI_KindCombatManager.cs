/*
 * Keeps the Unity views for one kind's combat entities in step with a KindData snapshot. It caches
 * one stats view per entity ID and one action container per combat action ID. RefreshView stores
 * the data, removes views whose entity or action is gone, and creates or refreshes action
 * containers and stats views. When any container is new, it starts a coroutine that lays the
 * containers out after the end of the frame. Dice coordinates are resolved in both directions by
 * walking the two dictionaries, searching action containers before extended stats views. While
 * highlighting is on, dice pool events mark welcome slots and put eligible actions into execute
 * mode, and breaking an assignment rebuilds the whole view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.Utils;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Data.Combat;
using Data.Combat;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    /// <summary>
    /// Abstract base for a kind's combat view. Subclasses can override how stats views and action
    /// containers are created, shown and hidden, and which factory builds the containers. The
    /// lookup and refresh methods read _kindData without a null check, so RefreshView has to run
    /// before them.
    /// </summary>
    public abstract class UI_KindCombatManager : MonoBehaviour, IKindCombatManager
    {
        /// <summary>
        /// Parent transform handed to the stats view factory in CreateStats.
        /// </summary>
        public Transform CombatEntitiesParent;

        /// <summary>
        /// Parent passed to the action view factory when each container is created.
        /// SetProperPositionForActionView later repositions the containers relative to their entity
        /// views.
        /// </summary>
        public Transform CombatActionsParent;

        /// <summary>
        /// Only used by Hide, which closes the skill tooltip together with the cached views.
        /// </summary>
        [Inject]
        private UI_SkillTooltip _uiSkillTooltip;
        
        /// <summary>
        /// Supplies CombatRules, which builds and parses action IDs and answers dice rule queries,
        /// and CombatData for the running combat.
        /// </summary>
        [Inject] 
        protected CombatFsm _combatFsm;

        [Inject]
        protected UI_CombatActionContainerFactory _uiCombatActionContainerFactory;

        [Inject] 
        protected CombatEntityStatsViewFactory _combatEntityStatsViewFactory;

        [Inject]
        protected CombatActionViewFactory _combatActionViewFactory;

        /// <summary>
        /// Looked up by entity ID to anchor stats panels and action containers to that entity's
        /// board view.
        /// </summary>
        [Inject]
        protected UI_CombatBoardView _uiCombatBoardView;

        [Inject] 
        protected UI_CombatManager _uiCombatManager;

        /// <summary>
        /// Resolves the dice pool whose assign events are subscribed to in HighlightAssigningDice.
        /// </summary>
        [Inject] 
        protected DiceHelper _diceHelper;
        

        
        /// <summary>
        /// Invoked with combatActionId of the newly created container.
        /// </summary>
        public Action<string> OnCombatActionContainerCreated;

        /// <summary>
        /// Invoked with combatActionId of the recently destroyed container.
        /// </summary>
        public Action<string> OnCombatActionContainerDestroyed;
        
        /// <summary>
        /// Last snapshot passed to RefreshView; it stays null until RefreshView runs.
        /// </summary>
        protected KindData _kindData;
        /// <summary>
        /// Keyed by the ID that CombatRules.CombatActionId builds from an entity and one of its
        /// actions. RefreshCombatEntityActions adds entries only for actions that are
        /// CombatActionData.
        /// </summary>
        protected Dictionary<string, ICombatActionContainerView> _combatActionIdToContainerView = new Dictionary<string, ICombatActionContainerView>();
        /// <summary>
        /// Keyed by CombatEntityData.ID. RefreshStats adds entries on first sight, and
        /// RemoveInvalidCombatEntities drops them when the entity leaves the kind data.
        /// </summary>
        protected Dictionary<string, UI_CombatEntityStats> _combatEntityIdToStatsView = new Dictionary<string, UI_CombatEntityStats>();
        /// <summary>
        /// Static scratch list that snapshots dictionary keys, so entries can be removed while the
        /// loop runs. Because it is static, every instance of every subclass shares it.
        /// </summary>
        protected static List<string> s_helperStringList = new List<string>();
        /// <summary>
        /// Second key snapshot, filled inside the outer loop of RemoveInvalidCombatEntities so it
        /// doesn't overwrite the list that loop is walking.
        /// </summary>
        protected static List<string> s_helperStringList2 = new List<string>();
        /// <summary>
        /// Static buffer that GetDiceSlotsManagers fills. Its contents hold only until the next
        /// call that fills it.
        /// </summary>
        protected static List<UI_DiceActivationSlotsManager> _diceSlotsManagersHelperList = new List<UI_DiceActivationSlotsManager>();
        /// <summary>
        /// Gap in local units added between neighbouring action containers, both horizontally and
        /// vertically, by SetProperPositionForActionView.
        /// </summary>
        private const float CombatActionContainerOffset = 7.0f;
        
        public virtual KindData GetKindData()
        {
            return _kindData;
        }
        
        /// <summary>
        /// Shows action containers before stats. Both steps only touch views already cached, so
        /// nothing appears until RefreshView has built them.
        /// </summary>
        public virtual void Show()
        {
            ShowCombatActions();
            ShowCombatStats();
        }

        /// <summary>
        /// Opens the extended panel on each extended stats view, sets every stats view to the
        /// active layout, then refreshes them all from _kindData. It differs from
        /// SetStatsLayoutForSalvoPhase only in opening the extended panel instead of closing it.
        /// </summary>
        public void SetStatsLayoutAssignDicePhase()
        {
            foreach (var combatEntityStatsView in _combatEntityIdToStatsView.Values)
            {
                if (combatEntityStatsView is UI_CombatEntityExtendedStats)
                {
                    (combatEntityStatsView as UI_CombatEntityExtendedStats).ChangeExtendedViewVisibility(true);
                }
                
                combatEntityStatsView.SetLayoutToActive();
            }
            
            RefreshStats();
        }

        /// <summary>
        /// Unlike the phase setters, it leaves layouts unchanged and does not refresh the stats.
        /// </summary>
        public void ChangeExtendedStatsVisibility(bool isVisible)
        {
            foreach (var combatEntityStatsView in _combatEntityIdToStatsView.Values)
            {
                if (combatEntityStatsView is UI_CombatEntityExtendedStats)
                {
                    (combatEntityStatsView as UI_CombatEntityExtendedStats).ChangeExtendedViewVisibility(isVisible);
                }
            }
        }

        public void SetStatsLayoutForSalvoPhase()
        {
            foreach (var combatEntityStatsView in _combatEntityIdToStatsView.Values)
            {
                if (combatEntityStatsView is UI_CombatEntityExtendedStats)
                {
                    (combatEntityStatsView as UI_CombatEntityExtendedStats).ChangeExtendedViewVisibility(false);
                }
                
                combatEntityStatsView.SetLayoutToActive();
            }
            
            RefreshStats();
        }

        /// <summary>
        /// Sets every stats view inactive without touching extended panel visibility, then
        /// refreshes them from _kindData.
        /// </summary>
        public void SetStatsLayoutForActionPhase()
        {
            foreach (var combatEntityStatsView in _combatEntityIdToStatsView.Values)
            {
                combatEntityStatsView.SetLayoutToInactive();
            }
            
            RefreshStats();
        }
        
        /// <summary>
        /// Hides actions, stats and the shared skill tooltip. The cached views stay in their
        /// dictionaries, so Show can bring them back without rebuilding.
        /// </summary>
        public virtual void Hide()
        {
            HideCombatActions();
            HideCombatStats();
            _uiSkillTooltip.Hide();
        }

        protected virtual void ShowCombatActions()
        {
            foreach (var combatActionContainerView in _combatActionIdToContainerView.Values)
            {
                combatActionContainerView.Show(true);
            }
        }

        protected virtual void HideCombatActions()
        {
            foreach (var combatActionContainerView in _combatActionIdToContainerView.Values)
            {
                combatActionContainerView.Hide(true);
            }
        }

        protected void ShowCombatStats()
        {
            foreach (var combatEntityStatsView in _combatEntityIdToStatsView.Values)
            {
                combatEntityStatsView.Show();
            }
        }

        protected void HideCombatStats()
        {
            foreach (var combatEntityStatsView in _combatEntityIdToStatsView.Values)
            {
                combatEntityStatsView.Hide();
            }
        }
        
        /// <summary>
        /// Use it to refresh combat entity actions (create / destroy) and stats complete information. This method has
        /// performance penalty so try to use it only when it's really needed for gameState (like creating new combat entity).
        /// </summary>
        public virtual void RefreshView(KindData kindData)
        {
            // Stored first because every later step reads _kindData instead of the parameter.
            _kindData = kindData;
            // Entities missing from the new data lose their stats view and action containers
            // before containers for the current actions are created or refreshed.
            RemoveInvalidCombatEntities();
            RefreshCombatEntityActions();
            
            // The per-entity RefreshStats creates a stats view for an entity seen for the first
            // time, so new entities get their panels here. Entities whose CurrentHealth is -1 are
            // skipped.
            for (int i = 0; i < _kindData.CombatEntities.Count; i++)
            {
                var entityData = _kindData.CombatEntities[i];
                RefreshStats(entityData);
            }
            
            // Runs last to drop containers whose keys no longer match any current combat action
            // ID.
            RemoveInvalidCombatEntityActionsViews();
        }

        /// <summary>
        /// Refreshes stats view without combat entity actions to keep performance cost low. This method is intended to
        /// use while combat (player-skill watching, skills effects playing etc.).
        /// </summary>
        public virtual void RefreshStats()
        {
            for (int i = 0; i < _kindData.CombatEntities.Count; i++)
            {
                RefreshStats(_kindData.CombatEntities[i]);
            }
        }

        /// <summary>
        /// Indexes the dictionary directly, so an unknown ID throws KeyNotFoundException instead of
        /// returning null.
        /// </summary>
        public ICombatActionContainerView GetCombatActionContainerViewByActionId(string combatActionId)
        {
            return _combatActionIdToContainerView[combatActionId];
        }

        /// <summary>
        /// Unlike the lookup by ID, this returns null when no container exists. It rebuilds the key
        /// from the entity and the action at the given index.
        /// </summary>
        public ICombatActionContainerView GetCombatActionContainerViewByActionIndex(string combatEntityId, int combatActionIndex)
        {
            CombatEntityData combatEntityData = _kindData.CombatEntityForId(combatEntityId);
            CombatActionData combatActionData = combatEntityData.Actions[combatActionIndex] as CombatActionData;
            string combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData);
            
            ICombatActionContainerView combatContainerView = null;

            if (_combatActionIdToContainerView.ContainsKey(combatActionId))
            {
                combatContainerView = _combatActionIdToContainerView[combatActionId];
            }

            return combatContainerView;
        }
        
        /// <summary>
        /// Resolves the entity through CombatEntityForId, then indexes the dictionary by that
        /// entity's ID. The entity must be in the current kind data and already have a stats view.
        /// </summary>
        public virtual UI_CombatEntityStats GetCombatEntityStats(string combatEntityId)
        {
            var combatEntityData = _kindData.CombatEntityForId(combatEntityId);
            return _combatEntityIdToStatsView[combatEntityData.ID];
        }

        /// <summary>
        /// Returns null for slot types other than Action and Stats, and for a Stats coordinate
        /// whose entity has a plain stats view. For an Action coordinate it rebuilds the action ID
        /// from the entity ID and action index, and fills the shared helper list with that
        /// container's slot managers. It then picks the manager at ActivityIndex; for example,
        /// ActivityIndex 1 selects the second activity's manager.
        /// </summary>
        public virtual UI_DiceActivationSlotsManager GetDiceActivationSlotsManager(DiceCoordinate diceCoordinate)
        {
            if (diceCoordinate.SlotType != DiceSlotType.Action && diceCoordinate.SlotType != DiceSlotType.Stats)
            {
                return null;
            }

            if (diceCoordinate.SlotType == DiceSlotType.Action)
            {
                var activityCoordinate = diceCoordinate.DiceCoordinateDetails as ActionDiceCoordinateDetails;
                var combatEntityData = _kindData.CombatEntityForId(activityCoordinate.CombatEntityId);
                var combatActionData = combatEntityData.Actions[activityCoordinate.ActionIndex];
                var combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData);

                _combatActionIdToContainerView[combatActionId].GetCombatActionView().GetDiceSlotsManagers(_diceSlotsManagersHelperList);
                return _diceSlotsManagersHelperList[activityCoordinate.ActivityIndex];
            }

            if (diceCoordinate.SlotType == DiceSlotType.Stats)
            {
                var statsCoordinate = diceCoordinate.DiceCoordinateDetails as StatsDiceCoordinateDetails;
                var combatEntityData = _kindData.CombatEntityForId(statsCoordinate.CombatEntityId);

                if (_combatEntityIdToStatsView[combatEntityData.ID] is UI_CombatEntityExtendedStats)
                {
                    // Stats coordinates are resolved by the extended stats view itself, which
                    // receives the whole details object.
                    return (_combatEntityIdToStatsView[combatEntityData.ID] as UI_CombatEntityExtendedStats).GetDiceActivationSlotsManager(statsCoordinate);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Resolves the manager first, then the slot at DiceIndex, read through the
        /// CombatEntityDiceCoordinateDetails view of the details. A null manager short-circuits to
        /// null before the details are cast.
        /// </summary>
        public virtual UI_DiceSlot GetDiceSlot(DiceCoordinate diceCoordinate)
        {
            var uiDiceActivationSlotsManager = GetDiceActivationSlotsManager(diceCoordinate);

            if (uiDiceActivationSlotsManager == null)
            {
                return null;
            }

            var coordinates = diceCoordinate.DiceCoordinateDetails as CombatEntityDiceCoordinateDetails;
            return uiDiceActivationSlotsManager.SlotAt(coordinates.DiceIndex);
        }

        /// <summary>
        /// Reverse of GetDiceSlot: it finds the manager that owns the slot and builds a coordinate
        /// for it. Action containers are searched first by matching the slot's Owner against each
        /// activity's manager, so the match position becomes ActivityIndex. If none matches, each
        /// extended stats view is asked. The result is null when neither kind of view knows the
        /// slot.
        /// </summary>
        public virtual DiceCoordinate GetDiceCoordinateForDiceSlot(UI_DiceSlot uiDiceSlot)
        {
            DiceCoordinate diceCoordinate = null;
            UI_DiceSlotsManager uiDiceSlotsManager = uiDiceSlot.Owner;

            foreach (var combatActionId in _combatActionIdToContainerView.Keys)
            {
                string combatEntityId = string.Empty;
                int combatActionIndex = -1;
                // Parses the dictionary key back into entity ID and action index, so the
                // coordinate can name the action by index.
                _combatFsm.CombatRules.ExtractCombatActionId(_kindData, combatActionId, out combatEntityId, out combatActionIndex);

                var containerView = _combatActionIdToContainerView[combatActionId];
                // Cleared here because the shared static buffer may still hold managers from an
                // earlier call or another container.
                _diceSlotsManagersHelperList.Clear();
                UI_CombatActionView combatActionView = containerView.GetCombatActionView();
                combatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);
                
                for (int j = 0; j < _diceSlotsManagersHelperList.Count; j++)
                {
                    if (_diceSlotsManagersHelperList[j] == uiDiceSlotsManager)
                    {
                        // Example: a slot in the third activity of action 2 gives ActionIndex 2
                        // and ActivityIndex 2. Its DiceIndex is the slot's position inside that
                        // manager.
                        diceCoordinate = new DiceCoordinate(DiceSlotType.Action, _kindData.KindID);
                        var coordinateDetails = new ActionDiceCoordinateDetails
                        {
                            CombatEntityId = combatEntityId, 
                            ActionIndex = combatActionIndex,
                            ActivityIndex = j,
                            DiceIndex = uiDiceSlotsManager.SlotIndexOf(uiDiceSlot),
                            KindId = _kindData.KindID
                        };
                        diceCoordinate.DiceCoordinateDetails = coordinateDetails;
                        
                        return diceCoordinate;
                    }
                }
            }


            foreach (var combatEntityId in _combatEntityIdToStatsView.Keys)
            {
                var combatEntityData = _kindData.CombatEntityForId(combatEntityId);
                var uiCombatEntityStats = _combatEntityIdToStatsView[combatEntityId];

                if (uiCombatEntityStats is UI_CombatEntityExtendedStats)
                {
                    // The stats view supplies the details. The entity ID is written in here from
                    // the current kind data before the details are wrapped in a Stats coordinate.
                    var statsDiceCoordinateDetails = (uiCombatEntityStats as UI_CombatEntityExtendedStats).GetDiceCoordinateForDiceSlot(uiDiceSlot);

                    if (statsDiceCoordinateDetails != null)
                    {
                        diceCoordinate = new DiceCoordinate(DiceSlotType.Stats, _kindData.KindID);
                        statsDiceCoordinateDetails.CombatEntityId = combatEntityData.ID;
                        diceCoordinate.DiceCoordinateDetails = statsDiceCoordinateDetails;

                        return diceCoordinate;
                    }
                }
            }

            return diceCoordinate;
        }

        /// <summary>
        /// Uses the same search order as GetDiceCoordinateForDiceSlot, action containers first and
        /// then extended stats views. It returns None when the manager belongs to neither.
        /// </summary>
        public virtual DiceSlotType GetDiceSlotTypeForDiceActivationSlotsManager(UI_DiceActivationSlotsManager uiDiceActivationSlotsManager)
        {
            foreach (var combatActionId in _combatActionIdToContainerView.Keys)
            {
                string combatEntityId = string.Empty;
                int combatActionIndex = -1;
                _combatFsm.CombatRules.ExtractCombatActionId(_kindData, combatActionId, out combatEntityId, out combatActionIndex);

                var containerView = _combatActionIdToContainerView[combatActionId];
                _diceSlotsManagersHelperList.Clear();
                UI_CombatActionView combatActionView = containerView.GetCombatActionView();
                combatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);

                if (_diceSlotsManagersHelperList.Find(x => x == uiDiceActivationSlotsManager) != null)
                {
                    return DiceSlotType.Action;
                }
            }

            foreach (var combatEntityId in _combatEntityIdToStatsView.Keys)
            {
                var uiCombatEntityStats = _combatEntityIdToStatsView[combatEntityId];

                if (uiCombatEntityStats is UI_CombatEntityExtendedStats)
                {
                    if ((uiCombatEntityStats as UI_CombatEntityExtendedStats).HasDiceActivationSlotsManager(uiDiceActivationSlotsManager))
                    {
                        return DiceSlotType.Stats;
                    }
                }
            }
            
            return DiceSlotType.None;
        }

        /// <summary>
        /// Adds or removes this manager's assign handlers on the pool for the given slot type, and
        /// does nothing before RefreshView. Turn-on and turn-off calls have to be paired, because
        /// each true call adds the handlers to the pool's delegates once more.
        /// </summary>
        public void HighlightAssigningDice(DiceSlotType diceSlotType, bool isTurnOn)
        {
            if (_kindData == null)
            {
                return;
            }

            UI_DicePool uiDicePool = _diceHelper.GetUIDicePool(diceSlotType);

            if (isTurnOn)
            {
                uiDicePool.OnAssignDiceBegin += OnAssignDiceBegin;
                uiDicePool.OnAssignDiceBreak += OnAssignDiceBreak;
            }
            else
            {
                uiDicePool.OnAssignDiceBegin -= OnAssignDiceBegin;
                uiDicePool.OnAssignDiceBreak -= OnAssignDiceBreak;
            }
        }

        /// <summary>
        /// Builds a pool coordinate for the picked die and sets its DiceIndex. The as-cast assumes
        /// the DiceCoordinate constructor creates PoolDiceCoordinateDetails for this slot type.
        /// Target slots are highlighted first, then the actions the die could execute.
        /// </summary>
        protected virtual void OnAssignDiceBegin(int diceIndex, DiceSlotType diceSlotType)
        {
            var source = new DiceCoordinate(diceSlotType, _kindData.KindID);
            var coordinateDetails = source.DiceCoordinateDetails as PoolDiceCoordinateDetails;
            coordinateDetails.DiceIndex = diceIndex;
            
            TurnOnDiceWelcome(source);
            TurnOnChanceToExecute(source);
        }

        /// <summary>
        /// A cancelled assignment undoes all highlighting by rebuilding the view from the stored
        /// kind data.
        /// </summary>
        protected virtual void OnAssignDiceBreak(int diceIndex, DiceSlotType diceSlotType)
        {
            RefreshView(_kindData);
        }
        
        /// <summary>
        /// Marks as welcome every slot the rules allow this die to be assigned to. Each returned
        /// coordinate must resolve to a slot here, because the result of GetDiceSlot is used
        /// without a null check.
        /// </summary>
        protected virtual void TurnOnDiceWelcome(DiceCoordinate source)
        {
            var diceCoordinates = _combatFsm.CombatRules.PossibleDiceCoordinatesToAssign(_kindData.KindID, source, _combatFsm.CombatData);

            for (int i = 0; i < diceCoordinates.Count; i++)
            {
                var diceCoordinate = diceCoordinates[i];
                var uiDiceSlot = GetDiceSlot(diceCoordinate);
                uiDiceSlot.IsWelcome = true;
            }
        }

        /// <summary>
        /// Puts into execute mode every action the rules say can be activated for the current kind,
        /// with no entities ignored. Each action gets the single condition index and bonus index
        /// from its coordinate. The kind ID comes from CombatData, but entities are looked up in
        /// this manager's _kindData, so the two have to describe the same kind.
        /// </summary>
        public void TurnOnChanceToExecuteByActionCommandPoint()
        {
            List<string> combatEntityIgnore = new List<string>();
            var actionCoordinates = _combatFsm.CombatRules.GetActionsPossibleForActivate(_combatFsm.CombatData.CurrentKindID, _combatFsm.CombatData, combatEntityIgnore);

            for (int i = 0; i < actionCoordinates.Count; i++)
            {
                var combatEntityData = _kindData.CombatEntityForId(actionCoordinates[i].CombatEntityId);
                var combatActionData = combatEntityData.Actions[actionCoordinates[i].ActionIndex] as CombatActionData;
                var combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData);
                var uiCombatActionView = _combatActionIdToContainerView[combatActionId].GetCombatActionView();

                // Registers each coordinate with the rules before its view changes, once per
                // action.
                _combatFsm.CombatRules.SetActionCoordinatesForForceActivation(actionCoordinates[i], _combatFsm.CombatData);
                
                List<int> activeConditions = new List<int>() {actionCoordinates[i].ConditionIndex};
                List<int> activeBonuses = new List<int>() {actionCoordinates[i].BonusIndex};
                uiCombatActionView.SetActiveConditionsAndBonuses(activeConditions, activeBonuses);
                uiCombatActionView.PrepareToExecuteMode();
            }
        }
        
        /// <summary>
        /// Highlights the actions a die at source could execute. Offering environments are skipped
        /// entirely. Otherwise the die's value is read from CombatData, and the rules list the
        /// action coordinates that value could trigger.
        /// </summary>
        private void TurnOnChanceToExecute(DiceCoordinate source)
        {
            // Do not check this for offering
            if (_kindData is EnvironmentKindData)
            {
                EnvironmentKindData envData = _kindData as EnvironmentKindData;
                if (envData.IsOffering())
                {
                    return;
                }
            }

            var sourceDice = DiceHelper.GetHBDDiceData(source, _combatFsm.CombatData);
            var diceCoordinates = _combatFsm.CombatRules.ActionDiceCoordinatesToExecute(_kindData.KindID, source, sourceDice.Value, _combatFsm.CombatData);

            for (int i = 0; i < diceCoordinates.Count; i++)
            {
                var diceCoordinate = diceCoordinates[i];
                var coordinateDetails = diceCoordinate.DiceCoordinateDetails as ActionDiceCoordinateDetails;
                var combatEntityData = _kindData.CombatEntityForId(coordinateDetails.CombatEntityId);
                var combatActionData = combatEntityData.Actions[coordinateDetails.ActionIndex] as CombatActionData;
                
                // Inactive entities or actions keep their normal look even when the rules list
                // them.
                if (!combatEntityData.IsActive || !combatActionData.IsActive)
                {
                    continue;
                }

                var uiCombatActionView = _combatActionIdToContainerView[_combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData)].GetCombatActionView();
                BaseActivity activity = combatActionData.Activities[coordinateDetails.ActivityIndex];
                // Conditions and bonuses are worked out per activity from the die value, so one
                // die can light up different parts of different actions.
                var conditions = activity.GetFulfilledConditions(sourceDice.Value);
                var bonuses = activity.GetFulfilledBonuses(sourceDice.Value);

                uiCombatActionView.SetActiveConditionsAndBonuses(conditions, bonuses);
                uiCombatActionView.PrepareToExecuteMode();
            }
        }

        /// <summary>
        /// Collects dice controllers from every action container's slot managers, then from the
        /// extended stats views. The list is threaded through each manager's GetAllDiceControllers
        /// and reassigned from its return value.
        /// </summary>
        public List<UI_DiceController> GetAllDiceControllers()
        {
            List<UI_DiceController> allUIDiceControllers = new List<UI_DiceController>();

            foreach (var combatActionContainerView in _combatActionIdToContainerView.Values)
            {
                UI_CombatActionView combatActionView = combatActionContainerView.GetCombatActionView();
                combatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);

                for (int i = 0; i < _diceSlotsManagersHelperList.Count; i++)
                {
                    allUIDiceControllers = _diceSlotsManagersHelperList[i].GetAllDiceControllers(allUIDiceControllers);
                }
            }
            
            foreach (var combatEntityStats in _combatEntityIdToStatsView.Values)
            {
                if (combatEntityStats is UI_CombatEntityExtendedStats)
                {
                    allUIDiceControllers.AddRange((combatEntityStats as UI_CombatEntityExtendedStats).GetAllDiceControllers());
                }
            }
            
            return allUIDiceControllers;
        }

        /// <summary>
        /// Walks the views the same way as GetAllDiceControllers. Each manager's controllers are
        /// gathered before its slots are cleaned up, so the returned list still holds them.
        /// isDeleteDiceController is passed on to every manager and every extended stats view.
        /// </summary>
        public List<UI_DiceController> RemoveAllDiceControllers(bool isDeleteDiceController)
        {
            List<UI_DiceController> allUIDiceControllers = new List<UI_DiceController>();
            
            foreach (var combatActionContainerView in _combatActionIdToContainerView.Values)
            {
                UI_CombatActionView combatActionView = combatActionContainerView.GetCombatActionView();
                combatActionView.GetDiceSlotsManagers(_diceSlotsManagersHelperList);

                for (int i = 0; i < _diceSlotsManagersHelperList.Count; i++)
                {
                    allUIDiceControllers = _diceSlotsManagersHelperList[i].GetAllDiceControllers(allUIDiceControllers);
                    _diceSlotsManagersHelperList[i].CleanUpSlots(isDeleteDiceController);
                }
            }
            
            foreach (var combatEntityStats in _combatEntityIdToStatsView.Values)
            {
                if (combatEntityStats is UI_CombatEntityExtendedStats)
                {
                    allUIDiceControllers.AddRange((combatEntityStats as UI_CombatEntityExtendedStats).RemoveAllDiceControllers(isDeleteDiceController));
                }
            }
            
            return allUIDiceControllers;
        }
        
        /// <summary>
        /// Snapshots the stats-view keys into the static list so entries can be removed inside the
        /// loop. For each ID no longer in the kind data, it destroys that stats view and removes
        /// every action container whose parsed entity ID is also gone.
        /// </summary>
        protected void RemoveInvalidCombatEntities()
        {
            CombatEntityData combatEntity = null;
            s_helperStringList.Clear();
            s_helperStringList.AddRange(_combatEntityIdToStatsView.Keys);

            for (int i = 0; i < s_helperStringList.Count; i++)
            {
                combatEntity = _kindData.CombatEntityForId(s_helperStringList[i]);
                if (combatEntity == null)
                {
                    ObjectUtils.SafeDestroy(_combatEntityIdToStatsView[s_helperStringList[i]].gameObject);
                    _combatEntityIdToStatsView.Remove(s_helperStringList[i]);
                
                    s_helperStringList2.Clear();
                    s_helperStringList2.AddRange(_combatActionIdToContainerView.Keys);
                    for (int j = 0; j < s_helperStringList2.Count; j++)
                    {
                        // Each index points into the key snapshot in s_helperStringList2. The
                        // helper re-parses that key and decides by its own entity lookup.
                        RemoveCombatActionContainerForInvalidEntityByActionIndex(combatEntity, j);
                    }

                    _combatEntityIdToStatsView.Remove(s_helperStringList[i]);
                }
            }
        }

        /// <summary>
        /// Takes an index into s_helperStringList2, so that list must be filled first. The
        /// combatEntityData argument is replaced by a new lookup of the entity ID parsed from the
        /// key. The container is removed only if that entity is missing.
        /// </summary>
        private void RemoveCombatActionContainerForInvalidEntityByActionIndex(CombatEntityData combatEntityData, int currentActionIndex)
        {
            string combatActionId = s_helperStringList2[currentActionIndex];
            string combatEntityId = string.Empty;
            string combatActionIndex = string.Empty;
            // This ExtractCombatActionId overload yields the action index as a string and needs no
            // kind data.
            _combatFsm.CombatRules.ExtractCombatActionId(combatActionId, out combatEntityId, out combatActionIndex);

            combatEntityData = _kindData.CombatEntityForId(combatEntityId);
            if (combatEntityData == null)
            {
                RemoveCombatActionContainerByActionId(combatActionId);
            }
        }

        /// <summary>
        /// Works in two passes. First, for each entity, the IDs built from its combat actions are
        /// compared with the IDs its action list produces, and containers for IDs without a match
        /// are removed. All those IDs are collected into s_helperStringList. Second, if the
        /// dictionary holds more containers than there are collected IDs, every container whose key
        /// is not in the list is removed.
        /// </summary>
        public void RemoveInvalidCombatEntityActionsViews()
        {
            // First delete every action view which action is no longer valid.
            s_helperStringList.Clear();
            List<string> invalidActionIds = new List<string>();

            for (int i = 0; i < _kindData.CombatEntities.Count; i++){
                invalidActionIds.Clear();
                CombatEntityData combatEntityData = _kindData.CombatEntities[i];

                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    if (!(combatEntityData.Actions[j] is CombatActionData))
                    {
                        continue;
                    }
                    
                    // Only CombatActionData entries produce IDs here, matching the entries
                    // RefreshCombatEntityActions creates containers for.
                    invalidActionIds.Add(_combatFsm.CombatRules.CombatActionId(combatEntityData, combatEntityData.Actions[j] as CombatActionData));
                }

                for (int currentKeyIndex = 0; currentKeyIndex < invalidActionIds.Count; currentKeyIndex++)
                {
                    int indexOfValidActionId = combatEntityData.Actions.FindIndex(x => _combatFsm.CombatRules.CombatActionId(combatEntityData, x) == invalidActionIds[currentKeyIndex]);
                    if (indexOfValidActionId == -1)
                    {
                        RemoveCombatActionContainerByActionId(invalidActionIds[currentKeyIndex]);
                    }
                }
                
                s_helperStringList.AddRange(invalidActionIds);
            }
            
            // Then delete view of actions which wasn't initialized when only killing the entity.
            if (_combatActionIdToContainerView.Count > s_helperStringList.Count)
            {
                // Example: three containers but only two current combat action IDs leave one key
                // over. The scan below finds that key and destroys its container.
                invalidActionIds.Clear();
                // Keys are collected first and removed afterwards, because removing from a
                // Dictionary while enumerating it throws.
                foreach (string actionId in _combatActionIdToContainerView.Keys)
                {
                    if (s_helperStringList.Find(x => x == actionId) == null)
                    {
                        invalidActionIds.Add(actionId);
                    }
                }

                for (int i = 0; i < invalidActionIds.Count; i++)
                {
                    RemoveCombatActionContainerByActionId(invalidActionIds[i]);
                }
            }
        }

        /// <summary>
        /// Acts only on UI_CombatActionContainer entries. It destroys the GameObject, drops the
        /// key, then raises OnCombatActionContainerDestroyed with the ID. Other container types
        /// stay in the dictionary. An absent ID throws at the indexer.
        /// </summary>
        private void RemoveCombatActionContainerByActionId(string actionId)
        {
            UI_CombatActionContainer containerToRemove = _combatActionIdToContainerView[actionId] as UI_CombatActionContainer;

            if (containerToRemove == null)
            {
                // Container is accessible only via UI_KindCombatManager (at least for now), but there is
                // a possibility a given actionId isn't a CombatActionContainer but EnvironmentActionContainer.
                // For now we want to remove only combat action containers.
                return;
            }
            
            ObjectUtils.SafeDestroy(containerToRemove.gameObject);
            _combatActionIdToContainerView.Remove(actionId);

            if (OnCombatActionContainerDestroyed != null)
            {
                OnCombatActionContainerDestroyed(actionId);
            }
        }
        
        /// <summary>
        /// Indexes directly by entity ID, so the entity must already have a stats view.
        /// </summary>
        public void AnimateStatValue(bool isAnimating, string entityID, bool isAttack)
        {
            UI_CombatEntityStats uiCombatEntityStats = _combatEntityIdToStatsView[entityID];
            uiCombatEntityStats.AnimateStatsContainer(isAnimating, isAttack);
        }
        
        /// <summary>
        /// Skips entities whose CurrentHealth is -1 without creating or refreshing a view.
        /// Otherwise it creates the view on first sight, then refreshes it from the data.
        /// </summary>
        protected void RefreshStats(CombatEntityData combatEntityData)
        {
            if (combatEntityData.Health.CurrentHealth == -1)
            {
                return;
            }
            
            UI_CombatEntityStats combatEntityStatsView = null;
            if (!_combatEntityIdToStatsView.ContainsKey(combatEntityData.ID))
            {
                combatEntityStatsView = InitializeStats(combatEntityData);
            }
            else
            {
                combatEntityStatsView = _combatEntityIdToStatsView[combatEntityData.ID];
            }

            combatEntityStatsView.RefreshView(combatEntityData);
        }
        
        /// <summary>
        /// Registers the new view before positioning it, then attaches its stats panel to the
        /// entity's board view. For extended stats it also attaches the extended container, has the
        /// factory fill in dice and requirements, and opens the extended panel.
        /// PositionateContainers runs last, using the entity view's DepthCollider.
        /// </summary>
        protected UI_CombatEntityStats InitializeStats(CombatEntityData combatEntityData)
        {
            UI_CombatEntityStats combatEntityStatsView = CreateStats(combatEntityData);
            _combatEntityIdToStatsView[combatEntityData.ID] = combatEntityStatsView;

            UI_CombatEntity combatEntityView = _uiCombatBoardView.CombatEntityView(combatEntityData.ID);
            combatEntityView.StatsRepositionToRoot(combatEntityStatsView.StatsListPanel as RectTransform);

            if (combatEntityStatsView is UI_CombatEntityExtendedStats)
            {
                UI_CombatEntityExtendedStats extendedStats = combatEntityStatsView as UI_CombatEntityExtendedStats;
                combatEntityView.StatsRepositionToRoot(extendedStats.ExtendedStatsContainer as RectTransform);
                
                _combatEntityStatsViewFactory.RefreshDiceAndRequirements(combatEntityData, extendedStats);
                extendedStats.ChangeExtendedViewVisibility(true);
            }
            
            combatEntityStatsView.PositionateContainers(combatEntityView.DepthCollider);
            return combatEntityStatsView;
        }

        /// <summary>
        /// By default builds an extended stats view under CombatEntitiesParent. An override may
        /// return another stats type, which then skips the extended-only steps in InitializeStats.
        /// </summary>
        protected virtual UI_CombatEntityStats CreateStats(CombatEntityData combatEntityData)
        {
            return _combatEntityStatsViewFactory.CreateCombatEntityExtendedStatsView(CombatEntitiesParent.transform, combatEntityData, this);
        }

        /// <summary>
        /// Refreshes dice values on the existing action containers, then on the extended stats
        /// views. Entities or actions without a view are skipped, not created.
        /// </summary>
        public void RefreshAllDiceValues(bool isAnimated)
        {
            for (int i = 0; i < _kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = _kindData.CombatEntities[i];
                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    if (!(combatEntityData.Actions[j] is CombatActionData))
                    {
                        continue;
                    }
                    
                    CombatActionData combatActionData = combatEntityData.Actions[j] as CombatActionData;
                    string combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData);
                    
                    if (_combatActionIdToContainerView.ContainsKey(combatActionId))
                    {
                        _combatActionIdToContainerView[combatActionId].RefreshDiceValues(combatActionData, isAnimated);
                    }
                }
            }
            
            for (int j = 0; j < _kindData.CombatEntities.Count; j++)
            {
                var combatEntityId = _kindData.CombatEntities[j].ID;
                if (_combatEntityIdToStatsView.ContainsKey(combatEntityId))
                {
                    if (_combatEntityIdToStatsView[combatEntityId] is UI_CombatEntityExtendedStats)
                    {
                        UI_CombatEntityExtendedStats combatEntityExtendedStat = _combatEntityIdToStatsView[combatEntityId] as UI_CombatEntityExtendedStats;
                        combatEntityExtendedStat.RefreshAllDiceValues(_kindData.CombatEntities[j], isAnimated);
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks each combat action of each entity. A missing container is created and parked
        /// off-board, and an existing one is refreshed with the latest data. Layout runs only when
        /// at least one container is new, and it is deferred to a coroutine, so positions are not
        /// final when this method returns.
        /// </summary>
        public void RefreshCombatEntityActions()
        {
            bool isNewCombatActionContainer = false;
            
            for (int i = 0; i < _kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = _kindData.CombatEntities[i];
                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    if (!(combatEntityData.Actions[j] is CombatActionData))
                    {
                        continue;
                    }
                    
                    CombatActionData combatActionData = combatEntityData.Actions[j] as CombatActionData;
                    string combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData);

                    ICombatActionContainerView containerView = null;
                    if (!_combatActionIdToContainerView.ContainsKey(combatActionId))
                    {
                        containerView = CreateCombatActionContainer(combatEntityData, combatActionId, combatActionData);
                        isNewCombatActionContainer = true;
                    }
                    else
                    {
                        containerView = _combatActionIdToContainerView[combatActionId];
                        containerView.RefreshView(combatEntityData, combatActionData);
                    }
                }
            }

            if (isNewCombatActionContainer)
            {
                // Passes a reference to the live CombatEntities list. The coroutine reads it after
                // the frame ends, so it sees any change made before then.
                StartCoroutine(SetProperPositionForActionView(_kindData.CombatEntities));
            } 
        }

        /// <summary>
        /// Clears dice icons entity by entity on every existing action container and extended stats
        /// view. It returns at once if no kind data has been set.
        /// </summary>
        public void ClearDiceIconsAtAllActivities()
        {
            if (_kindData == null)
            {
                return;
            }
            
            for (int i = 0; i < _kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = _kindData.CombatEntities[i];
                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    if (!(combatEntityData.Actions[j] is CombatActionData))
                    {
                        continue;
                    }
                    
                    CombatActionData combatActionData = combatEntityData.Actions[j] as CombatActionData;
                    string combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityData, combatActionData);

                    if (_combatActionIdToContainerView.ContainsKey(combatActionId))
                    {
                        ICombatActionContainerView containerView = _combatActionIdToContainerView[combatActionId];
                        containerView.ClearDiceIconsAtAllActivities(combatEntityData, combatActionData);
                    }
                }

                if (_combatEntityIdToStatsView.ContainsKey(combatEntityData.ID))
                {
                    if (_combatEntityIdToStatsView[combatEntityData.ID] is UI_CombatEntityExtendedStats)
                    {
                        UI_CombatEntityExtendedStats combatEntityExtendedStat = _combatEntityIdToStatsView[combatEntityData.ID] as UI_CombatEntityExtendedStats;
                        combatEntityExtendedStat.ClearDiceIconsAtAllDice(combatEntityData);
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply another factory to CreateCombatActionContainer.
        /// </summary>
        protected virtual GameObjectFactory GetCombatActionContainerFactory()
        {
            return _uiCombatActionContainerFactory;
        }

        /// <summary>
        /// Registers the container under its ID and raises OnCombatActionContainerCreated before
        /// the container has a final position.
        /// </summary>
        protected virtual UI_CombatActionContainer CreateCombatActionContainer(CombatEntityData combatEntityData, string combatActionId, CombatActionData combatActionData)
        {
            UI_CombatActionContainer containerView = _combatActionViewFactory.CreateCombatActionView(GetCombatActionContainerFactory(), CombatActionsParent, combatActionData, this);
            _combatActionIdToContainerView[combatActionId] = containerView;

            // Parks the container far from the board until SetProperPositionForActionView places
            // it at the end of the frame.
            containerView.transform.localPosition = new Vector3(1000, 1000);

            if (OnCombatActionContainerCreated != null)
            {
                OnCombatActionContainerCreated(combatActionId);
            }

            return containerView;
        }
        
        /// <summary>
        /// Waits for the end of the frame, then lays out every combat action's container in entity
        /// order. Each container is reset to the origin, scaled to 0.4, and sized like its action
        /// view, with its renderer matched to that size.
        /// </summary>
        protected IEnumerator SetProperPositionForActionView(List<CombatEntityData> combatEntityDatas)
        {
            // Actions must be placed in order from top right corner of the board.

            yield return new WaitForEndOfFrame();
            // Both trackers start at this manager's own RectTransform. They are overwritten
            // whenever an entity's action at index 0 is a combat action.
            RectTransform rtLastCombatActionContainer = transform as RectTransform;
            RectTransform rtFirstCombatActionContainer = rtLastCombatActionContainer;
            
            for (int i = 0; i < combatEntityDatas.Count; i++)
            {
                for (int j = 0; j < combatEntityDatas[i].Actions.Count; j++)
                {
                    // Non-combat actions have no container and are skipped; a combat action
                    // without a container throws in the lookup.
                    if (!(combatEntityDatas[i].Actions[j] is CombatActionData))
                    {
                        continue;
                    }

                    CombatActionData combatActionData = combatEntityDatas[i].Actions[j] as CombatActionData;
                    var combatActionId = _combatFsm.CombatRules.CombatActionId(combatEntityDatas[i], combatActionData);
                    // Cast to UI_CombatActionContainer because the layout needs its Renderer and
                    // UICombatActionView.
                    UI_CombatActionContainer superContainer = GetCombatActionContainerViewByActionId(combatActionId) as UI_CombatActionContainer;
                    UI_CombatEntity combatEntityView = _uiCombatBoardView.CombatEntityView(combatEntityDatas[i].ID);

                    RectTransform rtCurrentCombatActionContainer = superContainer.transform as RectTransform;
                    var rendererRT = superContainer.Renderer.GetTransform() as RectTransform;
                    var uiCombatActionRT = superContainer.UICombatActionView.transform as RectTransform;

                    rtCurrentCombatActionContainer.localPosition = Vector3.zero;
                    rtCurrentCombatActionContainer.localScale = new Vector3(0.4f, 0.4f, 0.4f);

                    // Both actions container and renderers has always have the same size.
                    rendererRT.sizeDelta = uiCombatActionRT.sizeDelta;
                    rtCurrentCombatActionContainer.sizeDelta = uiCombatActionRT.sizeDelta;

                    // The first action of each entity is attached to that entity's root; every
                    // later action is placed relative to the first container of the same entity.
                    if (j == 0)
                    {
                        combatEntityView.RepositionToRoot(superContainer);
                        rtLastCombatActionContainer = rtCurrentCombatActionContainer;
                        rtFirstCombatActionContainer = rtCurrentCombatActionContainer;
                    }
                    else
                    {
                        // Odd indices shift sideways by one step, and even indices not at all.
                        // Example with 40-wide, 40-high scaled containers: j = 1 gives x = first +
                        // 20 + 20 + 7 = first + 47 and y = first. j = 2 gives x = first and y =
                        // first - 47. j = 3 gives x = first + 47 and y = first - 47.
                        float xDirectionStep = j % 2;
                        // The size terms use the previous container, not the first, so containers
                        // of mixed sizes change the step length.
                        float previousActionRectWidth = rtLastCombatActionContainer.sizeDelta.x * rtLastCombatActionContainer.localScale.x;
                        float currentActionRectWidth = rtCurrentCombatActionContainer.sizeDelta.x * rtCurrentCombatActionContainer.localScale.x;
                        float actionsOffset = CombatActionContainerOffset;
                        float shiftStep = xDirectionStep * (previousActionRectWidth/2 + currentActionRectWidth/2 + actionsOffset);
                        // j / 2 is integer division before Floor, so j = 1 gives 0 and j = 2 or 3
                        // give 1; both shifts are counted from the first container of the entity,
                        // not from the previous one.
                        float yDirectionStep = Mathf.Floor(j / 2);
                        float previousActionRectHeight = rtLastCombatActionContainer.sizeDelta.y * rtLastCombatActionContainer.localScale.y;
                        float currentActionRectHeight = rtCurrentCombatActionContainer.sizeDelta.y * rtCurrentCombatActionContainer.localScale.y;
                        float verticalActionOffset = CombatActionContainerOffset;
                        float verticalShiftStep = yDirectionStep * (previousActionRectHeight/2 + currentActionRectHeight/2 + verticalActionOffset);

                        // Bottom left case: skip anything since follow order works properly in this case.

                        // Bottom right case: change direction for x sign.
                        var negativeX = 1;
                        var topRightPosition = combatEntityView.CombatActionActivityPositionRootType;
                        // Roots on the right side flip the x shift, so in the example above j = 1
                        // lands at first - 47. The y shift always moves downward.
                        if (topRightPosition == UIPositionRootType.TopRight || topRightPosition == UIPositionRootType.BottomRight)
                        {
                            negativeX = -1;
                        }

                        // The position is measured from the entity's first container, and only the
                        // size terms depend on the previous one.
                        rtCurrentCombatActionContainer.localPosition =
                            new Vector3(rtFirstCombatActionContainer.localPosition.x + shiftStep * negativeX , rtFirstCombatActionContainer.localPosition.y - verticalShiftStep, 0);
                        // Updated after placing, so the next action's step uses this container's
                        // size.
                        rtLastCombatActionContainer = rtCurrentCombatActionContainer;
                    }
                }
            }
        }
    }
}
