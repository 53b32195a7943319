/*
 * Starts a new campaign from the menu, asking for confirmation first when a saved game exists,
 * since starting clears it. The question popup gets RunNewGame as its callback; without a save,
 * RunNewGame runs at once.
 */
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class NewGameButton : GenericButton
    {
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private GameSerializer _gameSerializer;
        [Inject]
        private CampaignManager _campaignManager;
        [Inject]
        private Popup _popup;
        [Inject]
        private ApplicationParamsData _applicationParamsData;

        public NewGameButton()
        {
        }

        public override void OnButtonPressed()
        {
            base.OnButtonPressed();
            if (_gameSerializer.IsGameDataExist())
            {
                string message = _hbdLocaleManager.GetString("STR_NewGameMessage");
                // The popup has an empty title and the localized message; RunNewGame is passed as
                // the popup's callback.
                _popup.Open(new PopupData(string.Empty, message, PopupType.Question), RunNewGame);
            }
            else
            {
                RunNewGame();
            }
        }

        /// <summary>
        /// Clears the save, begins the campaign and resets the speed-up reveal flag. Only then does
        /// it load the game scene by name, which replaces the current scene by default.
        /// </summary>
        private void RunNewGame()
        {
            _gameSerializer.ClearGameData();
            _campaignManager.BeginGame();
            _applicationParamsData.AreSpeedUpOptionsRevealed = false;
            string sceneName = "scn_game";
            SceneManager.LoadScene(sceneName);
        }
    }
}
