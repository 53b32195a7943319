/*
 * Skip button that jumps the player forward by one campaign in AllCampaigns and restarts the game
 * there. The target scenario depends on whether the current campaign is the one recorded as the
 * player's progress. The new campaign and scenario are begun, fresh combat data is created and
 * saved together with the campaign state, and then the game controller restarts.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Utils;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class UI_SkipGameCutscene : TextButton
    {
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private CampaignManager _campaignManager;
        [Inject]
        private GameUpdater _gameUpdater;
        [Inject]
        private CombatDataFactory _combatDataFactory;
        [Inject]
        private GameSerializer _gameSerializer;
        [Inject]
        private GameController _gameController;
        [Inject]
        private UI_GameplayConversation _uiGameplayPopup;

        public override void Initialize()
        {
            base.Initialize();

            SetText(_hbdLocaleManager.GetString("STR_Skip"));
        }

        public override void OnButtonPressed()
        {
            base.OnButtonPressed();

            CampaignData campaign = _campaignManager.GetCurrentCampaignData();
            int campaignIndex = _campaignManager.AllCampaigns.FindIndex(x => x.Id == campaign.Id);
            string scenarioId = null;

            // At the progress campaign, the skip goes to the first scenario of the next campaign.
            if (campaign.Id == _campaignManager.CampaignProgressId)
            {
                // On the last campaign there is no following campaign, so nothing is skipped.
                if (campaignIndex + 1 >= _campaignManager.AllCampaigns.Count)
                {
                    return;
                }
                campaignIndex++;
                campaign = _campaignManager.AllCampaigns[campaignIndex];
                scenarioId = campaign.ScenarioDatas[0].Id;
            }
            else
            {
                // Behind the progress campaign, the skip goes to the next campaign. If that
                // campaign is the progress one, play resumes at the progress scenario; otherwise
                // it starts at that campaign's last scenario. Example: current index 1 with
                // progress at index 3 moves to index 2 and its last scenario.
                campaignIndex++;
                campaign = _campaignManager.AllCampaigns[campaignIndex];
                scenarioId = campaign.Id == _campaignManager.CampaignProgressId 
                    ? _campaignManager.ScenarioProgressId 
                    : campaign.ScenarioDatas[campaign.ScenarioDatas.Count-1].Id;
            }

            _uiGameplayPopup.Hide(false);
            
            _gameUpdater.ChangeCameraTransitionsAvailability(true);

            // The campaign and scenario are begun before the combat data is created and saved, and
            // the restart comes last.
            _campaignManager.CampaignBegin(campaign.Id);
            _campaignManager.ScenarioBegin(scenarioId);
            CombatData data = _combatDataFactory.Create();

            _gameSerializer.Save(_campaignManager, data);
            _gameController.Restart();
        }
    }
}
