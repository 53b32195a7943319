/*
 * Shows a tooltip describing one combat modifier, placed above a given position. The public Show
 * does nothing while a tooltip is already open. Otherwise it activates the renderer, moves it up
 * and picks a Set method by testing the modifier's runtime type in a fixed order. The first
 * matching branch wins, so a subtype of an earlier-tested type never reaches a later branch. Each
 * Set method writes a localized title, a description built from locale strings and inline icon
 * codes, and an icon sprite. Hide must be called before another modifier can be shown.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Combat;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_EntityModifierTooltop : MonoBehaviour
    {
        [Inject] private HBDResourceManager _hbdResourcesManager;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI Title;
        public Image Icon;
        public GameObject Renderer;

        /// <summary>
        /// Guard for the public Show. The private Show sets it, and only Hide clears it.
        /// </summary>
        private bool _isShown;

        public void Hide()
        {
            _isShown = false;
            Renderer.SetActive(false);
        }

        private void Show(Vector3 position)
        {
            _isShown = true;
            Renderer.SetActive(true);
            // The two-argument Vector3 sets z to 0 whatever position.z is; for example, (2, 3, 5)
            // becomes (2, 4.5, 0).
            transform.position = new Vector3(position.x, position.y + 1.5f);
        }

        public void Show(BaseModifier baseModifier, Vector3 position)
        {
            // A second Show while one is open is dropped, even for a different modifier, so the
            // first modifier's text stays.
            if (_isShown)
            {
                return;
            }

            // The renderer is activated before the type checks. A modifier that matches no branch
            // therefore shows whatever title, text and icon the panel already holds.
            Show(position);

            if (baseModifier is SeduceModifier)
            {
                SetSeduceModifier(baseModifier as SeduceModifier);
            }
            else if (baseModifier is PoisonedModifier)
            {
                SetPoisonModifier(baseModifier as PoisonedModifier);
            }
            else if (baseModifier is PinDownModifier)
            {
                SetPindownModifier(baseModifier as PinDownModifier);
            }
            else if (baseModifier is SalvoModifier)
            {
                SetSalvoModifier(baseModifier as SalvoModifier);
            }
            else if (baseModifier is BleedingModifier)
            {
                SetBleedingModifier(baseModifier as BleedingModifier);
            }
            else if (baseModifier is LifeLinkModifier)
            {
                SetLifeLinkModifier(baseModifier as LifeLinkModifier);
            }
            else if (baseModifier is SwarmModifier)
            {
                SetSwarmModifier(baseModifier as SwarmModifier);
            }
            else if (baseModifier is ParticipateByActionModifier)
            {
                SetParticipateByActionModifier(baseModifier as ParticipateByActionModifier);
            }
            else if (baseModifier is HiveMemberModifier)
            {
                SetHiveMemberModifier(baseModifier as HiveMemberModifier);
            }
            else if (baseModifier is HealthImpactModifier)
            {
                SetHealthImpactModifier(baseModifier as HealthImpactModifier);
            }
        }

        private void SetHealthImpactModifier(HealthImpactModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_HealthImpactEffect");

            // The sign picks the wording. A positive value uses the heal text; zero or negative
            // uses the take-damage text and prints the number as is. For example, -3 reads as
            // take-damage followed by "-3".
            if (modifier.ModifiedHealth > 0)
            {
                Description.text = _hbdLocaleManager.GetString("STR_Heal") + " " + modifier.ModifiedHealth + _hbdResourcesManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Attack) + " " + _hbdLocaleManager.GetString("STR_EachTurn") + "";
            }
            else
            {
                Description.text = _hbdLocaleManager.GetString("STR_TakeDamage") + " " + modifier.ModifiedHealth + _hbdResourcesManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Attack) + " " + _hbdLocaleManager.GetString("STR_EachTurn") + "";
            }

            // The same icon is used for both healing and damage.
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_HealthImpact);

        }

        private void SetHiveMemberModifier(HiveMemberModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_HiveEffect");
            Description.text = _hbdLocaleManager.GetString("STR_HiveEffectDescription");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_Hive);
        }

        private void SetLifeLinkModifier(LifeLinkModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_LifeLinkActionEffect");
            Description.text = _hbdLocaleManager.GetString("STR_LifeLinkActionEffectDescription");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_LifeLink);
        }

        private void SetSwarmModifier(SwarmModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_SwarmActionEffect");
            Description.text = _hbdLocaleManager.GetString("STR_SwarmActionEffectDescription");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_Swarm);
        }

        private void SetParticipateByActionModifier(ParticipateByActionModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_ParticipateByActionEffect");
            Description.text = _hbdLocaleManager.GetString("STR_ParticipateByActionEffectDescription");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_ParticipateByAction);
        }

        private void SetBleedingModifier(BleedingModifier modifier)
        {
            // The healing-removes note goes on a second title line here, while poison puts it in
            // the description.
            Title.text = _hbdLocaleManager.GetString("STR_BleedingActionEffect") + "\n" + _hbdLocaleManager.GetString("STR_HealingRemoveEffectDescription");
            Description.text = _hbdLocaleManager.GetString("STR_BleedingActionEffectDescription");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_Bleeding);
        }

        private void SetSeduceModifier(SeduceModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_SeduceActionEffect");
            // Two lines: damage per turn, then the time icon and the charm text. No turn count is
            // shown, unlike poison.
            Description.text = _hbdLocaleManager.GetString("STR_TakeDamage") + " " + modifier.Damages + _hbdResourcesManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Attack) + " " + _hbdLocaleManager.GetString("STR_EachTurn") + "." + "\n" + _hbdResourcesManager.GetSkillDescriptionIconCode(HBDSpriteID.Time) + " " + _hbdLocaleManager.GetString("STR_CharmTaken");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_Seduce);
        }

        private void SetPoisonModifier(PoisonedModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_PoisonActionEffect");
            // Three lines. For example, Damages 2 and Duration 3 give take-damage "2", attack
            // icon, each-turn "."; then the time icon directly followed by "3 " and the turn word;
            // then the healing-removes note.
            Description.text = _hbdLocaleManager.GetString("STR_TakeDamage") + " " + modifier.Damages + _hbdResourcesManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Attack) + " " + _hbdLocaleManager.GetString("STR_EachTurn") + "." + "\n" + _hbdResourcesManager.GetSkillDescriptionIconCode(HBDSpriteID.Time) + modifier.Duration + " " + _hbdLocaleManager.GetString("STR_Turn") + "\n" + _hbdLocaleManager.GetString("STR_HealingRemoveEffectDescription");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_Poison);
        }

        private void SetPindownModifier(PinDownModifier modifier)
        {
            Title.text = _hbdLocaleManager.GetString("STR_PinDownEffect");
            Description.text = _hbdLocaleManager.GetString("STR_PinDown_Guide");
            Icon.sprite = _hbdResourcesManager.GetSkillActionIcon(HBDSpriteID.Skill_PinDown);
        }

        private void SetSalvoModifier(SalvoModifier modifier)
        { }
    }
}
