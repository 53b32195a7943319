/*
 * Provides mouse-driven target picking for combat. StartTracking stores the source entity, the
 * allowed targets and a callback. Each Update frame then either approves the current target on a
 * click, or raycasts under the cursor to select or deselect an entity. Selection changes the
 * cursor and calls virtual hooks for subclasses to show information. ApproveTarget runs
 * ClearDataBeforeTargetApproved and then invokes the callback once.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.Board;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Salvo
{
    public class UI_BasicTargetDetector: MonoBehaviour
    {
        [Inject]
        protected UI_CombatBoardView _uiCombatBoardView;
        [Inject]
        protected CombatFsm _combatFsm;   
        [Inject]
        private HBDResourceManager _hbdResourceManager;
        [SerializeField]
        private RectTransform _canvas;

        public Texture2D CursorTexture;
        public Texture2D CursorOnTargetTexture;
        public Action<CombatEntityData> OnTargetDetected;

        /// <summary>
        /// Layer names used for the raycasts. A hit on the excluded layer suppresses all entity
        /// detection for that frame.
        /// </summary>
        private const string EntityLayerName = "Entity";
        private const string ExcludedLayerName = "Undo";
        protected CombatEntityData _destinationCombatEntity;
        protected CombatEntityData _sourceCombatEntity;
        /// <summary>
        /// -1 means no effect value was supplied. Subclasses read it to choose between salvo damage
        /// and an effect.
        /// </summary>
        protected int _effectValue = -1;

        /// <summary>
        /// Static, so every detector instance shares this one list. It is refilled on each
        /// detection pass.
        /// </summary>
        private static List<RaycastHit2D> s_raycastHitsHelper = new List<RaycastHit2D>();
        private Vector2 _cursorOffset = Vector2.zero;
        private CursorMode _cursorMode = CursorMode.Auto;
        private List<CombatEntityData> _alowedCombatEntityTargets;
        private Action<CombatEntityData> _onTargetApproved;
        private bool _isTargetTracking;
        private bool _isEntityTracked;
        private float _startTouchingTime;

        /// <summary>
        /// Only toggles the per-frame tracking flag. The targets, callback and selection are left
        /// as they are.
        /// </summary>
        public void BlockInputTracking(bool isBlocked)
        {
            _isTargetTracking = !isBlocked;
        }

        public virtual void StopTracking()
        {
            _isTargetTracking = false;
            _alowedCombatEntityTargets = null;
            _destinationCombatEntity = null;
            _effectValue = -1;
        }

        /// <summary>
        /// The callback is kept until one approval consumes it. The effect value defaults to -1.
        /// </summary>
        public virtual void StartTracking(KindID kindId, string combatEntityIndex, List<CombatEntityData> targets, Action<CombatEntityData> onTargetSelected, int effectValue = -1)
        {
            WriteLog("StartTracking");
            _sourceCombatEntity = _combatFsm.CombatData.CombatEntityForId(combatEntityIndex);
            SetTargetCursor(CursorTexture);
            _alowedCombatEntityTargets = targets;
            _onTargetApproved = onTargetSelected;
            _isTargetTracking = true;
            _effectValue = effectValue;
        }

        protected void SetTargetCursor(Texture2D cursorTexture)
        {
            // Puts the cursor hotspot at the texture centre. For example, a 32×32 texture gets the
            // hotspot (16, 16).
            _cursorOffset = new Vector2(cursorTexture.width / 2f, cursorTexture.height / 2f);
            Cursor.SetCursor(cursorTexture, _cursorOffset, _cursorMode);
        }

        private void DetectEntitiesByMousePosition()
        {
            Vector3 mousePosition = Input.mousePosition;
            // ScreenToWorldPoint reads z as the distance from the camera, so the point is taken 10
            // units in front of it.
            mousePosition.z = 10;

            s_raycastHitsHelper.Clear();

            var pointOnTheScreen = Camera.main.ScreenToWorldPoint(mousePosition);

            // A zero direction makes RaycastAll test only the point under the cursor. Anything on
            // the excluded layer there stops detection.
            int layerMask = 1 << LayerMask.NameToLayer(ExcludedLayerName);
            RaycastHit2D[] excludedRaycastHits = Physics2D.RaycastAll(pointOnTheScreen, Vector2.zero, 30f, layerMask);
            if (excludedRaycastHits.Length > 0)
            {
                return;
            }

            layerMask = 1 << LayerMask.NameToLayer(EntityLayerName);
            // Only hits whose transform has a UI_CombatEntity are kept. Any other collider on the
            // entity layer is ignored.
            RaycastHit2D[] raycastHits = Physics2D.RaycastAll(pointOnTheScreen, Vector2.zero, 30f, layerMask);

            for (int i = 0; i < raycastHits.Length; i++)
            {
                if (raycastHits[i].transform.GetComponent<UI_CombatEntity>())
                {
                    s_raycastHitsHelper.Add(raycastHits[i]);
                }
            }
        }

        /// <summary>
        /// Sorts in ascending order of each collider's bottom edge, computed as bounds centre y
        /// minus half the collider size. Colliders that are not boxes use the transform's y.
        /// </summary>
        private void SortDetectedEntitiesByYPosition()
        {
            s_raycastHitsHelper.Sort((raycastHit1, raycastHit2) =>
            {
                float pos1 = 0;
                float pos2 = 0;

                BoxCollider2D boxCollider1 = raycastHit1.collider as BoxCollider2D;
                if (boxCollider1 != null)
                {
                    pos1 = boxCollider1.bounds.center.y - boxCollider1.size.y / 2;
                }
                else
                {
                    pos1 = raycastHit1.transform.position.y;
                }

                BoxCollider2D boxCollider2 = raycastHit2.collider as BoxCollider2D;
                if (boxCollider2 != null)
                {
                    pos2 = boxCollider2.bounds.center.y - boxCollider2.size.y / 2;
                }
                else
                {
                    pos2 = raycastHit2.transform.position.y;
                }

                return pos1.CompareTo(pos2);
            });
        }

        protected void WriteLog(string message)
        {
        }

        /// <summary>
        /// While tracking, a click with a target already selected approves it before any new
        /// detection runs. In every other case, the hovered entity is re-evaluated each frame.
        /// </summary>
        public void Update()
        {
            if (_isTargetTracking)
            {
                WriteLog("IsTracking");
                if (Input.GetMouseButtonDown(0) && _destinationCombatEntity != null)
                {
                    ApproveTarget();
                    return;
                }

                DetectEntitiesByMousePosition();

                if (s_raycastHitsHelper.Count == 0)
                {
                    MouseNotOnEntity();
                    return;
                }

                // Every entry in the list has a UI_CombatEntity, so the loop below selects the
                // lowest-sorted hit.
                SortDetectedEntitiesByYPosition();

                UI_CombatEntity combatEntityView = null;
                for (int i = 0; i < s_raycastHitsHelper.Count(); i++)
                {
                    combatEntityView = s_raycastHitsHelper[i].transform.GetComponent<UI_CombatEntity>();
                    if (combatEntityView != null)
                    {
                        OnEntityMouseOver(combatEntityView);
                        return;
                    }
                }

                if (combatEntityView == null)
                {
                    MouseNotOnEntity();
                }
            }
        }

        protected virtual void ChooseTarget()
        {
            _isTargetTracking = false;
        }

        /// <summary>
        /// Clears the source entity and restores the game cursor. Overrides that need the source
        /// must do their work before calling this.
        /// </summary>
        public virtual void ClearDataBeforeTargetApproved()
        {
            _isTargetTracking = false;
            _sourceCombatEntity = null;
            _hbdResourceManager.SetGameCursor();
        }

        /// <summary>
        /// The callback receives the destination before it is cleared. Setting it to null means
        /// repeated approvals do not invoke it twice.
        /// </summary>
        protected virtual void ApproveTarget()
        {
            ClearDataBeforeTargetApproved();
            if (_onTargetApproved != null)
            {
                _onTargetApproved(_destinationCombatEntity);
                _onTargetApproved = null;
            }
            _destinationCombatEntity = null;
        }

        /// <summary>
        /// Resumes tracking so the player can pick again.
        /// </summary>
        protected virtual void DeclineTarget()
        {
            _isTargetTracking = true;
            _destinationCombatEntity = null;
        }

        /// <summary>
        /// Does nothing when nothing is selected. This keeps the deselect and hide hooks from
        /// running on every frame the cursor is over empty space.
        /// </summary>
        private void MouseNotOnEntity()
        {
            if (_destinationCombatEntity == null)
            {
                return;
            }

            DeselectTarget();
            HideTargetInformation();
        }

        protected virtual void HideTargetInformation()
        {

        }

        /// <summary>
        /// Ignores entities with no combat data, the entity already selected, and entities outside
        /// the allowed targets.
        /// </summary>
        public void OnEntityMouseOver(UI_CombatEntity destinationCombatEntityView)
        {
            string combatEntityID = _uiCombatBoardView.GetCombatEntityIDByView(destinationCombatEntityView);
            CombatEntityData combatEntityData = _combatFsm.CombatData.CombatEntityForId(combatEntityID);

            if (combatEntityData == null
                || (_destinationCombatEntity != null && _destinationCombatEntity.ID == combatEntityData.ID)
                || !_alowedCombatEntityTargets.Contains(combatEntityData))
            {
                return;
            }

            SelectTarget(combatEntityData, destinationCombatEntityView);
        }

        public virtual void SelectTarget(CombatEntityData targretCombatEntityData, UI_CombatEntity destinationCombatEntityView)
        {
            // Deselects first so subclass cleanup runs for the old target before the new one is
            // set.
            if (_destinationCombatEntity != null)
            {
                DeselectTarget();
            }

            _destinationCombatEntity = targretCombatEntityData;

            SetTargetCursor(CursorOnTargetTexture);

            SetTargetInformation(targretCombatEntityData, destinationCombatEntityView);
            if (OnTargetDetected != null)
            {
                OnTargetDetected(targretCombatEntityData);
            }
        }

        protected virtual void SetTargetInformation(CombatEntityData targretCombatEntityData, UI_CombatEntity targetCombatEntityView)
        {

        }

        /// <summary>
        /// Places the informer a third of the collider height above the entity's centre, then moves
        /// it back inside the camera's visible area.
        /// </summary>
        protected void SetTargetInformerPosition(UI_CombatEntity targetCombatEntityView, RectTransform targetInformer)
        {
            Vector3 targetCenter = GetCenterOfCombatEntity(targetCombatEntityView);
            targetInformer.position = new Vector3(targetCenter.x, targetCenter.y + targetCombatEntityView.BoxCollider.size.y/3, targetCenter.z);

            Vector3[] v = new Vector3[4];
            targetInformer.GetWorldCorners(v);
            // Corners come in the order bottom-left, top-left, top-right, bottom-right. So
            // horizontalSize holds half the world height, verticalSize half the world width, and
            // offset a third of horizontalSize.
            float horizontalSize = (v[1].y - v[0].y) / 2;
            float verticalSize = (v[2].x - v[1].x) / 2;
            float offset = horizontalSize / 3;

            Vector3 screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f));
            Vector3 origin = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));

            // For example, half width 2, half height 1.5 (so offset 0.5) and a screen right edge
            // at 10 move the centre x to 7.5.
            if (v[2].x > screenSize.x)
            {
                targetInformer.position = new Vector3(screenSize.x - verticalSize - offset, targetInformer.position.y);
            }
            else if (v[1].x < origin.x)
            {
                targetInformer.position = new Vector3(origin.x + verticalSize + offset, targetInformer.position.y);
            }

            if (v[2].y > screenSize.y)
            {
                targetInformer.position = new Vector3(targetInformer.position.x, screenSize.y - horizontalSize - offset);
            }
            else if (v[1].y < origin.y)
            {
                targetInformer.position = new Vector3(targetInformer.position.x, origin.y + horizontalSize + offset);
            }
        }

        /// <summary>
        /// Applies the collider offset, scaled by lossyScale, to the transform position. z is
        /// always 0.
        /// </summary>
        protected Vector3 GetCenterOfCombatEntity(UI_CombatEntity combatEntityView)
        {
            return new Vector3(combatEntityView.transform.position.x + combatEntityView.BoxCollider.offset.x * combatEntityView.transform.lossyScale.x, combatEntityView.transform.position.y + combatEntityView.BoxCollider.offset.y * combatEntityView.transform.lossyScale.y, 0);
        }

        /// <summary>
        /// Restores the plain tracking cursor. Subclasses add their own visual cleanup on top.
        /// </summary>
        protected virtual void DeselectTarget()
        {
            _destinationCombatEntity = null;
            SetTargetCursor(CursorTexture);
        }
    }
}
