/*
 * Adds to the independent dice pool container a button that shows and hides the pool content, and
 * a switch for the available command points text. The button listener is added in Initialize and
 * removed in Dispose, each after the base call, so the two must be paired.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Locale;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_ChestDicePool : UI_DicePoolIndependentContainer
    {
        [Header("CHEST POOL")]
        public Button ShowHideContentButton;
        public GameObject Content;
        public Text AvailableCPText;

        private bool _isContentHidden = false;

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        public override void Initialize()
        {
            base.Initialize();

            ShowHideContentButton.onClick.AddListener(ShowHideContent);
        }

        public override void Dispose()
        {
            base.Dispose();

            ShowHideContentButton.onClick.RemoveListener(ShowHideContent);
        }

        /// <summary>
        /// The flag starts false, so the first click hides the content, the next click shows it,
        /// and so on.
        /// </summary>
        private void ShowHideContent()
        {
            Content.SetActive(_isContentHidden);

            _isContentHidden = !_isContentHidden;
        }

        public void ShowCPText(bool isShow)
        {
            AvailableCPText.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// Refreshes from the chest pool's data through the base RefreshView overload.
        /// </summary>
        public void RefreshView(ChestDicePool chestDicePool, CommandPointsData commandPointsData)
        {
            RefreshView(chestDicePool.GetData());
        }
    }
}
