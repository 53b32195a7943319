/*
 * Drives the UI card for one combat action: it shows the action name and a row of distinct effect
 * icons, and swaps the frame sprite between seduce and standard looks. It also keeps lists of
 * condition and special-effect description widgets that grow on demand and are reused. RefreshView
 * sets the name and icons, while subclasses use RefreshEffectsDescriptions and the count helpers
 * to fill in descriptions. Initialize must run after injection so that descriptions placed in the
 * inspector receive the factory; widgets created later are initialized as they are made. Extra
 * icons and widgets are hidden rather than destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.View.EntityView;
using TMPro;
using UnityEngine;
using Zenject;
using Image = UnityEngine.UI.Image;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class ActionView : MonoBehaviour
    {
        [Inject]
        protected UI_ConditionDescriptionFactory _uiConditionDescriptionFactory;

        [Inject]
        protected HBDResourceManager _hbdResourceManager;
        
        [SerializeField]
        protected GameObject _renderer;
        
        [SerializeField]
        private TextMeshProUGUI _actionName;
        
        [SerializeField]
        protected Transform _effectIconParent;
        
        [SerializeField]
        private GameObject _effectIconPrefab;
        
        [SerializeField]
        private Image _frameImage;

        [SerializeField]
        private GameObject _conditionDescriptionPrefab;
        
        [SerializeField]
        private GameObject _specialEffectPrefab;
        
        [SerializeField]
        private Transform _conditionDescriptionParent;

        [SerializeField]
        protected List<UI_EffectDescription> _effectsDescription = new List<UI_EffectDescription>();
        
        [SerializeField]
        protected List<UI_SpecialEffectDescription> _specialEffectsDescription = new List<UI_SpecialEffectDescription>();

        /// <summary>
        /// Icon images created so far, reused in order by SetEffectIcons; the list grows but never
        /// shrinks.
        /// </summary>
        private List<Image> _effectIconsImages = new List<Image>();

        /// <summary>
        /// Remembers which frame sprite was applied last; only the two Frame methods change it.
        /// </summary>
        private bool _isSeduceMode;

        public bool IsSeduceMode
        {
            get { return _isSeduceMode; }
        }
        
        /// <summary>
        /// Gives the injected factory to each description assigned in the inspector;
        /// CreateEffectDescription does the same for widgets made at runtime.
        /// </summary>
        public virtual void Initialize()
        {
            for (int i = 0; i < _effectsDescription.Count; i++)
            {
                _effectsDescription[i].Initialize(_uiConditionDescriptionFactory);
            }
        }

        public void Show()
        {
            _renderer.SetActive(true);
        }

        public virtual void Hide()
        {
            _renderer.SetActive(false);
        }

        public void FrameSeduceMode()
        {
            _isSeduceMode = true;
            _frameImage.sprite = _hbdResourceManager.UISprite(HBDSpriteID.ActionSeduceFrame);
        }
        
        public void FrameStandardMode()
        {
            _isSeduceMode = false;
            _frameImage.sprite = _hbdResourceManager.UISprite(HBDSpriteID.ActionStandardFrame);
        }
        
        public virtual void RefreshView(CombatActionViewData combatActionViewData)
        {
            _actionName.text = combatActionViewData.Name;

            SetEffectIcons(combatActionViewData.EffectIcons);
        }

        /// <summary>
        /// Adds every special effect to the conditions that have text and are not bonuses. For
        /// example, 2 special effects plus conditions [bonus with text, non-bonus with text,
        /// non-bonus with empty text] give 2 + 1 = 3.
        /// </summary>
        protected int ConditionDescriptionCount(CombatActionViewData combatActionViewData)
        {
            var conditionCount = combatActionViewData.SpecialEffectViewData.Count +
                                 combatActionViewData.ConditionViewDatas.FindAll(x =>
                                     !string.IsNullOrEmpty(x.ConditionDescription) &&
                                     x.ConditionType != ConditionType.Bonus).Count;

            return conditionCount;
        }

        /// <summary>
        /// Counterpart of ConditionDescriptionCount: only bonus conditions with non-empty text are
        /// counted, and special effects are ignored.
        /// </summary>
        protected int BonusDescriptionCount(CombatActionViewData combatActionViewData)
        {
            var bonusCount = combatActionViewData.ConditionViewDatas.FindAll(x =>
                !string.IsNullOrEmpty(x.ConditionDescription) &&
                x.ConditionType == ConditionType.Bonus).Count;

            return bonusCount;
        }

        protected bool IsAnyConditionDescriptionExists(CombatActionViewData combatActionViewData)
        {
            return ConditionDescriptionCount(combatActionViewData) > 0;
        }

        protected bool IsAnyBonusDescriptionExists(CombatActionViewData combatActionViewData)
        {
            return BonusDescriptionCount(combatActionViewData) > 0;
        }

        /// <summary>
        /// Shows each distinct sprite once, in first-seen order, reusing existing images and
        /// creating new ones only when needed. For example, [A, B, A, C] with two existing images
        /// reactivates both for A and B, creates a third for C, and sets the parent width to 3 *
        /// 46.
        /// </summary>
        private void SetEffectIcons(List<Sprite> effectIcons)
        {
            List<Sprite> validEffectIcons = new List<Sprite>();
            int effectIconIndex = 0;
            for (int i = 0; i < effectIcons.Count; i++)
            {
                // A repeated sprite is skipped without advancing effectIconIndex, so the next
                // distinct sprite fills the next image.
                if (validEffectIcons.Contains(effectIcons[i]))
                {
                    continue;
                }

                validEffectIcons.Add(effectIcons[i]);
                // effectIconIndex equals the number of distinct sprites placed before this one, so
                // it points at the next image to fill.
                if (effectIconIndex >= _effectIconsImages.Count)
                {
                    GameObject effectIconGameObject =
                        Instantiate(_effectIconPrefab, _effectIconParent);
                    Image effectIconImage = effectIconGameObject.GetComponent<Image>();
                    _effectIconsImages.Add(effectIconImage);
                }
                else
                {
                    _effectIconsImages[effectIconIndex].gameObject.SetActive(true);
                }

                _effectIconsImages[effectIconIndex].sprite = effectIcons[i];
                
                effectIconIndex++;
            }

            // Hides images left over from an earlier call that had more distinct icons.
            if (_effectIconsImages.Count > validEffectIcons.Count)
            {
                for (int i = validEffectIcons.Count; i < _effectIconsImages.Count; i++)
                {
                    _effectIconsImages[i].gameObject.SetActive(false);
                }
            }

            RectTransform rt = _effectIconParent.transform as RectTransform;
            // Width grows by 46 per distinct icon; the current height is kept.
            rt.sizeDelta = new Vector2(validEffectIcons.Count * 46, rt.sizeDelta.y);
        }

        /// <summary>
        /// Makes sure there is one widget per entry, then shows or hides each one and refreshes it.
        /// When showEffects is true, widgets beyond the data count are also hidden. When it is
        /// false, the method returns early, so only the first effectViewData.Count widgets are
        /// touched and the rest keep their current state.
        /// </summary>
        protected void RefreshEffectsDescriptions(List<EffectViewData> effectViewData, bool isSpecialEffect, bool showEffects)
        {
            CreateMissingEffectDescriptions(effectViewData, isSpecialEffect);
            
            // Fetched after creation because GetUIBaseEffect builds a new list, which must include
            // the widgets just added.
            List<UI_BaseEffect> uiEffectsDescription = GetUIBaseEffect(isSpecialEffect);

            for (int i = 0; i < effectViewData.Count; i++)
            {
                if (showEffects)
                {
                    uiEffectsDescription[i].Show();
                }
                else
                {
                    uiEffectsDescription[i].Hide();
                }

                // Data is refreshed even for hidden widgets, so they are up to date when shown
                // later.
                RefreshEffectDescription(uiEffectsDescription[i], effectViewData[i]);
            }

            if (!showEffects)
            {
                return;
            }

            if (effectViewData.Count < uiEffectsDescription.Count)
            {
                for (int i = effectViewData.Count; i < uiEffectsDescription.Count; i++)
                {
                    uiEffectsDescription[i].Hide();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to change how one widget is filled.
        /// </summary>
        protected virtual void RefreshEffectDescription(UI_BaseEffect effectDescription, EffectViewData effectViewData)
        {
            effectDescription.RefreshView(effectViewData);
        }
        
        /// <summary>
        /// For example, 5 entries with 3 existing widgets create 2; when there are already enough
        /// widgets, nothing is created.
        /// </summary>
        private void CreateMissingEffectDescriptions(List<EffectViewData> effectViewData, bool isSpecialEffect)
        {
            int createCount = effectViewData.Count - GetUIBaseEffect(isSpecialEffect).Count;

            if (createCount > 0)
            {
                for (int i = 0; i < createCount; i++)
                {
                    // The list is fetched again on each pass so CreateEffectDescription sees the
                    // widget added by the previous pass and places the next one after it.
                    CreateEffectDescription(GetUIBaseEffect(isSpecialEffect), isSpecialEffect ? _specialEffectPrefab : _conditionDescriptionPrefab);
                }
            }
        }

        /// <summary>
        /// Returns a new list cast to the base type; adding to it does not change the serialized
        /// fields.
        /// </summary>
        private List<UI_BaseEffect> GetUIBaseEffect(bool isSpecialEffect)
        {
            return isSpecialEffect ? _specialEffectsDescription.Cast<UI_BaseEffect>().ToList() : _effectsDescription.Cast<UI_BaseEffect>().ToList();
        }

        /// <summary>
        /// The widget is registered by the component it carries, not by the prefab chosen: a
        /// UI_EffectDescription is initialized and added to _effectsDescription, and a
        /// UI_SpecialEffectDescription is added to _specialEffectsDescription.
        /// </summary>
        private void CreateEffectDescription(List<UI_BaseEffect> effectDescriptions, GameObject prefab)
        {
            GameObject effectDescriptionGameObject = Instantiate(prefab, _conditionDescriptionParent);
            
            if (effectDescriptions.Count > 0)
            {
                // Places the new widget directly after the last widget of its kind, so the kinds
                // stay grouped under the shared parent.
                int siblingIndex = effectDescriptions[effectDescriptions.Count - 1].transform.GetSiblingIndex();
                effectDescriptionGameObject.transform.SetSiblingIndex(siblingIndex + 1);
            }

            var standardDescription = effectDescriptionGameObject.GetComponent<UI_EffectDescription>();
            if(standardDescription != null)
            {
                standardDescription.Initialize(_uiConditionDescriptionFactory);
                _effectsDescription.Add(standardDescription);
                return;
            }

            var specialDescription = effectDescriptionGameObject.GetComponent<UI_SpecialEffectDescription>();
            if (specialDescription != null)
            {
                _specialEffectsDescription.Add(specialDescription);
            }
        }
    }
}
