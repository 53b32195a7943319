using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;

using Zenject;
namespace ZalroTia.HereBeDragons.View.Game
{
	public class UI_CampaignStoryButton : TextButton
	{
		[Inject] private HBDLocaleManager _hbdLocaleManager;
		[Inject] private CampaignManager _campaignManager;
		[Inject] private GameUpdater _gameUpdater;
		[Inject] private CombatDataFactory _combatDataFactory;
		[Inject] private GameSerializer _gameSerializer;
		[Inject] private GameController _gameController;

		public override void Initialize()
		{
			base.Initialize();
			SetText(_hbdLocaleManager.GetString("STR_CampaignStoryButton"));
		}

		/// <summary>
		/// Restarts play at the first scenario of the campaign just before the current one. The first
		/// campaign in the list has none before it, so it restarts at its own first scenario.
		/// </summary>
		public override void OnButtonPressed()
		{
			base.OnButtonPressed();
			CampaignData campaignData = _campaignManager.GetCurrentCampaignData();
			int campaignIndex = _campaignManager.AllCampaigns.FindIndex(x => x.Id == campaignData.Id);
			campaignIndex = Mathf.Max(campaignIndex - 1, 0);
			campaignData = _campaignManager.AllCampaigns[campaignIndex];
			_gameUpdater.ChangeCameraTransitionsAvailability(true);
            _campaignManager.CampaignBegin(campaignData.Id);
			_campaignManager.ScenarioBegin(campaignData.ScenarioDatas[0].Id);
			CombatData combatData = _combatDataFactory.Create();
			_gameSerializer.Save(_campaignManager, combatData);
			_gameController.Restart();
		}
	}
}
