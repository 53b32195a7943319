/*
 * Fills a popup page that describes one monster. Initialize sets the localized book titles,
 * uppercased, and the volume label. SetMonsterDescription resolves concrete entity data from the
 * guide entry's ID. It then fills the lore, the monster sprite chosen by entity type, the skill
 * icon, the effect header and a chapter heading in Roman numerals. The lore's first character is
 * wrapped in a TextMeshPro style tag so it can be drawn as a drop letter.
 */
using TMPro;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Utils;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_MonsterGuide : Popup
    {
        [Inject] protected CombatEntityDataFactory _combatEntityDataFactory;
        [Inject] protected HBDLocaleManager _hbdLocaleManager;
        [Inject] protected HBDResourceManager _hbdResourceManager;
        [Inject] protected Data.Game.Campaign.CampaignManager _campaignManager;

        [SerializeField] TMP_Text _effectHeader;
        [SerializeField] TMP_Text _lore;
        [SerializeField] Image _monsterImage;
        [SerializeField] Image _skillIcon;
        [SerializeField] TMP_Text _bookTitle;
        [SerializeField] TMP_Text _bookTitle2;
        [SerializeField] TMP_Text _chapter;
        [SerializeField] TMP_Text _bookVol;

        protected override void Initialize()
        {
            base.Initialize();
            _bookTitle2.text = _hbdLocaleManager.GetString("STR_Guide_Title").ToUpper();
            _bookTitle.text = _hbdLocaleManager.GetString("STR_Guide_Title").ToUpper();
            _bookVol.text = _hbdLocaleManager.GetString("STR_Guide_Vol");
        }

        protected virtual void SetMonsterDescription(MonsterGuideData monsterGuideData)
        {
            CombatEntityData combatEntityData = _combatEntityDataFactory.GetConcreteData(monsterGuideData.CombatEntityId);
            _lore.text = ParseLore(_hbdLocaleManager.GetString(monsterGuideData.Lore));
            _monsterImage.sprite = _hbdResourceManager.SpriteForMonsterGuide(combatEntityData.Type);
            _skillIcon.sprite = _hbdResourceManager.GetSkillActionIcon(monsterGuideData.EffectSpriteId);
            _effectHeader.text = _hbdLocaleManager.GetString(monsterGuideData.EffectId);
            _chapter.text = _hbdLocaleManager.GetString("STR_Guide_Chapter") + " " + ConvertToRomanDigital(monsterGuideData.ChapterNumber);
        }

        /// <summary>
        /// Example: "Many..." becomes "&lt;style=FirstLetterWide&gt;M&lt;/style&gt;any...", and any
        /// first letter other than W or M gets the FirstLetter style.
        /// </summary>
        private string ParseLore(string lore)
        {
            if (lore == string.Empty)
                return string.Empty;

            string firstLetter = lore.Substring(0, 1);

            string textRun = "FirstLetter";
            if (firstLetter == "W" || firstLetter == "M")
            {
                textRun = "FirstLetterWide";
            }

            string firstLetterResult = "<style=" + textRun + ">" + firstLetter + "</style>";

            // This drops the first character, which is already emitted styled.
            string restResult = lore.Substring(1);

            string result = firstLetterResult + restResult;
            return result;
        }

        /// <summary>
        /// Greedy conversion that starts at index 12, the value 1000, and works down the table. At
        /// each step it appends the symbol as many times as it fits and keeps the remainder. For
        /// 14, X fits once and leaves 4, then IV takes the rest, giving XIV. Zero or a negative
        /// number returns an empty string. Because the table ends at 1, the remainder reaches 0
        /// before i can drop below 0.
        /// </summary>
        protected string ConvertToRomanDigital(int number)
        {
            int[] decimalSystem = { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };
            string[] romanSystem = { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };

            string type = string.Empty;
            int i = 12;
            while (number > 0)
            {
                int times = number / (decimalSystem[i]);
                number %= decimalSystem[i];
                while (times > 0)
                {
                    type += romanSystem[i];
                    times--;
                }
                i--;
            }
            return type;
        }
    }
}
