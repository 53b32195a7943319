/*
 * Fills one booty prize row with the upgraded statistic's name and the prize amount, and can
 * switch the row between available and unavailable colour schemes.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyPrize : MonoBehaviour
    {
        [Inject] private HBDLocaleManager _hbdLocaleManager = default;
        [Inject] private CombatFsm _combatFsm = default;
        
        public Text UpgradedStatisticName = default;

        public Text TargetEntityText = default;

        public Text PrizeValueText = default;

        public Color AvailablePrizeLabelsColor = default;

        public Color AvailablePrizeValueColor = default;

        public Color AvailablePrizeValueBackgroundColor = default;

        public Color UnavailablePrizeLabelsColor = default;

        public Color UnavailablePrizeValueColor = default;

        public Color UnavailablePrizeValueBackgroundColor = default;

        public GameObject UnavailablePrizeImage = default;

        public Image PrizeValueBackground = default;

        public void RefreshView(BaseBootyPrize baseBootyPrize)
        {
            if (baseBootyPrize is StatsBootyPrize sbp)
            {
                // Stat prizes use the attack or defence label and max-health prizes the max-health
                // label; any other prize type leaves the label text as it was.
                UpgradedStatisticName.text = _hbdLocaleManager.GetString(sbp.IsAttack ? "STR_BaseAttack" : "STR_BaseDefence", true);
            }
            else if (baseBootyPrize is MaxHealthBootyPrize)
            {
                UpgradedStatisticName.text = _hbdLocaleManager.GetString("STR_MaxHealth", true);
            }

            // The value is always prefixed with a plus, so a PrizeValue of 2 shows as +2.
            PrizeValueText.text = "+" + baseBootyPrize.PrizeValue;
        }

        /// <summary>
        /// Available rows take the Available colours for labels, value and value background;
        /// unavailable rows take the Unavailable set.
        /// </summary>
        private void SetAvailability(bool isAvailable)
        {
            if (isAvailable)
            {
                UpgradedStatisticName.color = AvailablePrizeLabelsColor;
                TargetEntityText.color = AvailablePrizeLabelsColor;
                PrizeValueText.color = AvailablePrizeValueColor;
                PrizeValueBackground.color = AvailablePrizeValueBackgroundColor;
            }
            else
            {
                UpgradedStatisticName.color = UnavailablePrizeLabelsColor;
                TargetEntityText.color = UnavailablePrizeLabelsColor;
                PrizeValueText.color = UnavailablePrizeValueColor;
                PrizeValueBackground.color = UnavailablePrizeValueBackgroundColor;
            }

            // The unavailable overlay is active exactly when the row is unavailable.
            UnavailablePrizeImage.SetActive(!isAvailable);
        }
    }
}
