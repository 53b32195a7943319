/*
 * Shows the tooltip for a combat action: its description, effect and condition texts, and one
 * label per dice slot. Opening first moves the renderer far off-screen. A coroutine then toggles
 * the renderer across two frame ends, places it at the requested position and clamps it inside the
 * canvas with a 10 unit margin. While showing is disallowed, Open and Hide do nothing; ForceOpen
 * and ForceHide still work. Dice slot labels come from a pool that grows as needed and is never
 * shrunk.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.EntityView;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat {
    public class UI_SkillTooltip : ActionView {
        [SerializeField] private RectTransform _canvas;
        [SerializeField] private GameObject _diceSlotPreviewPrefab;
        [SerializeField] private Transform _diceSlotPreviewParent;
        [SerializeField] protected TextMeshProUGUI _description;
        private List<TextContainer> _diceSlotPreviews = new List<TextContainer>();
        /// <summary>
        /// When false, Open is ignored and Hide is a no-op; the tooltip can then be shown only
        /// through ForceOpen.
        /// </summary>
        private bool _isShowAllowed = true;

        public void Start() {
            Initialize();
            Hide();
        }

        public override void Hide() {
            // Hide respects the flag, so callers that must close the tooltip regardless use
            // ForceHide.
            if(!_isShowAllowed) return;

            StopAllCoroutines();
            base.Hide();
        }

        /// <summary>
        /// Any change of the flag also closes the tooltip at once.
        /// </summary>
        public void AllowShow(bool isShowAllowed) {
            _isShowAllowed = isShowAllowed;
            ForceHide();
        }

        public void ForceHide() {
            // Stops a positioning coroutine still in progress, so it cannot reactivate the
            // renderer after this hide.
            StopAllCoroutines();
            base.Hide();
        }

        public void ForceOpen(CombatActionViewData combatActionViewData, Vector3 position) {
            // Same as Open, but without the _isShowAllowed check.
            Positionate(position);
            RefreshView(combatActionViewData);
        }

        public void Open(CombatActionViewData combatActionViewData, Vector3 position) {
            if(!_isShowAllowed) return;

            Positionate(position);
            RefreshView(combatActionViewData);
        }

        private void Positionate(Vector3 position) {
            RectTransform rectTransform = _renderer.transform as RectTransform;
            // Parks the renderer at three times the canvas size, off-screen, until the coroutine
            // places it, so it is not seen at its old position.
            rectTransform.anchoredPosition = _canvas.sizeDelta * 3;

            StartCoroutine(Positionating(position));
        }

        /// <summary>
        /// The renderer is on, off and on again across two frame ends before it is moved, so the
        /// size PositionTooltip reads is the size after those frames.
        /// </summary>
        public IEnumerator Positionating(Vector3 position) {
            _renderer.SetActive(true);

            yield return new WaitForEndOfFrame();
            _renderer.SetActive(false);

            yield return new WaitForEndOfFrame();
            _renderer.SetActive(true);


            // Moves only x and y in world space and keeps the renderer's own z.
            _renderer.transform.position = new Vector3(position.x, position.y, _renderer.transform.position.z);

            PositionTooltip();
        }

        /// <summary>
        /// Clamps the anchored position so the whole tooltip stays inside this canvas. For a 1920
        /// wide canvas and a 400 wide tooltip, xMin is 210 and xMax is 1710, so an x of 1800
        /// becomes 1710. Each axis is clamped separately.
        /// </summary>
        private void PositionTooltip() {
            var renderTransform = _renderer.transform as RectTransform;
            var canvasTransform = this.transform as RectTransform;

            int margin = 10;
            float xMax = (canvasTransform.rect.width) - (renderTransform.sizeDelta.x/2) - margin;
            float xMin = (renderTransform.sizeDelta.x/2) + margin;
            float yMin = (renderTransform.sizeDelta.y/2) + margin;
            float yMax = (canvasTransform.rect.height) - (renderTransform.sizeDelta.y/2) - margin;

            float newX = renderTransform.anchoredPosition.x;
            float newY = renderTransform.anchoredPosition.y;

            if(renderTransform.anchoredPosition.x > xMax) {
                newX = xMax;
            }
            else if(renderTransform.anchoredPosition.x < xMin) {
                newX = xMin;
            }

            if((renderTransform.anchoredPosition.y > yMax)) {
                newY = yMax;
            }
            else if(renderTransform.anchoredPosition.y < yMin) {
                newY = yMin;
            }

            renderTransform.anchoredPosition = new Vector2(newX, newY);
        }

        public override void RefreshView(CombatActionViewData combatActionViewData) {
            // An empty or null description hides the text object instead of leaving a blank line.
            _description.gameObject.SetActive(!string.IsNullOrEmpty(combatActionViewData.Description));
            _description.text = combatActionViewData.Description;

            // Both lists are cast to the shared base type EffectViewData so one method can lay out
            // either kind.
            RefreshEffectsDescriptions(combatActionViewData.SpecialEffectViewData.Cast<EffectViewData>().ToList(), true, true);
            RefreshEffectsDescriptions(combatActionViewData.ConditionViewDatas.Cast<EffectViewData>().ToList(), false, true);

            RefreshDiceSlotPreviews(combatActionViewData.DiceSlotLabels);

            base.RefreshView(combatActionViewData);
        }

        private void RefreshDiceSlotPreviews(List<string> diceSlotLabels) {
            // Each missing preview is created on demand, so label i always has a preview at index
            // i.
            for(var i = 0; i < diceSlotLabels.Count; i++) {
                if(i >= _diceSlotPreviews.Count) {
                    CreateDiceSlotPreviews();
                }

                _diceSlotPreviews[i].Show();
                _diceSlotPreviews[i].SetText(diceSlotLabels[i]);
            }

            // Extra previews are hidden rather than destroyed, for reuse by later tooltips. For
            // example, 2 labels with 4 previews hides previews 2 and 3.
            if(diceSlotLabels.Count < _diceSlotPreviews.Count) {
                for(var i = diceSlotLabels.Count; i < _diceSlotPreviews.Count; i++) {
                    _diceSlotPreviews[i].Hide();
                }
            }
        }

        private void CreateDiceSlotPreviews() {
            GameObject diceLabelsGo = Instantiate(_diceSlotPreviewPrefab, _diceSlotPreviewParent);
            TextContainer diceLabelsTextContainer = diceLabelsGo.GetComponent<TextContainer>();
            _diceSlotPreviews.Add(diceLabelsTextContainer);
        }
    }
}
