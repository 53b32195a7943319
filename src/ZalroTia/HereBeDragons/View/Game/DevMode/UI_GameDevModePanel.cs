/*
 * A developer panel that connects three toggles to the game board grid, a combat-run flag on the
 * dev hub manager, and a talking-head tester object. Awake subscribes listeners to whichever
 * toggles are assigned. Start restores the combat-run flag from PlayerPrefs and applies the
 * toggles' starting states. Show initializes the hub manager with all campaigns once, then
 * activates the panel; Hide only deactivates it.
 */
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.View.DevMode;
using ZalroTia.HereBeDragons.View.Game.Europe;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Game.DevMode
{
	public class UI_GameDevModePanel : MonoBehaviour
	{
		public Toggle GridToggle;
		public Toggle RunCombatToggle;
		public Toggle CharacterGeneratorToggle;
		public UI_DevHubManager UiDevHubManager;
		public TalkHeadTester TalkHeadTester;
		
		[Inject] private UI_GameBoardView _uiGameBoardView;
		[Inject] private CampaignManager _campaignManager;
		[Inject] private UI_BigEuropeManager _uiBigEuropeManager;
		
		/// <summary>
		/// Makes InitializeHubManager pass the campaign list to the hub manager only on the first
		/// Show.
		/// </summary>
		private bool _isHubManagerInitialized;

		private void Awake()
		{
			if (GridToggle)
			{
				GridToggle.onValueChanged.AddListener(GridToggleValueChanged);
			}
			if (RunCombatToggle)
			{
				RunCombatToggle.onValueChanged.AddListener(RunCombatToggleValueChanged);
			}
			if (CharacterGeneratorToggle)
			{
				CharacterGeneratorToggle.onValueChanged.AddListener(CharacterGeneratorToggleValueChanged);
			}
		}
		
		private const string PlayerPrefsKey = "IsCombatRun";
		
		private void Start()
		{
			// A missing key defaults to 1, so combat run starts enabled on first launch; any
			// stored value other than 1 turns it off.
			var combatRunTestModeValue = PlayerPrefs.GetInt(PlayerPrefsKey, 1);
			if (combatRunTestModeValue == 1)
			{
				UiDevHubManager.IsCombatRun = true;
			}
			else
			{
				UiDevHubManager.IsCombatRun = false;
			}
			if (GridToggle.isOn)
			{
				_uiGameBoardView.EnableGrid(true);
			}
			// Because the listener is added in Awake, this assignment fires
			// RunCombatToggleValueChanged when it changes the toggle, which writes the same value
			// back to PlayerPrefs.
			RunCombatToggle.isOn = UiDevHubManager.IsCombatRun;

			if (CharacterGeneratorToggle.isOn)
			{
				TalkHeadTester.gameObject.SetActive(true);
			}
		}
		
		private void InitializeHubManager()
		{
			if (_isHubManagerInitialized) 
			{
				return;
			}

			_isHubManagerInitialized = true;
			UiDevHubManager.Initialize(_campaignManager.AllCampaigns);
		}

		public void Show()
		{
			InitializeHubManager();
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
		
		private void GridToggleValueChanged(bool newValue)
		{
			_uiGameBoardView.EnableGrid(newValue);
		}

		private void RunCombatToggleValueChanged(bool newValue)
		{
			UiDevHubManager.IsCombatRun = newValue;
			// Stored as 1 or 0 to match the check in Start.
			var newState = UiDevHubManager.IsCombatRun ? 1 : 0;
			PlayerPrefs.SetInt(PlayerPrefsKey, newState);
		}

		private void CharacterGeneratorToggleValueChanged(bool newValue)
		{
			TalkHeadTester.gameObject.SetActive(newValue);
		}
	}
}
