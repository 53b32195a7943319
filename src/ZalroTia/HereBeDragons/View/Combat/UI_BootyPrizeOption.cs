/*
 * Presents one selectable booty prize. RefreshView picks the icon, outline, click sound and
 * description for the prize type, then appends the amount in the captain's talk style. A button
 * click passes this option to the single listener set through SetClickListener.
 */
using System;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyPrizeOption : MonoBehaviour
    {
        [Inject] private HBDResourceManager _hbdResourceManager = default;
        [Inject] private Locale.HBDLocaleManager _hbdLocaleManager = default;
        [Inject] private UI_CombatManager _uiCombatManager = default;
        
        public TMP_Text UpgradeDescription = default;

        public Image BootyIcon = default;
        
        public Image BootyOutline = default;

        [SerializeField] private GenericButton _button = default;
        
        /// <summary>
        /// Only one listener is held: SetClickListener replaces any earlier one, and a click with
        /// none set does nothing.
        /// </summary>
        private Action<UI_BootyPrizeOption> _onOptionChoosen = default;

        public void EnableInteractions(bool isEnable)
        {
            _button.Enable(isEnable);
        }

        public void Start()
        {
            _button.SetButtonClickListener(OnClicked);
        }
        
        public void SetClickListener(Action<UI_BootyPrizeOption> onClickListener)
        {
            _onOptionChoosen = onClickListener;
        }

        private void OnClicked()
        {
            if (_onOptionChoosen != null)
            {
                _onOptionChoosen.Invoke(this);
            }
        }

        public void RefreshView(BaseBootyPrize baseBootyPrize, global::Data.Player.CaptainData captainData)
        {

            // Stat prizes take the attack or defence art and sound; max-health and HP prizes share
            // the HP art, the heal sound and the max-health label. Other prize types keep whatever
            // sprites, sound and text the option last had.
            if (baseBootyPrize is StatsBootyPrize sbp)
            {
                if(sbp.IsAttack)
                {
                    BootyIcon.sprite = _hbdResourceManager.GetFloatingTextSprite(HBDFloatingTextID.Attack);
                    BootyOutline.sprite = _hbdResourceManager.GetFloatingTextOutline(HBDFloatingTextID.Attack);
                    _button.ClickButtonSound = SoundAssetID.AttackFloatingText;
                }
                else
                {
                    BootyIcon.sprite = _hbdResourceManager.GetFloatingTextSprite(HBDFloatingTextID.Defence);
                    BootyOutline.sprite = _hbdResourceManager.GetFloatingTextOutline(HBDFloatingTextID.Defence);
                    _button.ClickButtonSound = SoundAssetID.DefenceFloatingText;
                }
                
                UpgradeDescription.text = _hbdLocaleManager.GetString(sbp.IsAttack ? "STR_BaseAttack" : "STR_BaseDefence", true);
            }
            else if (baseBootyPrize is MaxHealthBootyPrize || baseBootyPrize is HPBootyPrize)
            {
                BootyIcon.sprite = _hbdResourceManager.GetFloatingTextSprite(HBDFloatingTextID.HP);
                BootyOutline.sprite = _hbdResourceManager.GetFloatingTextOutline(HBDFloatingTextID.HP);
                UpgradeDescription.text = _hbdLocaleManager.GetString("STR_MaxHealth", true);
                _button.ClickButtonSound = SoundAssetID.Heal;
            }

            // Fish-style captains get the talk style on the label alone, followed by " +N" with no
            // colon. Other captains get ": +N" appended first and the talk style applied to the
            // whole line, so a label Base Attack with value 3 is styled as "Base Attack: +3".
            if (captainData.CharacterPresetData.TalkStyle == _Game.Scripts.Data.Character.CharacterTalkStyle.Fish)
            {
                UpgradeDescription.text = _uiCombatManager.ApplyTalkStyle(UpgradeDescription.text, captainData) + " +" + baseBootyPrize.PrizeValue;
            }
            else
            {
                UpgradeDescription.text += ": +" + baseBootyPrize.PrizeValue;
                UpgradeDescription.text = _uiCombatManager.ApplyTalkStyle(UpgradeDescription.text, captainData);
            }
            
        }
    }
}
