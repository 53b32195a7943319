/*
 * Displays one combat action as a card and recolours it for the enabled, disabled,
 * prepare-to-execute and execute states. The card holds condition and bonus descriptions in two
 * grid containers, special-effect icons, an optional temporary text and dice slots. RefreshView
 * stores the CombatActionViewData that ChangeToExecuteMode, SetActiveConditionsAndBonuses,
 * SetDiceSlotLabels and ShowTooltip later read without a null check, so it must run before them.
 * Condition widgets are pooled in _uiConditions and reused across refreshes. RefreshView and
 * SetActiveConditionsAndBonuses skip the same entries (those with empty descriptions), which keeps
 * their indexes aligned. Hovering toggles the skill tooltip only while the injected tooltip
 * controller reports tooltips as enabled.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.View.EntityView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    /// <summary>
    /// Relies on members inherited from ActionView such as _hbdResourceManager, _effectIconParent,
    /// _uiConditionDescriptionFactory and the effect description lists.
    /// </summary>
    public class UI_CombatActionView : ActionView, UnityEngine.EventSystems.IPointerEnterHandler,
        UnityEngine.EventSystems.IPointerExitHandler
    {
        #region Injects

        [Zenject.Inject]
        private UI_SkillTooltip _uiSkillTooltip;

        [Zenject.Inject]
        private UI_ActionToolTipsController _uiActionToolTipsController;
        
        #endregion Injects
        
        #region Properties

        [SerializeField]
        private RectTransform _headerContainer;
        
        [SerializeField]
        private Image _backgroundImage;     
        
        [SerializeField]
        private Image _highlightImage;      
        
        [SerializeField]
        private GridLayoutGroup _baseConditionContainer;      
        
        [SerializeField]
        private GridLayoutGroup _additionalConditionsContainer;

        /// <summary>
        /// This card's single dice-slot manager; its background is recoloured together with the
        /// card, and GetDiceSlotsManagers reports it.
        /// </summary>
        public UI_DiceActivationSlotsManager DiceActivationSlotsManager;
        
        [SerializeField]
        protected TextMeshProUGUI _temporatyDescription;

        /// <summary>
        /// Set by RefreshView and null until the first refresh; only ChangeToolTipVisibility checks
        /// for that.
        /// </summary>
        private CombatActionViewData _combatActionViewData;

        /// <summary>
        /// Pool of condition widgets: entries are created on demand, hidden when surplus and never
        /// destroyed.
        /// </summary>
        private List<UI_ConditionDescription> _uiConditions = new List<UI_ConditionDescription>();
        private bool _isAdditionalDescription;
        /// <summary>
        /// Remembered so SetActiveConditionsAndBonuses refreshes effect descriptions in the mode
        /// the card is currently in.
        /// </summary>
        private bool _isInExecuteMode;
        private List<LTDescr> _ltDescr = new List<LTDescr>();
        private List<GameObject> _specialIcons = new List<GameObject>();
        /// <summary>
        /// Starting highlight alpha in execute mode and the low end of the highlight pulse;
        /// _highlightAnimationMaxAlpha is the high end.
        /// </summary>
        private float _highlightAnimationMinAlpha = 0.2f;
        private float _highlightAnimationMaxAlpha = 0.6f;

        #endregion Properties

        /// <summary>
        /// Null or empty text hides the label. Otherwise the height grows by one 30-unit line per
        /// 16 characters, rounded up: 40 characters give ceil(2.5) = 3 lines, so the label is 90
        /// units high. The width is left unchanged.
        /// </summary>
        public void SetTemporarySpecialDescription(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                _temporatyDescription.gameObject.SetActive(false);
            }
            else
            {
                var descrRect = _temporatyDescription.transform as RectTransform;
                var textLength = description.Length;
                var resizeRate = Mathf.CeilToInt(textLength / 16f);
                var fontSize = 30;
                descrRect.sizeDelta = new Vector2(descrRect.sizeDelta.x, resizeRate * fontSize);
                _temporatyDescription.text = description;
                _temporatyDescription.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Execute mode tints the background and sets the highlight to the skill-icon colour at
        /// alpha 0.2. It shows dice slots only if the data allows them during animation, shows the
        /// condition effect descriptions and starts the pulsing tweens. Leaving execute mode
        /// restores the enabled look, shows the slots again, hides the descriptions and stops the
        /// tweens.
        /// </summary>
        public void ChangeToExecuteMode(bool isExecuteMode)
        {
            _isInExecuteMode = isExecuteMode;
            
            if (isExecuteMode)
            {
                var backbgroundColor = _hbdResourceManager.GetColor(HBDColorID.ActionExecute);
                var highlightColor = _hbdResourceManager.GetColor(HBDColorID.SkillIcon);
                var highLightColor_withAlpha = new Color(highlightColor.r, highlightColor.g, highlightColor.b,
                    _highlightAnimationMinAlpha);
                ChangeBackgroundLayout(backbgroundColor, highLightColor_withAlpha);
                DiceActivationSlotsManager.gameObject
                    .SetActive(_combatActionViewData.IsShowingDiceSlotsDuringAnimationAllowed);
                DiceActivationSlotsManager.tSlotsParent.gameObject
                    .SetActive(_combatActionViewData.IsShowingDiceSlotsDuringAnimationAllowed);
                RefreshEffectsDescriptions(
                    _combatActionViewData.ConditionViewDatas.Cast<EffectViewData>().ToList(), false, true);

                // Each call with true adds two more tweens; all recorded tweens are cancelled
                // together on the next call with false.
                AnimateEffectIconContainer(true);
            }
            else
            {
                EnableMode();
                DiceActivationSlotsManager.gameObject.SetActive(true);
                DiceActivationSlotsManager.tSlotsParent.gameObject.SetActive(true);
                HideEffectsDescription();
                AnimateEffectIconContainer(false);
            }
        }

        /// <summary>
        /// Scales the effect icon parent towards 1.1 over 1.5 seconds and pulses the highlight
        /// alpha from 0.2 to 0.6 over 2 seconds, both ping-ponging until cancelled.
        /// </summary>
        private void AnimateEffectIconContainer(bool isAnimating)
        {
            if (isAnimating)
            {
                // Each tween is recorded so it can be cancelled when execute mode ends; the list
                // is cleared once they are cancelled.
                _ltDescr.Add(LeanTween.scale(_effectIconParent.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 1.5f)
                    .setEase(LeanTweenType.easeSpring)
                    .setLoopPingPong());
                _ltDescr.Add(LeanTween
                    .alpha(_highlightImage.transform as RectTransform, _highlightAnimationMaxAlpha, 2)
                    .setFrom(_highlightAnimationMinAlpha)
                    .setEase(LeanTweenType.easeShake)
                    .setLoopPingPong());
            }
            else
            {
                for (int i = 0; i < _ltDescr.Count; i++)
                {
                    LeanTween.cancel(_ltDescr[i].uniqueId);
                }

                _ltDescr.Clear();

                gameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Every effect description on this card is set to font size 21 before the base refresh
        /// runs.
        /// </summary>
        protected override void RefreshEffectDescription(UI_BaseEffect effectDescription,
            EffectViewData effectViewData)
        {
            effectDescription.SetFontSize(21f);
            base.RefreshEffectDescription(effectDescription, effectViewData);
        }

        /// <summary>
        /// Uses ForceOpen without checking the tooltip controller setting and without picking a
        /// frame style.
        /// </summary>
        public void ShowTooltip()
        {
            _uiSkillTooltip.ForceOpen(_combatActionViewData, transform.position);
        }

        /// <summary>
        /// Replaces the labels on the stored view data only; nothing is redrawn here.
        /// </summary>
        public void SetDiceSlotLabels(List<string> newDiceSlotLabels)
        {
            _combatActionViewData.DiceSlotLabels = newDiceSlotLabels;
        }

        /// <summary>
        /// Sizes the dice-slot row, then grows the header and temporary description to fit it. The
        /// width counts the wider grid twice plus two spacings, and the difference in grid widths
        /// becomes padding: right padding when the base grid is wider, left otherwise. Example: 3
        /// conditions and 2 bonuses give a base width of 40 (one column) and an additional width of
        /// 80 (four items in two columns). The width is then slotsWidth + 160 + 10, with left
        /// padding 40.
        /// </summary>
        private void SetContainerSize(int nameLength, int conditionCount, int bonusCount,
            RequirementsEvaulationType requirementsEvaulationType)
        {
            var conditionSpacing = 5f;
            var slotsWidth = DiceActivationSlotsManager.GetSlotsWidth(requirementsEvaulationType);
            // With no conditions only bonuses count; otherwise it counts every condition after the
            // first plus all bonuses.
            var allConditions = (conditionCount - 1) < 0 ? bonusCount : (conditionCount - 1) + bonusCount;
            // The base grid is sized for at most one entry.
            var conditionSize = GetConditionSize((conditionCount > 0) ? 1 : 0, _baseConditionContainer);
            var allConditionSize = GetConditionSize(allConditions, _additionalConditionsContainer);
            var horizontalLayoutGroup = DiceActivationSlotsManager.GetComponent<HorizontalLayoutGroup>();
            horizontalLayoutGroup.spacing = conditionSpacing;
            var containerSize = Vector2.zero;
            // When both grids are the same size, no padding is changed.
            if (conditionSize == allConditionSize)
            {
                containerSize = new Vector2(slotsWidth + (conditionSize.x * 2) + (conditionSpacing * 2),
                    conditionSize.y);
            }
            else if (conditionSize.x > allConditionSize.x)
            {
                containerSize = new Vector2(slotsWidth + (conditionSize.x * 2) + (conditionSpacing * 2),
                    conditionSize.y);
                horizontalLayoutGroup.padding.right = Mathf.FloorToInt(conditionSize.x - allConditionSize.x);
            }
            else if (allConditionSize.x > conditionSize.x)
            {
                containerSize = new Vector2(slotsWidth + (allConditionSize.x * 2) + (conditionSpacing * 2),
                    conditionSize.y);
                horizontalLayoutGroup.padding.left = Mathf.FloorToInt(allConditionSize.x - conditionSize.x);
            }

            DiceActivationSlotsManager.SetContainersSize(containerSize, new Vector2(slotsWidth, conditionSize.y));
            // The description and header only ever grow here; the description takes the whole
            // container size, height included.
            if (containerSize.x > _temporatyDescription.rectTransform.sizeDelta.x)
            {
                _temporatyDescription.rectTransform.sizeDelta = containerSize;
            }

            // Header width is estimated at 11 units per name character, so a 20-character name
            // needs 220.
            var sizeByName = nameLength * 11;
            var finalWidth = Mathf.Max(containerSize.x, sizeByName);
            if (finalWidth > _headerContainer.sizeDelta.x)
            {
                _headerContainer.sizeDelta = new Vector2(finalWidth, _headerContainer.sizeDelta.y);
            }
        }

        /// <summary>
        /// Runs before any data is set, so ChangeToolTipVisibility(false) can only hide the tooltip
        /// here.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _temporatyDescription.gameObject.SetActive(false);
            ChangeToolTipVisibility(false);
            EnableMode();
            HideEffectsDescription();
        }

        public override void RefreshView(CombatActionViewData combatActionViewData)
        {
            _combatActionViewData = combatActionViewData;
            // Containers are hidden when they have nothing to show and shown again otherwise.
            if (!IsAnyConditionDescriptionExists(combatActionViewData))
            {
                _baseConditionContainer.gameObject.SetActive(false);
            }
            else
            {
                _baseConditionContainer.gameObject.SetActive(true);
            }

            // The first condition always goes to the base grid, so the additional grid is needed
            // only for bonuses or a second condition.
            if (!IsAnyBonusDescriptionExists(combatActionViewData) && ConditionDescriptionCount(combatActionViewData) < 2)
            {
                _additionalConditionsContainer.gameObject.SetActive(false);
            }
            else
            {
                _additionalConditionsContainer.gameObject.SetActive(true);
            }

            var uiConditionIndex = 0;
            for (int i = 0; i < combatActionViewData.ConditionViewDatas.Count; i++)
            {
                if (string.IsNullOrEmpty(combatActionViewData.ConditionViewDatas[i].ConditionDescription))
                    continue;
                // A widget is created only when the pool is exhausted. The very first one goes
                // into the base grid unless it is a bonus; later ones and every bonus go into the
                // additional grid. Existing widgets are never reparented, so each keeps the grid
                // it was created in.
                if (uiConditionIndex >= _uiConditions.Count)
                {
                    if (combatActionViewData.ConditionViewDatas[i].ConditionType != ConditionType.Bonus)
                    {
                        var uiConditionObject =
                            _uiConditionDescriptionFactory.Create(
                                _uiConditions.Count == 0
                                    ? _baseConditionContainer.transform
                                    : _additionalConditionsContainer.transform);
                        var uiCondition = uiConditionObject.GetComponentInChildren<UI_ConditionDescription>();
                        _uiConditions.Add(uiCondition);
                    }
                    else
                    {
                        var uiConditionObject =
                            _uiConditionDescriptionFactory.Create(_additionalConditionsContainer
                                .transform);
                        var uiCondition = uiConditionObject.GetComponentInChildren<UI_ConditionDescription>();
                        _uiConditions.Add(uiCondition);
                    }
                }

                _uiConditions[uiConditionIndex].gameObject.SetActive(true);

                _uiConditions[uiConditionIndex].RefreshView(combatActionViewData.ConditionViewDatas[i]);

                uiConditionIndex++;
            }

            // Surplus widgets left over from a longer earlier list are hidden, not destroyed.
            if (_uiConditions.Count > uiConditionIndex)
            {
                for (int i = uiConditionIndex; i < _uiConditions.Count; i++)
                {
                    _uiConditions[i].gameObject.SetActive(false);
                }
            }

            // Icons from the previous refresh are removed, then one icon object is added per
            // special effect.
            for (int i = 0; i < _specialIcons.Count; i++)
            {
                Destroy(_specialIcons[i]);
            }

            _specialIcons.Clear();
            for (int i = 0; i < combatActionViewData.SpecialEffectViewData.Count; i++)
            {
                SetConditionSpecialIcon(combatActionViewData.SpecialEffectViewData[i].Icon);
            }

            // Sizing runs after the widgets and icons are in place, and the base refresh runs
            // last.
            SetContainerSize(combatActionViewData.Name.Length, ConditionDescriptionCount(combatActionViewData),
                BonusDescriptionCount(combatActionViewData), combatActionViewData.RequirementsEvaulationType);

            base.RefreshView(combatActionViewData);
        }

        /// <summary>
        /// Builds a bare Image object at unit scale under the base grid, keeping the sprite's
        /// aspect; the next RefreshView destroys it.
        /// </summary>
        private void SetConditionSpecialIcon(Sprite icon)
        {
            var specialObject = new GameObject("SpecialIcon");
            _specialIcons.Add(specialObject);
            specialObject.transform.SetParent(_baseConditionContainer.transform);
            specialObject.transform.localScale = Vector3.one;
            var image = specialObject.AddComponent<Image>();
            image.sprite = icon;
            image.preserveAspect = true;
        }

        /// <summary>
        /// Also configures the grid with 35-unit cells, 5-unit spacing and 5-unit right padding.
        /// Items fill two rows, so columns = ceil(count / 2) and width = columns × 40, while height
        /// is always 2 × 35 + 3 × 5 = 85. Zero items give a width of 0.
        /// </summary>
        private Vector2 GetConditionSize(int conditionCount, GridLayoutGroup conditionContainer)
        {
            var conditionSize = 35;
            var conditionSpacing = 5f;

            var conditionSizeAsFloat = (float) conditionSize;

            conditionContainer.spacing = new Vector2(conditionSpacing, conditionSpacing);
            conditionContainer.cellSize = new Vector2(conditionSizeAsFloat, conditionSizeAsFloat);
            conditionContainer.padding.right = (int) conditionSpacing;

            var finalColumn = Mathf.CeilToInt(conditionCount / 2f);
            var finalRow = 2;

            return new Vector2(finalColumn * conditionSizeAsFloat + finalColumn * conditionSpacing,
                finalRow * conditionSizeAsFloat + (finalRow + 1) * conditionSpacing);
        }

        /// <summary>
        /// Clears the caller's list and adds this card's single manager; the method is virtual so
        /// derived cards can report more managers.
        /// </summary>
        public virtual void GetDiceSlotsManagers(List<UI_DiceActivationSlotsManager> diceActivationSlotsManagers)
        {
            diceActivationSlotsManagers.Clear();
            diceActivationSlotsManagers.Add(DiceActivationSlotsManager);
        }

        /// <summary>
        /// The state that Initialize and leaving execute mode return to.
        /// </summary>
        public void EnableMode()
        {
            ChangeBackgroundLayout(Color.white, new Color32(0, 0, 0, 0));
        }

        public void DisableMode()
        {
            ChangeBackgroundLayout(_hbdResourceManager.GetColor(HBDColorID.ActionDisabledBackground),
                _hbdResourceManager.GetColor(HBDColorID.ActionDisabled));
        }

        public void PrepareToExecuteMode()
        {
            ChangeBackgroundLayout(
                _hbdResourceManager.GetColor(HBDColorID.ActionPrepareToExecuteBackground),
                _hbdResourceManager.GetColor(HBDColorID.ActionPrepareToExecute));
        }

        /// <summary>
        /// Every mode change goes through here, so the dice-slot background always gets the card's
        /// background colour via the overridable ChangeModeDiceActivationSlotsManager.
        /// </summary>
        private void ChangeBackgroundLayout(Color backgroundColor, Color highlightColor)
        {
            _backgroundImage.color = backgroundColor;
            _highlightImage.color = highlightColor;
            ChangeModeDiceActivationSlotsManager(backgroundColor);
        }

        /// <summary>
        /// Hides both the regular and the special effect descriptions but leaves the lists intact.
        /// </summary>
        private void HideEffectsDescription()
        {
            for (int i = 0; i < _effectsDescription.Count; i++)
            {
                _effectsDescription[i].Hide();
            }

            for (int i = 0; i < _specialEffectsDescription.Count; i++)
            {
                _specialEffectsDescription[i].Hide();
            }
        }

        /// <summary>
        /// Writes IsFulFilled onto the stored condition data, looking up ConditionIndex in the
        /// bonus list for bonuses and in the condition list otherwise. For example, a bonus with
        /// index 2 is fulfilled when fulfilledBonuses contains 2. The skip for empty descriptions
        /// matches RefreshView, so the counter lines up with the pooled widgets, which requires
        /// RefreshView to have run on the same data.
        /// </summary>
        public void SetActiveConditionsAndBonuses(List<int> fulfilledConditions, List<int> fulfilledBonuses)
        {
            var uiConditionIterator = 0;
            for (int i = 0; i < _combatActionViewData.ConditionViewDatas.Count; i++)
            {
                var conditionToChange = _combatActionViewData.ConditionViewDatas[i];
                if (string.IsNullOrEmpty(conditionToChange.ConditionDescription))
                    continue;
                var index = conditionToChange.ConditionIndex;
                conditionToChange.IsFulFilled = conditionToChange.ConditionType == ConditionType.Bonus
                    ? fulfilledBonuses.Contains(index)
                    : fulfilledConditions.Contains(index);
                _uiConditions[uiConditionIterator].RefreshView(conditionToChange);
                uiConditionIterator++;
            }

            // Passes the remembered execute flag so the descriptions keep the current mode's look.
            RefreshEffectsDescriptions(_combatActionViewData.ConditionViewDatas.Cast<EffectViewData>().ToList(), false,
                _isInExecuteMode);
        }

        protected virtual void ChangeModeDiceActivationSlotsManager(Color color)
        {
            DiceActivationSlotsManager.BackgroundImage.color = color;
        }

        /// <summary>
        /// Showing needs stored data; without it, or when hiding, the tooltip is hidden. The frame
        /// style is picked from IsSeduceMode before the tooltip opens at this card's position.
        /// </summary>
        public void ChangeToolTipVisibility(bool isVisible)
        {
            if (isVisible && _combatActionViewData != null)
            {
                if (IsSeduceMode)
                {
                    _uiSkillTooltip.FrameSeduceMode();
                }
                else
                {
                    _uiSkillTooltip.FrameStandardMode();
                }

                _uiSkillTooltip.Open(_combatActionViewData, transform.position);
            }
            else
            {
                _uiSkillTooltip.Hide();
            }
        }

        /// <summary>
        /// Enter and exit do nothing while the tooltip controller has tooltips turned off.
        /// </summary>
        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_uiActionToolTipsController.IsToolTipEnabled)
            {
                ChangeToolTipVisibility(true);
            }
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_uiActionToolTipsController.IsToolTipEnabled)
            {
                ChangeToolTipVisibility(false);
            }
        }
    }
}
