/*
 * Shows one effect line, with an optional condition widget placed before it. Initialize must be
 * called before RefreshView, since it creates the widget. RefreshView expects a ConditionViewData.
 * It decides whether the condition appears in its own widget or not at all.
 */
using ZalroTia.HereBeDragons.View.Combat;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.EntityView {
    public class UI_EffectDescription : UI_BaseEffect {
        private UI_ConditionDescription _uiConditionDescription;

        public void Initialize(UI_ConditionDescriptionFactory uiConditionDescriptionFactory) {
            var conditionDescriptionGo = uiConditionDescriptionFactory.Create(transform);
            _uiConditionDescription = conditionDescriptionGo.GetComponent<UI_ConditionDescription>();
            // First sibling, so in layout order the condition comes before the effect text.
            conditionDescriptionGo.transform.SetAsFirstSibling();
        }

        public override void RefreshView(EffectViewData effectViewData) {
            var conditionViewData = effectViewData as ConditionViewData;
            // An OddEven condition, or one with no text, leaves the effect text as the only
            // visible entry, so it is centred.
            bool isOnlyOneInContainer = string.IsNullOrEmpty(conditionViewData.ConditionDescription) || conditionViewData.ConditionValueType == ConditionValueType.OddEven;

            var description = string.Empty;
            if(conditionViewData.ConditionValueType == ConditionValueType.OddEven) {
                // For OddEven, the condition text is merged into the one label above the effect,
                // for example "condition\neffect", instead of using the separate widget.
                description = conditionViewData.ConditionDescription + "\n" + conditionViewData.EffectDescription;
            }
            else {
                description = conditionViewData.EffectDescription;
            }

            SetDescription(description, isOnlyOneInContainer);

            if(isOnlyOneInContainer) {
                _uiConditionDescription.gameObject.SetActive(false);
            }
            else {
                // Only here does the condition get its own widget, with the effect text
                // left-aligned beside it.
                _uiConditionDescription.gameObject.SetActive(true);
                _uiConditionDescription.RefreshView(conditionViewData);
            }
        }
    }
}
