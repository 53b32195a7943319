/*
 * Shows one combat modifier as an icon and drives a shared tooltip on hover. RefreshView stores
 * the modifier, picks a sprite by the modifier's runtime type, and loads it through the injected
 * resource manager. Pointer enter and exit show or hide the injected tooltip with the stored
 * modifier, so RefreshView should run before the panel can be hovered.
 */
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_BaseModifierPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public BaseModifier Modifier => _modifier;
        /// <summary>
        /// Uses activeSelf, so this is the panel's own flag even when a parent is inactive.
        /// </summary>
        public bool IsActive => gameObject.activeSelf;

        /// <summary>
        /// Both fields are filled by Zenject injection, not set in code here.
        /// </summary>
        [Inject] UI_EntityModifierTooltop UIEntityModifierTooltop;
        [Inject] HBDResourceManager _hbdResourcesManager;

        public Image Icon;

        private BaseModifier _modifier;

        /// <summary>
        /// Overrides should keep the base call so the stored modifier and icon stay in sync.
        /// </summary>
        public virtual void RefreshView(BaseModifier baseModifier)
        {
             _modifier = baseModifier;

            // Fallback sprite for any modifier type not matched below.
            HBDSpriteID iconSpriteID = HBDSpriteID.ValueDiceActivatorRequirement;
            // The "is" checks also match subclasses, and the first matching branch wins, so order
            // decides the icon when types inherit from one another.
            if (baseModifier is SeduceModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_Seduce;
            }
            else if (baseModifier is PoisonedModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_Poison;
            }
            else if (baseModifier is PinDownModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_PinDown;
            }
            else if (baseModifier is SalvoModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_Dice;
            }
            else if (baseModifier is BleedingModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_Bleeding;
            }
            else if (baseModifier is LifeLinkModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_LifeLink;
            }
            else if (baseModifier is SwarmModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_Swarm;
            }
            else if (baseModifier is ParticipateByActionModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_ParticipateByAction;
            }
            else if (baseModifier is HiveMemberModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_Hive;
            }
            else if (baseModifier is HealthImpactModifier)
            {
                iconSpriteID = HBDSpriteID.Skill_HealthImpact;
            }
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(iconSpriteID);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Modifier is null until RefreshView has run.
            UIEntityModifierTooltop.Show(Modifier, transform.position);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            UIEntityModifierTooltop.Hide();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            // Only deactivates the object; the stored modifier is kept for reuse.
            gameObject.SetActive(false);
        }
    }
}
