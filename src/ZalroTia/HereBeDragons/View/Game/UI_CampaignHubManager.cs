/*
 * Runs the world-map campaign popup. RefreshCampaignButtons makes or reuses one button per display
 * number, up to and including the campaign in progress, and marks the current one. Open then hides
 * that button, slides a fog sprite away and drops the button back in; the end of that tween starts
 * the button's current-state animation. While the popup is open, a cherub plays on open and again
 * every 20 to 40 seconds, and its "warmEnd" Spine event blows a wind sprite and spins the compass.
 * Picking a campaign locks input, saves a new start point and restarts the game; input comes back
 * when the hide animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using Data.Player;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Utils;
using _Game.Scripts.Data.Character;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
	public class UI_CampaignHubManager : BasePopup
	{
		[Inject] private UI_CampaignButtonFactory _uiCampaignButtonFactory;
		[Inject] private CampaignManager _campaignManager;
		[Inject] private CombatDataFactory _combatDataFactory;
		[Inject] private GameSerializer _gameSerializer;
		[Inject] private GameController _gameController;
		[Inject] private UI_GameplayConversation _uiGameplayPopup;
		[Inject] private UI_GameBoardView _uiGameBoardView;
		[Inject] private GameUpdater _gameUpdater;
		[Inject] private UI_GameHubManager _uiGameHubManager;
		[Inject] private HBDLocaleManager _hbdLocaleManager;
		[Inject] private HBDAudioManager _hbdAudioManager;

		[SerializeField] private Transform _campaignButtonsParent;

		[SerializeField] private Transform _fogOfWar;
		[SerializeField] private int _windMovementValue = 2;

		[SerializeField] private HBDAnimation _cherub;
		[SerializeField] private GameObject _cherubWind;

		[SerializeField] private RectTransform _compassPointer;

		[SerializeField] private TextMeshProUGUI _mapLabel;

		[SerializeField] private Transform _fogOfWarAnimation;
		[SerializeField] private float _progressButtonAnimationTime = 0.5f;
		[SerializeField] private float _fogAnimationOffset = -1000;
		[SerializeField] private float _fogAnimationTime = 2;

		/// <summary>
		/// Keyed by the number from GetMainCampaignNumberToDisplay, not by list index, so campaigns
		/// that map to the same number share one button. Buttons are added here once and reused on
		/// every refresh.
		/// </summary>
		Dictionary<int, UI_CampaignButton> _campaignButtons = new Dictionary<int, UI_CampaignButton>();
		private Vector3 _fogOfWarAnimationStartPosition;

		private const string WarmEndEventName = "warmEnd";

		private Vector3 _cherubWindStartPostion;

		/// <summary>
		/// Set by a button press and cleared at the end of ChangeCampaign, which does nothing while
		/// this is null or empty.
		/// </summary>
		private string _chosenCampaignDataId;

		private bool _isInitialized;
		private bool _isCherubAnimationPlaying;

		/// <summary>
		/// Countdown in seconds for the cherub. Open plays the cherub itself, so on the next frame
		/// this 0 drops below zero, the play is skipped because one is running, and the timer is
		/// reset to 20 to 40 seconds.
		/// </summary>
		private float _cherubAnimationStartTime;
		/// <summary>
		/// Cached for the idle animation, while AnimateCherub looks up the concrete
		/// SkeletonAnimation each time.
		/// </summary>
		private Spine.Unity.ISkeletonAnimation _cherubSkeletonAnimation;

		private void Awake()
		{
			_cherubSkeletonAnimation = _cherub.GetComponent<Spine.Unity.ISkeletonAnimation>();
		}

		/// <summary>
		/// Subscribed to each button in CreateButton. The id must be stored before ChangeCampaign
		/// reads it. The buttons and the cancel button stay disabled until OnAnimationEnded(false),
		/// so a second press cannot start another change during the close.
		/// </summary>
		void OnCampaignSelected(string campaignDataId)
		{
			_chosenCampaignDataId = campaignDataId;
            _uiGameplayPopup.Hide();
            _uiGameHubManager.ChangeCaptainVisibility(false);
            ChangeButtonsInteraction(false);
			ChangeCampaign();
			Close();
		}

		/// <summary>
		/// Caches the start positions that Open and OnCherubWindAnimCompleted restore. The flag
		/// lets RefreshCampaignButtons run this first if it is called before any other
		/// initialization.
		/// </summary>
		protected override void Initialize()
		{
			_isInitialized = true;
			_fogOfWarAnimationStartPosition = _fogOfWarAnimation.localPosition;
			_fogOfWarAnimation.gameObject.SetActive(false);
			_mapLabel.text = _hbdLocaleManager.GetString("STR_WorldMapLabel");
			_cherubWindStartPostion = _cherubWind.transform.localPosition;
			base.Initialize();
		}

		public void Open(bool withAnimation)
		{
			Open();

			// The campaign in progress must map to a display number that RefreshCampaignButtons
			// gave a button, since the dictionary indexer below throws KeyNotFoundException
			// otherwise.
			string currentProgressCampaignId = _campaignManager.CampaignProgressId;
			CampaignData campaigndata = _campaignManager.AllCampaigns.Find(x => x.Id == currentProgressCampaignId);
			int campaignNumber = _campaignManager.GetMainCampaignNumberToDisplay(campaigndata);
			RefreshCampaignButtons(_campaignManager.AllCampaigns);
			// The button starts hidden with its current-state animation off, so
			// AnimateProgressButton can reveal it once the fog moves.
			_campaignButtons[campaignNumber].gameObject.SetActive(false);
			_campaignButtons[campaignNumber].AnimateCurrentButton(false);
			_fogOfWarAnimation.gameObject.SetActive(true);
			_fogOfWarAnimation.localPosition = _fogOfWarAnimationStartPosition;
			// The fog is reset before each tween so repeated opens start in the same place. With
			// the defaults it moves 1000 units down over 2 seconds, starting after 0.3 seconds.
			LeanTween.moveLocal(_fogOfWarAnimation.gameObject, new Vector3(_fogOfWarAnimationStartPosition.x, _fogOfWarAnimationStartPosition.y + _fogAnimationOffset, _fogOfWarAnimationStartPosition.z), _fogAnimationTime).setEase(LeanTweenType.easeOutQuad).setDelay(0.3f);
			StartCoroutine(AnimateProgressButton(_campaignButtons[campaignNumber]));
			AnimateCherub();
		}

		/// <summary>
		/// After 1 second the button appears at 2.4 times its size, 100 units above its spot. Two
		/// tweens then bring it back to scale 1 and its start position over
		/// _progressButtonAnimationTime. Only the scale tween reports completion.
		/// </summary>
		IEnumerator AnimateProgressButton(UI_CampaignButton button)
		{
			yield return new WaitForSeconds(1);
			button.transform.localScale = new Vector3(2.4f, 2.4f, 2.4f);
			Vector3 startPosition = button.transform.localPosition;
			button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y + 100, button.transform.localPosition.z);
			button.gameObject.SetActive(true);
			LeanTween.scale(button.gameObject, Vector3.one, _progressButtonAnimationTime).setEase(LeanTweenType.easeSpring).setOnComplete(OnProgressButtonCampaignAnimationCompleted);
			LeanTween.moveLocal(button.gameObject, startPosition, _progressButtonAnimationTime).setEase(LeanTweenType.easeOutQuad);
		}

		/// <summary>
		/// Looks up the current campaign number again rather than using animatedObject, then turns
		/// on that button's animation and hides the fog sprite.
		/// </summary>
		void OnProgressButtonCampaignAnimationCompleted(object animatedObject)
		{
			string currentProgressCampaignId = _campaignManager.CampaignProgressId;
			CampaignData campaigndata = _campaignManager.AllCampaigns.Find(x => x.Id == currentProgressCampaignId);
			int campaignNumber = _campaignManager.GetMainCampaignNumberToDisplay(campaigndata);
			_campaignButtons[campaignNumber].AnimateCurrentButton(true);
			_fogOfWarAnimation.gameObject.SetActive(false);
		}

		public void Update()
		{
			if(IsOpen == false)
			{
				return;
			}
			// Counts down only while the popup is open. When the timer passes zero it starts a
			// cherub play unless one is still running, and it reschedules in every case.
			_cherubAnimationStartTime -= Time.deltaTime;

			if (_cherubAnimationStartTime < 0)
			{
				if(_isCherubAnimationPlaying == false)
				{
					AnimateCherub();
				}
				_cherubAnimationStartTime = Random.Range(20f, 40f);
			}
		}

		/// <summary>
		/// The completion callback sets the flag back to false and returns the cherub to idle.
		/// OnTriggerWindBlow receives the Spine events fired during the attack animation.
		/// </summary>
		void AnimateCherub()
		{
			_hbdAudioManager.PlaySound(SoundAssetID.CherubInflate);
			_isCherubAnimationPlaying = true;
			_cherub.PlayAnimation(AnimationType.Attack, _cherub.GetComponent<Spine.Unity.SkeletonAnimation>(), (animationId) => 
			{
				OnCherubAnimCompleted();
            }, 0f, OnTriggerWindBlow);
		}

		void ChangeButtonsInteraction(bool isInteractive)
		{
			// _cancelButton belongs to the base popup and is locked together with every campaign
			// button.
			_cancelButton.Enable(isInteractive);
			foreach(KeyValuePair<int, UI_CampaignButton> entry in _campaignButtons)
			{
				entry.Value.ChangeButtonInteraction(isInteractive);
			}
		}

		void OnTriggerWindBlow(int animationId, Spine.Event e)
		{
			// Null events and events with other names are ignored; only the warmEnd event starts
			// the wind and the compass spin.
			if(e == null || e.data == null)
			{
				return;
			}

			if(e.data.Name == WarmEndEventName)
			{
				// The wind moves right by _windMovementValue from its current position over 1.5
				// seconds. OnCherubWindAnimCompleted puts it back at the cached start so the next
				// blow begins from the same point.
				Vector3 cherubWindTarget = _cherubWind.transform.localPosition;
				_cherubWind.SetActive(true);
				LeanTween.moveLocal(_cherubWind, new Vector3(cherubWindTarget.x + _windMovementValue, cherubWindTarget.y, cherubWindTarget.z), 1.5f).setEase(LeanTweenType.easeOutQuart).setOnComplete(OnCherubWindAnimCompleted);
				// The compass snaps to -5 degrees, then makes one full 360-degree shake turn over
				// 3 seconds, repeated once ping-pong.
				_compassPointer.localEulerAngles = new Vector3(0, 0, -5);
 				LeanTween.rotateAroundLocal(_compassPointer, Vector3.forward, 360, 3).setEase(LeanTweenType.easeShake).setRepeat(1).setLoopPingPong();
			}
		}

		void OnCherubWindAnimCompleted()
		{
			_cherubWind.SetActive(false);
			_cherubWind.transform.localPosition = _cherubWindStartPostion;
		}

		void OnCherubAnimCompleted()
		{
			_isCherubAnimationPlaying = false;
			_cherub.PlayAnimation(AnimationType.Idle, _cherubSkeletonAnimation);
		}

		protected override void OnAnimationEnded(bool isShown)
		{
			base.OnAnimationEnded(isShown);
			// After showing, the compass swings 15 degrees back and forth with no end, since
			// setRepeat(-1) loops forever. After hiding, input and camera transitions are
			// restored, undoing OnCampaignSelected and ChangeCampaign.
			if (isShown == true)
			{
				_compassPointer.localEulerAngles = new Vector3(0, 0, -5);
 				LeanTween.rotateAroundLocal(_compassPointer, Vector3.forward, 15, 2).setEase(LeanTweenType.easeSpring).setRepeat(-1).setLoopPingPong();
			}
			else
			{
				ChangeButtonsInteraction(true);
				_gameUpdater.ChangeCameraTransitionsAvailability(true);
			}
		}

		void ChangeCampaign()
		{
			if(string.IsNullOrEmpty(_chosenCampaignDataId))
			{
				return;
			}
			CampaignData chosenCampaign = _campaignManager.AllCampaigns.Find(x => x.Id == _chosenCampaignDataId);
			string campaignProgressId = _campaignManager.CampaignProgressId;
			string scenarioId = null;

			// The campaign in progress resumes at its saved scenario; any other campaign starts at
			// its last scenario. For example, picking an earlier campaign with five scenarios
			// starts its fifth.
			if(chosenCampaign.Id == campaignProgressId)
			{
				scenarioId = _campaignManager.ScenarioProgressId;
			}
			else
			{
				scenarioId = chosenCampaign.ScenarioDatas[chosenCampaign.ScenarioDatas.Count - 1].Id;
			}

			// Camera transitions stay off until OnAnimationEnded(false). Progress is set before
			// the save so the saved state matches the restart.
			_gameUpdater.ChangeCameraTransitionsAvailability(false);
			_campaignManager.CampaignBegin(_chosenCampaignDataId);
			_campaignManager.ScenarioBegin(scenarioId);
			CombatData combatData = _combatDataFactory.Create();
			_gameSerializer.Save(_campaignManager, combatData);
			_gameController.Restart();
			_chosenCampaignDataId = null;
		}

		/// <summary>
		/// Uses fixed scale and position values for display numbers 1 through 9. Any other number,
		/// including -1, leaves the fog unchanged.
		/// </summary>
		void SetUpFogOfWar(int campaignNumber)
		{
			switch(campaignNumber)
			{
				case 1:
					_fogOfWar.localScale = new Vector3(0.27f, 0.23f, 1);
					_fogOfWar.localPosition = new Vector3(82f, 128, 0);
					break;
				case 2:
					_fogOfWar.localScale = new Vector3(0.27f, 0.3f, 1);
					_fogOfWar.localPosition = new Vector3(82f, 158f, 0);
					break;
				case 3:
					_fogOfWar.localScale = new Vector3(0.35f, 0.35f, 1);
					_fogOfWar.localPosition = new Vector3(40f, 188, 0);
					break;
				case 4:
					_fogOfWar.localScale = new Vector3(0.42f, 0.38f, 1);
					_fogOfWar.localPosition = new Vector3(-41f, 199, 0);
					break;
				case 5:
					_fogOfWar.localScale = new Vector3(0.45f, 0.45f, 1);
					_fogOfWar.localPosition = new Vector3(-32f, 215, 0);
					break;
				case 6:
					_fogOfWar.localScale = new Vector3(0.45f, 0.45f, 1);
					_fogOfWar.localPosition = new Vector3(-19f, 187, 0);
					break;
				case 7:
					_fogOfWar.localScale = new Vector3(0.45f, 0.45f, 1);
					_fogOfWar.localPosition = new Vector3(-19f, 150, 0);
					break;
				case 8:
					_fogOfWar.localScale = new Vector3(0.45f, 0.5f, 1);
					_fogOfWar.localPosition = new Vector3(-19f, 135, 0);
					break;
				case 9:
					_fogOfWar.localScale = new Vector3(0.45f, 0.55f, 1);
					_fogOfWar.localPosition = new Vector3(-19f, 100, 0);
					break;
			}
		}

		UI_CampaignButton CreateButton(int campaignNumber)
		{
			GameObject button = _uiCampaignButtonFactory.Create(_campaignButtonsParent);
			UI_CampaignButton uiCampaignButtom = button.GetComponent<UI_CampaignButton>();
			// Subscribed once per button, because later refreshes reuse the button instead of
			// calling this again.
			uiCampaignButtom.OnCampaignChosen += OnCampaignSelected;
			_campaignButtons.Add(campaignNumber, uiCampaignButtom);
			return uiCampaignButtom;
		}

		/// <summary>
		/// Collects the captains from scenarios 0 through CurrentScenario inclusive, so
		/// CurrentScenario must be below ScenarioDatas.Count. It skips interludes, missing
		/// captains, repeated IDs and any Normal-talk captain once one is listed. For example,
		/// A(Normal), B(Normal), A, C(other) gives [A, C].
		/// </summary>
		void RefreshCampaignButton(UI_CampaignButton campaignButton, CampaignData campaignData, int campaignNumber)
		{
			List<CaptainData> resultScenarioDataList = new List<CaptainData>();

			for (int i = 0; i < campaignData.CurrentScenario + 1; i++)
			{
				CaptainData currentCaptainData = campaignData.ScenarioDatas[i].CaptainData;
				if (campaignData.ScenarioDatas[i].ScenarioType == ScenarioType.Interludium ||
					currentCaptainData == null ||
					resultScenarioDataList.Exists(x=>x.ID == currentCaptainData.ID) ||
					(currentCaptainData.CharacterPresetData.TalkStyle == CharacterTalkStyle.Normal && resultScenarioDataList.Exists(x=>x.CharacterPresetData.TalkStyle == CharacterTalkStyle.Normal)))
				{
					continue;
				}
				resultScenarioDataList.Add(currentCaptainData);
			}
			campaignButton.RefreshView(campaignData.Id, campaignNumber, new Vector2(campaignData.X, campaignData.Y), resultScenarioDataList);
		}

		public void RefreshCampaignButtons(List<CampaignData> campaigns)
		{
			if (_isInitialized == false)
			{
				Initialize();
			}
			string currentProgressCampaignId = _campaignManager.CampaignProgressId;
			// The index comes from AllCampaigns but indexes the campaigns argument, so both lists
			// must share order. If the id is not found, the index is -1, the loop never runs, and
			// the fog is left as it was.
			int currentProgressScenarioIndex = _campaignManager.AllCampaigns.FindIndex(x => x.Id == currentProgressCampaignId);
			
			UI_CampaignButton uiCampaignButton = null;
			int campaignNumber = -1;
			// When several campaigns share a display number, the later campaign's data overwrites
			// the same button.
			for (int i = 0; i < currentProgressScenarioIndex + 1; i++)
			{
				CampaignData campaignData = campaigns[i];
				campaignNumber = _campaignManager.GetMainCampaignNumberToDisplay(campaignData);
				if (campaignNumber == -1)
				{
					continue;
				}

				if(_campaignButtons.ContainsKey(campaignNumber) == false)
				{
					uiCampaignButton = CreateButton(campaignNumber);
				}
				else
				{
					uiCampaignButton = _campaignButtons[campaignNumber];
				}
				
				RefreshCampaignButton(uiCampaignButton, campaignData, campaignNumber);
				// Only the campaign in progress gets the current state; every earlier one gets the
				// normal state.
				if(i == currentProgressScenarioIndex)
				{
					uiCampaignButton.SetCurrentState();
				}
				else
				{
					uiCampaignButton.SetNormalState();
				}
			}

			// Uses the number of the last campaign handled, which is the one in progress. If that
			// campaign maps to -1, the fog is unchanged.
			SetUpFogOfWar(campaignNumber);
		}
	}
}
