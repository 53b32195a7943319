/*
 * Adds attack lines to the shared targeting flow: each attacking entity gets its own animated
 * line, end pointer and damage informer. Those objects are created once and reused across later
 * targeting rounds. Lookups for the current entry match the base's source entity by reference, and
 * StartTracking relinks an entry by ID when the source object is a new one. Approved targets keep
 * their line and informer visible while other attackers choose, until StopTracking resets every
 * entry.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Salvo
{
    /// <summary>
    /// Holds everything drawn for one attacking entity. DestinationCombatEntity is set only on
    /// approval, and IsApproved stays true until StopTracking.
    /// </summary>
    public class TargetPointerData
    {
        public SineRoad Raod;
        public CombatEntityData SouceCombatEntity;
        public CombatEntityData DestinationCombatEntity;
        public SpriteRenderer Pointer;
        public UI_AttackInformation AttackInformation;
        public bool IsApproved;

        public TargetPointerData(
            UI_AttackInformation newAttackInformation,
            SineRoad newRaod,  
            SpriteRenderer newPointer, 
            CombatEntityData newSouceCombatEntity)
        {
            AttackInformation = newAttackInformation;
            Raod = newRaod;
            Pointer = newPointer;
            SouceCombatEntity = newSouceCombatEntity;
        }
    }

    public class UI_AttackTargetDetector : UI_BasicTargetDetector
    {
        public GameObject RoadPrefab;
        public Sprite PointerTrackGraphic;
        public Sprite PointerOnSelectedTargetGraphic;
        public Texture2D CursorOnDetectedTargetTexture;

        [Inject]
        private UI_AttackInformationFactory _uiAttackInformationFactory;

        private List<TargetPointerData> _targetPointerDatas = new List<TargetPointerData>();
        private bool _isLineAnimationCompleted = false;
        private bool _isDuringChoosingTarget = false;
        private bool _isChooseAndApproveTargetBlocked = false;

        /// <summary>
        /// Returns null when no entry belongs to the current source. Otherwise it returns the
        /// matching entry's line.
        /// </summary>
        private SineRoad _currentRoad
        {
            get
            {
                var targetPointerDatas = _targetPointerDatas.Find((x) => x.SouceCombatEntity == _sourceCombatEntity);
                if (targetPointerDatas == null)
                {
                    return null;
                }

                return _currentTargetPointerData.Raod;
            }
        }

        /// <summary>
        /// Uses reference equality on the source. After the base clears _sourceCombatEntity, this
        /// finds no entry unless an entry's own source is null.
        /// </summary>
        private TargetPointerData _currentTargetPointerData
        {
            get
            {
                return _targetPointerDatas.Find((x) => x.SouceCombatEntity == _sourceCombatEntity);
            }
        }

        /// <summary>
        /// Matches by ID, so it still finds an entry whose stored source object has been replaced.
        /// </summary>
        public TargetPointerData FindTargetPointerDataForCombatEntityId(string combatEntityId)
        {
            return _targetPointerDatas.Find((x) => x.SouceCombatEntity.ID == combatEntityId);
        }

        /// <summary>
        /// While blocked, ChooseTarget and ApproveTarget return without doing anything. Declining
        /// and hovering still work.
        /// </summary>
        public void BlockChooseAndApproveTarget(bool isBlocked)
        {
            _isChooseAndApproveTargetBlocked = isBlocked;
        }

        /// <summary>
        /// Resets every entry, not just the current one, but keeps the objects so later rounds can
        /// reuse them.
        /// </summary>
        public override void StopTracking()
        {
            base.StopTracking();
            for (int i = 0; i < _targetPointerDatas.Count; i++)
            {
                _targetPointerDatas[i].Raod.StopLineAnimation();
                _targetPointerDatas[i].Raod.ClearPoints();
                _targetPointerDatas[i].Pointer.enabled = false;
                _targetPointerDatas[i].DestinationCombatEntity = null;
                _targetPointerDatas[i].AttackInformation.Close();
                _targetPointerDatas[i].IsApproved = false;
            }
        }

        public override void StartTracking(KindID kindId, string combatEntityIndex, List<CombatEntityData> targets, Action<CombatEntityData> onTargetSelected, int effectValue = -1)
        {
            _isDuringChoosingTarget = true;
            base.StartTracking(kindId, combatEntityIndex, targets, onTargetSelected, effectValue);
            // No reference match can mean either a new attacker or a new data object for a known
            // one. A match by ID keeps the existing line and informer, and only updates the stored
            // reference.
            if (_currentTargetPointerData == null)
            {
                int combatEntityDataIndex = _targetPointerDatas.FindIndex((x) => x.SouceCombatEntity.ID == _sourceCombatEntity.ID);
                if (combatEntityDataIndex != -1)
                {
                    _targetPointerDatas[combatEntityDataIndex].SouceCombatEntity = _sourceCombatEntity;
                }
                else
                {
                    ComposeTargetPointer(_sourceCombatEntity);
                }
            }

            // From here on an entry for the current source must exist, because both branches above
            // guarantee it.
            _currentTargetPointerData.Pointer.sprite = PointerTrackGraphic;
            // Keeps the pointer at the growing tip of the line. ClearDataBeforeTargetApproved
            // removes this handler again.
            _currentRoad.OnLineAnimationStep += OnLineAnimationStep;
            ShowAttackInformationForAllTargets();
        }

        /// <summary>
        /// Creates one line from the prefab, a disabled sprite pointer on the line's sorting layer,
        /// and an informer from the factory. The pointer and informer are parented under the line,
        /// and the new entry is stored for reuse.
        /// </summary>
        private TargetPointerData ComposeTargetPointer(CombatEntityData sourceCombatEntity)
        {
            GameObject roadGameObject = Instantiate(RoadPrefab, this.transform);
            SineRoad road = roadGameObject.GetComponent<SineRoad>();
            var roadLineRenderer = road.GetComponent<LineRenderer>();
            road.Initialize();

            GameObject pointerGameObject = new GameObject("Pointer");
            pointerGameObject.transform.SetParent(road.transform);

            SpriteRenderer pointer = pointerGameObject.AddComponent<SpriteRenderer>();
            pointer.sortingLayerName = roadLineRenderer.sortingLayerName;
            pointer.enabled = false;

            
            GameObject attackInformationGameObject = _uiAttackInformationFactory.Create(transform);
            attackInformationGameObject.transform.SetParent(road.transform);
            UI_AttackInformation attackInformation = attackInformationGameObject.GetComponent<UI_AttackInformation>();
            
            TargetPointerData data = new TargetPointerData(attackInformation, road, pointer, sourceCombatEntity);
            _targetPointerDatas.Add(data);
            return data;
        }

        private void OnLineAnimationStep(Vector3 lastPointPosition)
        {
            _currentTargetPointerData.Pointer.transform.position = lastPointPosition;
        }

        /// <summary>
        /// Starts the hold-to-confirm progress on this attacker's informer. A completed hold calls
        /// ApproveTarget, and an early release calls DeclineTarget.
        /// </summary>
        protected override void ChooseTarget()
        {
            if (_isChooseAndApproveTargetBlocked)
            {
                return;
            }
            _currentTargetPointerData.AttackInformation.ShowAcceptProgression(ApproveTarget, DeclineTarget, WriteLog);
            base.ChooseTarget();
        }

        protected override void DeclineTarget()
        {
            base.DeclineTarget();
            DeselectTarget();
            HideTargetInformation();
        }

        /// <summary>
        /// Runs before the base clears _sourceCombatEntity, so every current-entry lookup here
        /// still resolves. If the line is still animating, it is drawn in full at once and the
        /// pointer is moved to its end.
        /// </summary>
        public override void ClearDataBeforeTargetApproved()
        {
            _isDuringChoosingTarget = false;
            if (!_isLineAnimationCompleted)
            {
                _currentRoad.ResetAndDrawImmediately();
                _currentTargetPointerData.Pointer.transform.position = _currentRoad.GetLastPointPosition();
                _isLineAnimationCompleted = true;
            }
            // Recording the destination makes this entry count as active for
            // ShowAttackInformationForAllTargets.
            _currentTargetPointerData.DestinationCombatEntity = _destinationCombatEntity;

            _currentTargetPointerData.Pointer.sprite = PointerOnSelectedTargetGraphic;
            _currentTargetPointerData.Pointer.enabled = true;
            _currentTargetPointerData.IsApproved = true;
            _currentRoad.OnLineAnimationStep -= OnLineAnimationStep;
            // Resets the flag for the next attacker, which starts with an unfinished line.
            _isLineAnimationCompleted = false;
            // _isDuringChoosingTarget is already false at this point, so every informer reopens
            // with its undo button hidden.
            ShowAttackInformationForAllTargets();
            // Must come last, because the base nulls the source entity that all the lookups above
            // depend on.
            base.ClearDataBeforeTargetApproved();
        }

        protected override void ApproveTarget()
        {
            if (_isChooseAndApproveTargetBlocked)
            {
                return;
            }
            base.ApproveTarget();
        }

        /// <summary>
        /// Closes only the current informer, then reopens those of entries that have a destination.
        /// Approved attacks stay labelled.
        /// </summary>
        protected override void HideTargetInformation()
        {
            _currentTargetPointerData.AttackInformation.Close();
            ShowAttackInformationForAllTargets();
        }

        private void ShowAttackInformationForAllTargets()
        {
            List<TargetPointerData> activeField = _targetPointerDatas.FindAll((x) => x.DestinationCombatEntity != null);
            for (int i = 0; i < activeField.Count; i++)
            {
                // Uses the parameterless Open, so each informer keeps the text it was given
                // earlier. The undo button shows only for approved entries while a target is being
                // chosen.
                activeField[i].AttackInformation.Open(activeField[i].IsApproved && _isDuringChoosingTarget);
            }
        }

        public override void SelectTarget(CombatEntityData targretCombatEntityData, UI_CombatEntity destinationCombatEntityView)
        {
            base.SelectTarget(targretCombatEntityData, destinationCombatEntityView);

            var sourceCombatEntityView = _uiCombatBoardView.CombatEntityView(_sourceCombatEntity.ID);
            // Draws from the attacker's collider centre to the hovered target's collider centre.
            // OnRouteCompleted runs when the animation ends.
            _currentRoad.DrawAndAnimate(GetCenterOfCombatEntity(sourceCombatEntityView), GetCenterOfCombatEntity(destinationCombatEntityView), this.OnRouteCompleted);
            _currentTargetPointerData.Pointer.enabled = true;
        }

        protected override void SetTargetInformation(CombatEntityData targretCombatEntityData, UI_CombatEntity targetCombatEntityView)
        {
            base.SetTargetInformation(targretCombatEntityData, targetCombatEntityView);

            if (_destinationCombatEntity != null)
            {
                ShowAttackInformationForAllTargets();
            }

            // Closes every informer already placed over this target, including the current
            // attacker's own. The current one is reopened below, so only one label covers the
            // entity.
            List<TargetPointerData> dataForSelectdTarget = _targetPointerDatas.FindAll((x) => x.DestinationCombatEntity == targretCombatEntityData);

            for (int i = 0; i < dataForSelectdTarget.Count; i++)
            {
                dataForSelectdTarget[i].AttackInformation.Close();
            }

            int salvoDamageValue = 0;

            // _effectValue defaults to -1, meaning an ordinary salvo, so the damage comes from the
            // combat rules. Any other value is passed to the informer as an effect, and the salvo
            // value stays 0.
            if (_effectValue < 0)
            {
                salvoDamageValue = _combatFsm.CombatRules.GetSalvoDamage(targretCombatEntityData, _sourceCombatEntity, _combatFsm.CombatData);
            }

            SetTargetInformerPosition(targetCombatEntityView, _currentTargetPointerData.AttackInformation.transform as RectTransform);
            _currentTargetPointerData.AttackInformation.Open(_effectValue, salvoDamageValue, targretCombatEntityData.Defence(), _currentTargetPointerData.IsApproved && _isDuringChoosingTarget);
        }

        /// <summary>
        /// Clears the drawn line and restores the tracking sprite, leaving the entry ready for the
        /// next hover.
        /// </summary>
        protected override void DeselectTarget()
        {
            base.DeselectTarget();
            _currentRoad.StopLineAnimation();
            _currentRoad.ClearPoints();
            _currentTargetPointerData.Pointer.enabled = false;
            _currentTargetPointerData.Pointer.sprite = PointerTrackGraphic;
            _isLineAnimationCompleted = false;
        }

        /// <summary>
        /// Hides the pointer once the line has finished drawing, and records that no instant redraw
        /// is needed on approval.
        /// </summary>
        private void OnRouteCompleted()
        {
            _currentTargetPointerData.Pointer.enabled = false;
            _isLineAnimationCompleted = true;
        }
    }
}
