/*
 * Plain data carried from the combat logic to the action views: the name, description, dice slot
 * labels, effect icons, special effect and condition entries, a requirements evaluation type, and
 * whether dice slots may be shown during animation. EffectViewData is the base for both special
 * effect and condition entries, so views can treat both as plain effect descriptions.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.EntityView {
    public class CombatActionViewData {
        public string Name;
        public string Description;
        /// <summary>
        /// Each label gets one preview entry in UI_SkillTooltip; the list order is the display
        /// order.
        /// </summary>
        public List<string> DiceSlotLabels = new List<string>();
        public List<Sprite> EffectIcons = new List<Sprite>();
        public List<SpecialEffectViewData> SpecialEffectViewData = new List<SpecialEffectViewData>();
        public List<ConditionViewData> ConditionViewDatas = new List<ConditionViewData>();
        public RequirementsEvaulationType RequirementsEvaulationType;
        public bool IsShowingDiceSlotsDuringAnimationAllowed;
    }

    /// <summary>
    /// Common base holding only the effect text; UI_SkillTooltip casts both lists to this type.
    /// </summary>
    public class EffectViewData {
        public string EffectDescription;

        public EffectViewData(string description) {
            EffectDescription = description;
        }
    }

    public class SpecialEffectViewData : EffectViewData {
        public Sprite Icon;

        public SpecialEffectViewData(string description, Sprite icon) : base(description) {
            Icon = icon;
        }
    }

    /// <summary>
    /// Adds the condition text, its type and index, whether it is fulfilled, and how its value is
    /// checked. UI_EffectDescription reads ConditionDescription and ConditionValueType.
    /// </summary>
    public class ConditionViewData : EffectViewData {
        public string ConditionDescription;
        public ConditionType ConditionType;
        public int ConditionIndex;
        /// <summary>
        /// Not set by the constructor; it stays false until assigned.
        /// </summary>
        public bool IsFulFilled;
        public ConditionValueType ConditionValueType;

        public ConditionViewData(string effectDescription, string conditionDescription, ConditionType conditionType, int conditionIndex, ConditionValueType newConditionValueType) : base(effectDescription) {
            ConditionIndex = conditionIndex;
            EffectDescription = effectDescription;
            ConditionDescription = conditionDescription;
            ConditionType = conditionType;
            ConditionValueType = newConditionValueType;
        }
    }
}
