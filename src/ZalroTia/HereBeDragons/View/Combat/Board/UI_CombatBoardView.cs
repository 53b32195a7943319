/*
 * Keeps the on-screen combat board in step with the combat data held by the injected combat state
 * machine. Initialize builds the grid from the board's column and row counts and starts acid-sea
 * ambience if such a kind is present. RefreshView then reconciles views with data: it removes
 * views whose entity has left the combat data, sometimes leaving a death effect on that cell, and
 * it spawns views for entities in board fields that have no view yet. Three dictionaries share the
 * state: entity ID to view, entity ID to spawn cell, and cell to lingering death effect, which a
 * new entity spawning on that cell clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.Utils;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.Board {
    public class UI_CombatBoardView : MonoBehaviour {
        #region Variables

        [Inject] private HBDAudioManager _hbdAudioManager;

        [Inject] private CombatFsm _combatFsm;

        [Tooltip("Destination to assign combat entities.")]
        public GameObject CombatEntitiesParent;

        public GameObject MapEntitiesParent;
        public Transform CombatPoolObjectsParent;

        private UI_GridBoard _uiGridBoard;

        /// <summary>
        /// Holds the view currently shown for each entity ID; StunnedMode swaps the value between
        /// the regular and the stunned view.
        /// </summary>
        private Dictionary<string, UI_CombatEntity> _combatEntityIDToView =
            new Dictionary<string, UI_CombatEntity>();

        /// <summary>
        /// Written only when a view is created from combat data, so it records the spawn cell;
        /// CreateDeadEffect reads it to key the death effect.
        /// </summary>
        private Dictionary<string, Tuple<int, int>> _combatEntityCoordinate =
            new Dictionary<string, Tuple<int, int>>();

        /// <summary>
        /// Death-effect object left on a cell, either a spawned effect or the dying view itself;
        /// destroyed when a new entity spawns on that cell.
        /// </summary>
        private Dictionary<Tuple<int, int>, GameObject> _deadEffects =
            new Dictionary<Tuple<int, int>, GameObject>();

        [Inject] private HBDResourceManager _hbdResourceManager;
        /// <summary>
        /// Snapshot of the view keys, so RefreshView can remove entries from _combatEntityIDToView
        /// while it iterates.
        /// </summary>
        private static List<string> s_helperList = new List<string>();

        #endregion Variables

        #region Unity Event Methods

        /// <summary>
        /// UI_GridBoard must sit on the same GameObject; Initialize and every position conversion
        /// depend on it.
        /// </summary>
        private void Awake() {
            _uiGridBoard = GetComponent<UI_GridBoard>();
        }

        #endregion Unity Event Methods

        #region Combat EntityQueries

        /// <summary>
        /// Returns null for an unknown ID rather than throwing.
        /// </summary>
        public UI_CombatEntity CombatEntityView(string combatEntityId) {
            if (_combatEntityIDToView.ContainsKey(combatEntityId)) {
                return _combatEntityIDToView[combatEntityId];
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup by linear scan; only the view currently registered matches, so a stunned
        /// entity is found through its stunned view, not its regular one. Returns null if the view
        /// is not registered.
        /// </summary>
        public string GetCombatEntityIDByView(UI_CombatEntity uiCombatEntity) {
            if (_combatEntityIDToView.ContainsValue(uiCombatEntity)) {
                return _combatEntityIDToView.First(
                    x => x.Value == uiCombatEntity).Key;
            }

            return null;
        }

        #endregion CombatEntityQueries

        #region Public Methods

        /// <summary>
        /// Needs Awake and injection to have run. The loop stops at the first acid-sea kind, so the
        /// ambience starts at most once.
        /// </summary>
        public void Initialize() {
            _uiGridBoard.CreateGrid(_combatFsm.CombatData.CombatBoardData.Columns,
                _combatFsm.CombatData.CombatBoardData.Rows);
            
            for (int kindIndex = 0; kindIndex < _combatFsm.CombatData.KindDatas.Count; kindIndex++) {
                var kindData = _combatFsm.CombatData.KindDatas[kindIndex];
                if (kindData.SubType == Data.Kind.KindSubType.AcidSea) {
                    _hbdAudioManager.PlayAmbient(SoundAssetID.AcidSea);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes or updates existing views first, then spawns missing ones. When
        /// isNewCombatEntityDisabled is true, views created in this pass start with their renderer
        /// off.
        /// </summary>
        public void RefreshView(bool isNewCombatEntityDisabled = false) {
            CombatEntityData combatEntityData = null;
            s_helperList.Clear();
            s_helperList.AddRange(_combatEntityIDToView.Keys);

            for (var i = 0; i < s_helperList.Count; i++) {
                var uiCombatEntity = _combatEntityIDToView[s_helperList[i]];
                // Static views are neither removed nor refreshed here.
                if (uiCombatEntity.IsStatic) continue;
                combatEntityData = _combatFsm.CombatData.CombatEntityForId(s_helperList[i]);
                if (combatEntityData == null) {
                    var isHiveParent = false;
                    // An ID missing from the combat data gets a death effect unless it is a hive
                    // parent whose FirstHiveMember query returned false; in that case the view is
                    // destroyed with no effect.
                    var result = _combatFsm.CombatData.FirstHiveMember(s_helperList[i], out isHiveParent);
                    var isCreateDeadEffect = !isHiveParent || result;
                    RemoveCombatEntity(s_helperList[i], uiCombatEntity, isCreateDeadEffect);
                }
                else {
                    RefreshCombatEntityVisualEffects(combatEntityData, uiCombatEntity);
                }
            }

            // Scans every field column by column, then row by row. Entities that already have a
            // view are not moved here.
            for (var columnIndex = 0; columnIndex < _combatFsm.CombatData.CombatBoardData.Columns; columnIndex++) {
                for (var rowIndex = 0; rowIndex < _combatFsm.CombatData.CombatBoardData.Rows; rowIndex++) {
                    var combatBoardFieldData = _combatFsm.CombatData.CombatBoardData.Field(columnIndex, rowIndex);
                    if (combatBoardFieldData.IsEmpty()) continue;
                    for (var combatEntityIndex = 0;
                        combatEntityIndex < combatBoardFieldData.CombatEntities.Count;
                        combatEntityIndex++) {
                        combatEntityData = combatBoardFieldData.CombatEntities[combatEntityIndex];
                        // Because AddCombatEntity registers the ID at once, an entity listed in
                        // several fields spawns only at the first one scanned, e.g. fields (2,1)
                        // and (3,1) give a view at (2,1).
                        if (!_combatEntityIDToView.ContainsKey(combatEntityData.ID)) {
                            AddCombatEntity(combatEntityData, columnIndex, rowIndex,
                                isNewCombatEntityDisabled);
                        }
                    }
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Builds and registers the view for a data entity at the given cell. Any leftover death
        /// effect on that cell is cleared first.
        /// </summary>
        private void AddCombatEntity(CombatEntityData combatEntityData, int columnIndex,
            int rowIndex, bool isNewCombatEntityDisabled) {
            var coordinate = new Tuple<int, int>(columnIndex, rowIndex);
            if (_deadEffects.ContainsKey(coordinate)) {
                var deadEffect = _deadEffects[coordinate];
                deadEffect.SafeDestroy();
                // Forgets the coordinate of the first entity recorded on this cell, so the cleared
                // effect is no longer tied to it.
                var key = _combatEntityCoordinate.FirstOrDefault(x => x.Value.Equals(coordinate)).Key;
                _combatEntityCoordinate.Remove(key);
                _deadEffects.Remove(coordinate);
            }

            var uiCombatEntity = _hbdResourceManager.CreateCombatEntity(combatEntityData.Type,
                combatEntityData.SubType, CombatEntitiesParent.transform);
            
            uiCombatEntity.Initialize(_hbdAudioManager);
            // The renderer is hidden, but the idle animation still starts.
            if (isNewCombatEntityDisabled) uiCombatEntity.Renderer.enabled = false;
            uiCombatEntity.PlayIdleAnimation();
            uiCombatEntity.CombatPoolObjectsParent = CombatPoolObjectsParent;
            _combatEntityIDToView[combatEntityData.ID] = uiCombatEntity;
            
            uiCombatEntity.transform.position =
                _uiGridBoard.FromLogicToView(columnIndex, rowIndex, false);
            
            _combatEntityCoordinate[combatEntityData.ID] = new Tuple<int, int>(columnIndex, rowIndex);

            // When the spawned view has a stunned-effect reference, a separate stunned view is
            // created at the same spot. Both views are linked to each other through RegularEffect
            // and StunnedEffect, which StunnedMode relies on to swap them.
            if (uiCombatEntity.StunnedEffect != null) {
                var effect = _hbdResourceManager.CreateCombatEntityStunnedEffect(uiCombatEntity, CombatEntitiesParent.transform);
                effect.Initialize(_hbdAudioManager);
                effect.PlayIdleAnimation();
                effect.CombatPoolObjectsParent = CombatPoolObjectsParent;
                effect.transform.position = uiCombatEntity.transform.position;
                uiCombatEntity.StunnedEffect = effect;
                uiCombatEntity.RegularEffect = uiCombatEntity;
                effect.RegularEffect = uiCombatEntity;
                effect.StunnedEffect = effect;
            }
            
            
        }

        /// <summary>
        /// The ID is always unregistered here. The view itself is kept alive only when
        /// CreateDeadEffect takes it over as the cell's death effect. Its coordinate entry stays
        /// until another entity spawns on that cell.
        /// </summary>
        private void RemoveCombatEntity(string combatEntityId, UI_CombatEntity uiCombatEntity,
            bool isCreateDeadEffect) {
            var destroyUiCombatEntity = true;
            if (isCreateDeadEffect) destroyUiCombatEntity = CreateDeadEffect(combatEntityId, uiCombatEntity);
            _combatEntityIDToView.Remove(combatEntityId);
            if (destroyUiCombatEntity) uiCombatEntity.SafeDestroyGameObject();
        }

        /// <summary>
        /// Returns whether the caller should destroy the view. With no DeadEffectPrefab nothing is
        /// spawned and the answer is true. A full death effect is instantiated beside the view, and
        /// the view is destroyed. A hit-only effect spawns a pooled hit effect and plays the view's
        /// own death sequence, so the view survives as the cell's effect.
        /// </summary>
        private bool CreateDeadEffect(string combatEntityId, UI_CombatEntity uiCombatEntity) {
            bool destroyUiCombatEntity = true;
            if (uiCombatEntity.DeadEffectPrefab != null) {
                // Throws if the ID has no recorded spawn cell.
                var origin = _combatEntityCoordinate[combatEntityId];
                // Reads the component on the prefab asset to choose the branch; the instance's own
                // component replaces it below.
                var deadEffect = uiCombatEntity.DeadEffectPrefab.GetComponent<DeadEffect>();

                if (!deadEffect.IsOnlyHitEffect) {
                    var uiCombatEntityDeadEffect = Instantiate(uiCombatEntity.DeadEffectPrefab,
                        uiCombatEntity.transform.position, Quaternion.identity, uiCombatEntity.transform.parent);
                    deadEffect = uiCombatEntityDeadEffect.GetComponent<DeadEffect>();

                    deadEffect.PlaySequence();
                    _deadEffects[origin] = uiCombatEntityDeadEffect;
                    destroyUiCombatEntity = true;
                }
                else {
                    var uiHitEffectPrefab = deadEffect.HitEffectPrefab;
                    // Spawned from the "GUI" pool under this board; OnHitEffectCompleted returns
                    // it to the same pool.
                    var uiHitEffect = PoolManager.Pools["GUI"].Spawn(uiHitEffectPrefab,
                        uiCombatEntity.transform.position, Quaternion.identity, transform);

                    var hitEffect = uiHitEffect.GetComponent<HitEffect>();
                    hitEffect.PlaySequence(OnHitEffectCompleted);
                    uiCombatEntity.PlayDeadSequence();
                    _deadEffects[origin] = uiCombatEntity.gameObject;
                    destroyUiCombatEntity = false;
                }
            }

            return destroyUiCombatEntity;
        }

        /// <summary>
        /// Returns a finished hit effect to the "GUI" pool it was spawned from.
        /// </summary>
        protected virtual void OnHitEffectCompleted(HitEffect hitEffect) {
            PoolManager.Pools["GUI"].Despawn(hitEffect.transform);
        }

        public List<CombatEntityData> GetCombatEntitiesFromGridUnit(int col, int row) {
            var combatBoardFieldData = _combatFsm.CombatData.CombatBoardData.Field(col, row);
            // Returns null, not an empty list, when the field is missing or empty.
            return combatBoardFieldData == null || combatBoardFieldData.IsEmpty() ? null : combatBoardFieldData.CombatEntities;
        }

        /// <summary>
        /// When a list is passed in, it is cleared and reused. Otherwise a list is created on the
        /// first entity, so empty input with no list returns null. Grid units follow the order of
        /// the input entities, taken from each entity's origin cell.
        /// </summary>
        public List<UI_GridUnit> GetGridUnitsForCombatEntities(List<CombatEntityData> combatEntityDatas,
            List<UI_GridUnit> gridUnits = null) {
            gridUnits?.Clear();

            for (int i = 0; i < combatEntityDatas.Count; i++) {
                var col = -1;
                var row = -1;
                var combatEntityData = combatEntityDatas[i];

                _combatFsm.CombatData.CombatBoardData.GetCombatEntityOrigin(combatEntityData,
                    out col, out row);
                var gridUnit = _uiGridBoard.GetGridUnit(col, row);
                if (gridUnits == null) gridUnits = new List<UI_GridUnit>();
                gridUnits.Add(gridUnit);
            }

            return gridUnits;
        }

        /// <summary>
        /// Swaps which of the linked regular or stunned views is active and registered. It requires
        /// both links to be set, which AddCombatEntity does only for views with a stunned effect.
        /// Since both views carry the same links, turning the mode off works whichever view is
        /// registered.
        /// </summary>
        public void StunnedMode(string combatEntityId, bool isTurnOn) {
            var combatEntityView = CombatEntityView(combatEntityId);
            if (isTurnOn) {
                combatEntityView.RegularEffect.gameObject.SetActive(false);
                _combatEntityIDToView[combatEntityId] = combatEntityView.StunnedEffect;
                combatEntityView.StunnedEffect.gameObject.SetActive(true);
            }
            else {
                combatEntityView.StunnedEffect.gameObject.SetActive(false);
                _combatEntityIDToView[combatEntityId] = combatEntityView.RegularEffect;
                combatEntityView.RegularEffect.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Only entities with a ParticipateByActionModifier and views with a ghost effect are
        /// affected. The ghost is switched on while NotTargetForEnemyModifier is present and off
        /// otherwise, and Setup is called only when that state changes.
        /// </summary>
        protected void RefreshCombatEntityVisualEffects(CombatEntityData combatEntityData,
            UI_CombatEntity uiCombatEntity) {
            if (!combatEntityData.BaseModifiers.Exists(x =>
                x is Data.Action.ActionModifier.ParticipateByActionModifier)) return;
            if (uiCombatEntity.GhostEffect == null) return;

            if (!combatEntityData.BaseModifiers.Exists(x =>
                x is Data.Action.ActionModifier.ParticipateByActionModifier)) return;

            if (combatEntityData.BaseModifiers.Exists(x =>
                x is Data.Action.ActionModifier.NotTargetForEnemyModifier) &&
                !uiCombatEntity.GhostEffect.IsEnabled) {
                uiCombatEntity.GhostEffect.Setup(true);
            }
            else if (!combatEntityData.BaseModifiers.Exists(x =>
                x is Data.Action.ActionModifier.NotTargetForEnemyModifier) &&
                uiCombatEntity.GhostEffect.IsEnabled) {
                uiCombatEntity.GhostEffect.Setup(false);
            }
        }
        
        /// <summary>
        /// Creates a standalone Basic-subtype view that is never added to the dictionaries, so
        /// RefreshView ignores it. The caller owns it and frees it with
        /// RemoveCombatEntity(UI_CombatEntity).
        /// </summary>
        public UI_CombatEntity AddCombatEntity(CombatEntityType combatEntityType, int columnIndex,
            int rowIndex) {
            var uiCombatEntity = _hbdResourceManager.CreateCombatEntity(combatEntityType, Data.CombatEntity.CombatEntitySubType.Basic,
                CombatEntitiesParent.transform);
            uiCombatEntity.Initialize(_hbdAudioManager);
            uiCombatEntity.PlayIdleAnimation();
            uiCombatEntity.transform.position = _uiGridBoard.FromLogicToView(columnIndex, rowIndex, false);
            return uiCombatEntity;
        }

        /// <summary>
        /// Destroys the view's GameObject only; no dictionary is touched.
        /// </summary>
        public void RemoveCombatEntity(UI_CombatEntity uiCombatEntity) {
            uiCombatEntity.SafeDestroyGameObject();
        }

        #endregion Protected Methods
    }
}
