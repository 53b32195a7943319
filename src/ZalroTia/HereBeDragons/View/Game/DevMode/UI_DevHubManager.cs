/*
 * Dev-mode picker that lists campaigns in a dropdown and, for the chosen campaign, shows one
 * button per scenario that starts it. Initialize fills the dropdown, maps each option index to a
 * campaign id, and reloads the campaign chosen last, whose index is kept in PlayerPrefs.
 * ReloadScenarios reuses, adds or destroys buttons to match the scenario count. A button click
 * begins that campaign and scenario, saves the game with new combat data, restarts the game
 * controller and raises OnScenarioSelected.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Entity;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.View.Game.DevMode {
    public class UI_DevHubManager : MonoBehaviour {
        #region Injects
        [Inject] UI_DevHubButtonFactory _uiHubButtonFactory;
        [Inject] CampaignManager _campaignManager;
        [Inject] HBDLocaleManager _hbdLocaleManager;
        [Inject] UI_GameHeaderView _uiGameHeaderView;
        [Inject] UI_GameBoardView _uiGameBoardView;
        [Inject] UI_GameHubManager _uiGameHubManager;
        [Inject] CombatDataFactory _combatDataFactory;
        [Inject] GameSerializer _gameSerializer;
        [Inject] GameController _gameController;
        [Inject] GameFsm _gameFsm;
        [Inject] UI_GameplayConversation _uiGameplayPopup;
        #endregion

        #region Fields
        public UI_HubCampaign HubCampaign;
        public Dropdown Dropdown;
        /// <summary>
        /// Raised with the current campaign and scenario ids after a scenario button has started a
        /// game.
        /// </summary>
        public Action<string, string> OnScenarioSelected;
        private const string CampaignIndexKey = "HubManagerCampaignIndex";

        public bool _isCombatRun;

        /// <summary>
        /// Maps a dropdown option index to a campaign id and is filled in campaign list order.
        /// </summary>
        private Dictionary<int, string> _campaignIDs = new Dictionary<int, string>();
        #endregion

        #region Properties
        public bool IsCombatRun { set { _isCombatRun = value; } get { return _isCombatRun; } }

        #endregion

        #region Public methods
        public void Initialize(List<CampaignData> campaigns) {
            InitializeDropdown(campaigns);
        }
        #endregion

        #region Utility methods

        private void InitializeDropdown(List<CampaignData> campaigns) {
            Dropdown.onValueChanged.AddListener(OnCampaignSelected);

            string number = string.Empty;
            for (int i = 0; i < campaigns.Count; i++) {
                CampaignData campaignData = campaigns[i];
                int campaignMainNumber = _campaignManager.GetMainCampaignNumberToDisplay(campaignData);

                // Campaigns whose display number is -1 get a dash prefix; a number of 2 yields "2.
                // " before the localized name and the id.
                number = campaignMainNumber == -1 ? "-- " : campaignMainNumber + ". ";

                string optionText = number + _hbdLocaleManager.GetString(campaignData.Name, true) + " (" + campaignData.Id + ")";
                Dropdown.options.Add(new Dropdown.OptionData(optionText));
                _campaignIDs[i] = campaignData.Id;
            }
            Dropdown.RefreshShownValue();

            // PlayerPrefs.GetInt returns 0 when the key is absent, so on first run the first
            // campaign is loaded if any exist; a stored index beyond the list loads nothing.
            int campaignIndex = PlayerPrefs.GetInt(CampaignIndexKey);
            if (_campaignIDs.Count > campaignIndex) {
                Dropdown.value = campaignIndex;
                ReloadScenarios(_campaignManager.GetCampaignData(_campaignIDs[campaignIndex]));
            }
        }

        private void OnCampaignSelected(int optionIndex) {
            if (!_campaignIDs.ContainsKey(optionIndex)) {
                return;
            }
            ReloadScenarios(_campaignManager.GetCampaignData(_campaignIDs[optionIndex]));
            // The choice is saved only after the reload, and an option with no mapped id returns
            // early and is never stored.
            PlayerPrefs.SetInt(CampaignIndexKey, optionIndex);
        }

        private void ReloadScenarios(CampaignData campaignData) {
            UI_DevHubButton hubButton = null;
            
            int currentCampaignNumber = _campaignManager.GetMainCampaignNumberToDisplay(campaignData);

            // Buttons left over from a larger campaign are destroyed and then removed from the
            // list as one range, which keeps the list and the scene objects in step.
            if (HubCampaign.HubButtons.Count > campaignData.ScenarioDatas.Count) {
                for (int i = campaignData.ScenarioDatas.Count; i < HubCampaign.HubButtons.Count; i++) {
                    hubButton = HubCampaign.HubButtons[i];
                    ObjectUtils.SafeDestroy(hubButton.gameObject);
                }
                HubCampaign.HubButtons.RemoveRange(campaignData.ScenarioDatas.Count, HubCampaign.HubButtons.Count - campaignData.ScenarioDatas.Count);
            }

            for (int i = 0; i < campaignData.ScenarioDatas.Count; i++) {
                ScenarioData scenarioData = campaignData.ScenarioDatas[i];

                if (scenarioData == null) {
                    Debug.LogError("Campaign id: " + campaignData.Id + ". Missing one of scenario (probably mispelling in ID)");
                    // A null entry is logged and skipped without touching any button.
                    continue;
                }

                if (HubCampaign.HubButtons.Count <= i) {
                    GameObject uiHubButtonGameObject = _uiHubButtonFactory.Create(HubCampaign.transform);
                    hubButton = uiHubButtonGameObject.GetComponent<UI_DevHubButton>();

                    // The handler is attached only when a button is created, so reused buttons
                    // never get a second one.
                    hubButton.OnScenarioChosen += OnScenarioClicked;

                    HubCampaign.HubButtons.Add(hubButton);
                } else {
                    hubButton = HubCampaign.HubButtons[i];
                }

                hubButton.RefreshView(campaignData.Id, scenarioData.Id);

                // IndexOf gives the 1-based position, so the third scenario of campaign 2 reads
                // "2.3 "; interludium scenarios get no number.
                int scenarioNumberInCampaign = campaignData.ScenarioDatas.IndexOf(scenarioData) + 1;
                string number = string.Empty;

                if (scenarioData.ScenarioType != ScenarioType.Interludium) {
                    number = currentCampaignNumber + "." + scenarioNumberInCampaign + " ";
                }

                hubButton.SetText(number + _hbdLocaleManager.GetString(scenarioData.Name, true));
            }
        }

        private void OnScenarioClicked(string campaignID, string scenarioId) {
            // The campaign is begun before the scenario, and the save holding both and the new
            // combat data is written before the controller restarts.
            _campaignManager.CampaignBegin(campaignID);
            _campaignManager.ScenarioBegin(scenarioId);

            CombatData combatData = _combatDataFactory.Create();
            _gameSerializer.Save(_campaignManager, combatData);

            _gameController.Restart();
            _uiGameplayPopup.Hide(false);

            if (OnScenarioSelected != null) {
                OnScenarioSelected(_campaignManager.GetCurrentCampaignData().Id, _campaignManager.GetCurrentScenarioData().Id); 
            }
            if (_isCombatRun) {
                _gameFsm.DidSendRequestEvent += DidSendRequestEvent;
            }
        }

        private void DidSendRequestEvent(BaseRequest request) {
        }

        private void OnGameHubManagerRouteCompleted() {
            _uiGameHeaderView.RefreshView(_campaignManager.GetCurrentCampaignData(), OnActHeaderShowAnimationCompleted);
        }

        private void OnActHeaderShowAnimationCompleted() {
            _uiGameHubManager.SetupCurrentPoint();
        }
        #endregion
    }
}
