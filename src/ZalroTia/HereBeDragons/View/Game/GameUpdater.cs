/*
 * Turns switches of the game state machine into view animations, music, camera transitions, saves
 * and scene loads. OnDidSwitchStateEvent matches each pair of previous and next state types to one
 * handler. Most handlers pause _gameFsm, start a view step with a completion callback, and that
 * callback unpauses it, so the FSM waits until the animation ends. _currentRelocateData carries
 * relocation data across a hide animation to the setup that follows. Initialize must run before
 * any switch so the handlers are subscribed and _proCamera2DTransitionsFx is fetched.
 */
using System;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Game.Europe;
using ZalroTia.HereBeDragons.View.Menu;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using ZalroTia.HereBeDragons.Logic.Game;
using Logic.Game.State;
using Logic.Game.State.Phase;
using Evsalor.Fsm.State;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.System.Audio;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class GameUpdater : MonoBehaviour
    {
        [Inject]
        private ProCamera2D _mainCamera;
        [Inject]
        private GameFsm _gameFsm;
        [Inject]
        private CampaignManager _campaignManager;
        [Inject]
        private UI_GameHubManager _uiGameHubManager;
        [Inject]
        private UI_GameHeaderView _uiGameHeaderView;
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        [Inject]
        private UI_GameBoardView _uiGameBoardView;
        [Inject]
        private UI_GameplayConversation _uiGameplayPopup;
        [Inject]
        private UI_EuropePlaceManager _uiEuropePlaceManager;
        [Inject]
        private UI_ScenarioLoader _uiScenarioLoader;
        [Inject]
        private CombatDataFactory _combatDataFactory;
        [Inject]
        private GameSerializer _gameSerializer;
        [Inject]
        private UI_BigEuropeManager _uiBigEuropeManager;
        [Inject]
        private UI_GameManager _uiGameManager;
        [Inject]
        private UI_ScrollBanner _uiScrollBanner;
        [Inject]
        private RunSceneButton _menuButton;
        [Inject]
        private UI_CampaignHubManager _uiCampaignHubManager;
        [Inject]
        private UI_EndGameView _uiEndGameView;

        /// <summary>
        /// Fetched from the main camera in Initialize. Handlers subscribe to its end events for one
        /// transition, and each callback unsubscribes itself, so a subscription triggers its
        /// follow-up only once.
        /// </summary>
        private ProCamera2DTransitionsFX _proCamera2DTransitionsFx;
        /// <summary>
        /// Set in FinishRelocateScenarioFlow only while a Europe place is open, then read by
        /// HideEuropePlace once the hide animation ends. It is cleared when the relocate type is
        /// None or when RefreshGameViews closes the place.
        /// </summary>
        private RelocateData _currentRelocateData;
        /// <summary>
        /// Seconds WaitBeforeContinue holds the FSM paused after a Europe place finishes its setup.
        /// </summary>
        private const float WaitBeforeContinueTime = 1f;
        /// <summary>
        /// While true, Update unpauses the FSM on a left click or Space and clears the flag, so one
        /// input resumes it once.
        /// </summary>
        private bool _isClickToContinueMode;
        /// <summary>
        /// Read only by PrepareChooseCombatState. It starts true and changes only through
        /// ChangeCameraTransitionsAvailability.
        /// </summary>
        private bool _isCameraTransitionAvailable = true;

        public void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Without an FSM no state handlers are attached, but the camera effect and both
            // managers are still initialized below.
            if (_gameFsm != null)
            {
                _gameFsm.DidSendResponseEvent += OnDidSendResponseEvent;
                _gameFsm.DidSwitchStateEvent += OnDidSwitchStateEvent;
            }

            _proCamera2DTransitionsFx = _mainCamera.GetComponent<ProCamera2DTransitionsFX>();
            ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();
            
            // A StoryEnd scenario plays the camera enter transition right on load, with no pause
            // and no unpause tied to it.
            if (scenarioData != null && scenarioData.ScenarioType == ScenarioType.StoryEnd)
            {
                _proCamera2DTransitionsFx.TransitionEnter();
            }
           
            _uiBigEuropeManager.Initialize();
            _uiGameManager.Initialize();
        }

        protected void OnDidSendResponseEvent(BaseRequest baseRequest)
        {
            
        }

        /// <summary>
        /// The type pairs are all distinct, so at most one handler runs and any other switch is
        /// ignored. The popup and relocate handlers read their data from the next state, while the
        /// other Finish handlers read theirs from the state being left.
        /// </summary>
        protected void OnDidSwitchStateEvent(BaseState previousState, BaseState nextState)
        {
            if (previousState is InitialSetupGameState && nextState is MainGameState)
            {
               InitializeGame();
            }
            else if (previousState is BeginInterludiumGameState && nextState is BeginScenarioGameState)
            {
               PrepareBeginInterludium();
            }
            else if (previousState is BeginScenarioGameState && nextState is ChooseCombatGameState)
            {
               PrepareChooseCombatState();
            }
            else if (previousState is ProcessScenarioFlowGameState && nextState is PopupScenarioFlowGameState)
            {
               FinishPopupScenarioFlow(nextState as PopupScenarioFlowGameState);
            }
            else if (previousState is ProcessScenarioFlowGameState && nextState is RelocateScenarioFlowGameState)
            {
               FinishRelocateScenarioFlow(nextState as RelocateScenarioFlowGameState);
            }
            else if (previousState is HighlightEuropePlaceGameState && nextState is ProcessScenarioFlowGameState)
            {
               FinishHighlightEuropePlace(previousState as HighlightEuropePlaceGameState);
            }
            else if (previousState is SetupEuropePlaceGameState && nextState is ProcessScenarioFlowGameState)
            {
               FinishSetupEuropePlace(previousState as SetupEuropePlaceGameState);
            }
            else if (previousState is MoveCrowdGameState && nextState is ProcessScenarioFlowGameState)
            {
               FinishMoveCrowd(previousState as MoveCrowdGameState);
            }
            else if (previousState is EmbarkShipGameState && nextState is ProcessScenarioFlowGameState)
            {
               FinishEmbarkShip(previousState as EmbarkShipGameState);
            }
            else if (previousState is ShowScrollBannerState && nextState is ProcessScenarioFlowGameState)
            {
               FinishShowScrollBanner(previousState as ShowScrollBannerState);
            }
            else if (previousState is FinishInterludiumGameState && nextState is MainGameState)
            {
               FinishInterludium();
            }
            else if (previousState is RunCombatGameState && nextState is MainGameState)
            {
               FinishRunCombat();
            }
        }

        private void InitializeGame()
        {
            _hbdAudioManager.PlayMusic(MusicAssetID.GameTheme);           
            _hbdAudioManager.StopAmbient();
            
            // Music is switched before the board is built, and this also runs when a Europe place
            // must first be hidden.
            RefreshGameViews();
        }

        private void RefreshGameViews()
        {
            // If a Europe place view is open, the FSM is paused while it hides, and setup
            // continues in HideEuropePlaceInRefreshView. Otherwise the board is set up at once.
            if (_uiEuropePlaceManager.EuropePlaceContainer.uiEuropePlace != null)
            {
                _gameFsm.Pause();
                _uiEuropePlaceManager.Hide(HideEuropePlaceInRefreshView, true);
            }
            else
            {
                SetupGameView();
            }
        }

        private void HideEuropePlaceInRefreshView()
        {
            // Clearing the place and any pending relocation means later relocations see no open
            // place. Unpause comes after SetupGameView, so the FSM resumes on the rebuilt board.
            _uiEuropePlaceManager.EuropePlaceContainer.uiEuropePlace = null;
            _currentRelocateData = null;
            SetupGameView();
            _gameFsm.Unpause();
        }

        private void SetupGameView()
        {
            CampaignData campaignData = _campaignManager.GetCurrentCampaignData();
            ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();

            // Every non-Usual scenario uses the BigEurope board, and only Usual scenarios take the
            // campaign's own board. For example, a StoryEnd scenario gets BigEurope.
            GameBoardType gameBoardType = GameBoardType.BigEurope;
            if (scenarioData.ScenarioType == ScenarioType.Usual)
            {
                gameBoardType = campaignData.GameBoardType;
            }
            _uiGameBoardView.Initialize(gameBoardType, true);
            
            if (scenarioData.ScenarioType == ScenarioType.Usual)
            {
	            // The waypoints must exist before the hub is initialized, because the hub is given
	            // them for its route.
	            List<Vector3> posPoints = _uiGameBoardView.GetWaypoints(campaignData);
               
	            // When default booty prizes had to be filled in, the campaign is saved at once
	            // together with freshly created combat data.
	            bool combatDataChanged = _campaignManager.FixScenarioChosenBootyPrizesByDefaultValues(_combatDataFactory);
	            if (combatDataChanged)
	            {
		            CombatData combatData = _combatDataFactory.Create();
		            _gameSerializer.Save(_campaignManager, combatData);
	            }
	            
	            _uiCampaignHubManager.RefreshCampaignButtons(_campaignManager.AllCampaigns);
	            // This starts a callback chain: the finished hub route refreshes the header, and
	            // the end of the header animation calls SetupCurrentPoint.
	            _uiGameHubManager.Initialize(campaignData, posPoints, OnGameHubManagerRouteCompleted);
                _uiGameHeaderView.Initialize(_campaignManager.GetCurrentCampaignData());
            }
            else
            {
                // Non-Usual scenarios only clear the hub. The Big Europe setup below runs in both
                // cases.
                _uiGameHubManager.Clear();
            }

            _uiBigEuropeManager.Setup();
        }

        private void OnGameHubManagerRouteCompleted()
        {
            _uiGameHeaderView.RefreshView(_campaignManager.GetCurrentCampaignData(), OnActHeaderShowAnimationCompleted);
        }

        private void OnActHeaderShowAnimationCompleted()
        {
            _uiGameHubManager.SetupCurrentPoint();
        }

        public void ChangeCameraTransitionsAvailability(bool isAvailable)
        {
            _isCameraTransitionAvailable = isAvailable;
        }
        
        /// <summary>
        /// The FSM stays paused until OnTransitionEnterEnded, while the cutscene effect starts and
        /// the header hides.
        /// </summary>
        private void PrepareBeginInterludium()
        {            
            _gameFsm.Pause();
            _proCamera2DTransitionsFx.OnTransitionEnterEnded += OnTransitionEnterEnded;
            _proCamera2DTransitionsFx.TransitionEnter();
            _uiGameManager.StartCutsceneEffect();
            _uiGameHeaderView.Hide();
        }

        private void PrepareChooseCombatState()
        {
	        // When transitions are off, there is no pause and no camera transition. The ambient
	        // sound, cutscene stop and header show below run either way.
	        if (_isCameraTransitionAvailable)
	        {
		        _gameFsm.Pause(); // unpausing after camera transition
		        _proCamera2DTransitionsFx.OnTransitionEnterEnded += OnTransitionEnterEnded;
		        _proCamera2DTransitionsFx.TransitionEnter();    
	        }
	        
            _hbdAudioManager.PlayAmbient(SoundAssetID.GameAmbient, UnityEngine.Random.Range(0f, 10f));
            _uiGameManager.StopCutsceneEffect();
            _uiGameHeaderView.Show();
        }

        private void OnTransitionEnterEnded()
        {
            // Shared by both enter transitions. Removing itself first makes each subscription give
            // exactly one unpause.
            _proCamera2DTransitionsFx.OnTransitionEnterEnded -= OnTransitionEnterEnded;
            _gameFsm.Unpause();
        }

        private void FinishPopupScenarioFlow(PopupScenarioFlowGameState popupScenarioFlowGameState)
        {
            _gameFsm.Pause();
            // Subscribing before Show ensures the first click is caught. OnGamePlayPopupEnd
            // unsubscribes, so one click resumes the FSM once.
            _uiGameplayPopup.OnClicked += OnGamePlayPopupEnd;
            _uiGameplayPopup.Setup(popupScenarioFlowGameState.GameplayPopupData);
            _uiGameplayPopup.Show(true);
        }

        private void OnGamePlayPopupEnd()
        {
            _uiGameplayPopup.OnClicked -= OnGamePlayPopupEnd;

            _gameFsm.Unpause();
        }

        private void FinishRelocateScenarioFlow(RelocateScenarioFlowGameState relocateScenarioFlowGameState)
        {
            _gameFsm.Pause();
            
            // With a place open, the data waits in _currentRelocateData and HideEuropePlace
            // continues the work after the hide. Otherwise the new place is set up directly, and
            // unpausing comes from EuropePlaceSetupCompleted.
            if (_uiEuropePlaceManager.EuropePlaceContainer.uiEuropePlace != null)
            {
                _currentRelocateData = relocateScenarioFlowGameState.RelocateData;
                _uiEuropePlaceManager.Hide(HideEuropePlace, true);    
            }
            else
            {
                _uiEuropePlaceManager.Setup(relocateScenarioFlowGameState.RelocateData, EuropePlaceSetupCompleted);
            }
        }

        private void FinishHighlightEuropePlace(HighlightEuropePlaceGameState highlightEuropePlaceGameState)
        {
            _gameFsm.Pause();
            // The FSM stays paused until the highlight animation calls
            // HighlightEuropePlaceCompleted.
            _uiBigEuropeManager.HightlightPlace(highlightEuropePlaceGameState.HighlightEuropePlaceData.BigEuropePlaceType,
				HighlightEuropePlaceCompleted);
        }

        private void HighlightEuropePlaceCompleted()
        {
            _gameFsm.Unpause();
        }

        private void SetupEuropePlacePlaceCompleted()
        {
            _gameFsm.Unpause();
        }

        private void FinishSetupEuropePlace(SetupEuropePlaceGameState setupEuropePlaceGameState)
        {
            _gameFsm.Pause();
            // The place type, visibility flag and character ids all come from the state being
            // left. Unpausing waits for SetupEuropePlacePlaceCompleted.
            _uiBigEuropeManager.SetupPlace(setupEuropePlaceGameState.SetupEuropePlaceData.BigEuropePlaceType,
                setupEuropePlaceGameState.SetupEuropePlaceData.IsShow, setupEuropePlaceGameState.SetupEuropePlaceData.CharactersIds, SetupEuropePlacePlaceCompleted);
        }

        private void FinishMoveCrowd(MoveCrowdGameState moveCrowdGameState)
        {
            _gameFsm.Pause();
            // The crowd moves from Source to Destination, and the FSM resumes only in
            // MoveCrowdCompleted.
            _uiBigEuropeManager.MoveCrowd(moveCrowdGameState.MoveCrowdData.Source,
                moveCrowdGameState.MoveCrowdData.Destination, moveCrowdGameState.MoveCrowdData.CharactersIds, MoveCrowdCompleted);
        }

        private void MoveCrowdCompleted()
        {
            _gameFsm.Unpause();
        }

        private void FinishEmbarkShip(EmbarkShipGameState embarkShipGameState)
        {
            _gameFsm.Pause();
            _uiBigEuropeManager.EmbarkShip(embarkShipGameState.ShipEmbarkData.CharactersIds,
                embarkShipGameState.ShipEmbarkData.EmbarkShipType,
                EmbarkShipCompleted);
        }

        private void EmbarkShipCompleted()
        {
            _gameFsm.Unpause();
        }
        
        private void FinishShowScrollBanner(ShowScrollBannerState showScrollBannerState)
        {
            _gameFsm.Pause();
            // The banner text comes from the state being left. The FSM resumes when the banner
            // reports completion.
            _uiScrollBanner.Show(showScrollBannerState.ShowScrollBannerData.Text, ShowScrollBannerCompleted);
        }

        private void ShowScrollBannerCompleted()
        {
            _gameFsm.Unpause();
        }

        private void HideEuropePlace()
        {
            _uiEuropePlaceManager.EuropePlaceContainer.uiEuropePlace = null;
            // A None relocation only closes the place, so the FSM resumes at once with no extra
            // wait. Any other type opens the new place, and unpausing is delayed through
            // WaitBeforeContinue.
            if (_currentRelocateData.RelocateType == RelocateType.None)
            {
                _currentRelocateData = null;
                _gameFsm.Unpause();
            }
            else
            {
                _uiEuropePlaceManager.Setup(_currentRelocateData, EuropePlaceSetupCompleted);
            }
        }

        private void EuropePlaceSetupCompleted()
        {
            // Unpausing goes through a coroutine, so the FSM resumes WaitBeforeContinueTime
            // seconds after the place is set up.
            StartCoroutine(WaitBeforeContinue());
        }

        /// <summary>
        /// Fully qualified because the ZalroTia.HereBeDragons.System namespace hides the global
        /// System namespace here.
        /// </summary>
        private global::System.Collections.IEnumerator WaitBeforeContinue()
        {
            yield return new WaitForSeconds(WaitBeforeContinueTime);
            _gameFsm.Unpause();
        }

        private void FinishInterludium()
        {
            _gameFsm.Pause();
            // The game is saved before the exit transition starts. The remaining work runs once
            // the transition ends.
            SaveGameState();
            _proCamera2DTransitionsFx.OnTransitionExitEnded += OnTransitionExitEndedOnFinishInterludium;
            _proCamera2DTransitionsFx.TransitionExit();
        }

        private void OnTransitionExitEndedOnFinishInterludium()
        {
            _proCamera2DTransitionsFx.OnTransitionExitEnded -= OnTransitionExitEndedOnFinishInterludium;

            // The place is hidden through a call that gets no callback and false as its flag, and
            // its reference is then cleared. This makes RefreshGameViews take its direct
            // SetupGameView branch instead of pausing and hiding again.
            _uiEuropePlaceManager.Hide(null, false);
            _uiEuropePlaceManager.EuropePlaceContainer.uiEuropePlace = null;
            RefreshGameViews();
            
            CampaignData campaignData = _campaignManager.GetCurrentCampaignData();
            CampaignData campaignProgressData = _campaignManager.GetCampaignData(_campaignManager.CampaignProgressId);
            // The hub opens only when the current campaign is the progress campaign and the
            // progress scenario is its first. FindIndex gives -1 when the id is absent, so nothing
            // opens then. For example, a progress scenario at index 0 opens the hub.
            if (campaignData.Id == campaignProgressData.Id)
            {
                int scenarioIndex = campaignProgressData.ScenarioDatas.FindIndex(x => x.Id == _campaignManager.ScenarioProgressId);
                bool isFirstScenario = scenarioIndex == 0;
                if (isFirstScenario)
                {
                    _uiCampaignHubManager.Open(true);    
                }
            }
            
            _gameFsm.Unpause();
        }

        private void FinishRunCombat()
        {
            // Any scroll banner still showing is cancelled before the combat result is handled.
            _uiScrollBanner.Cancel();

			_gameFsm.Pause();
            ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();
            
            // With no scenario or a StoryEnd scenario, the end game view is shown and the method
            // returns with the FSM still paused.
            if (scenarioData == null || scenarioData.ScenarioType == ScenarioType.StoryEnd)
            {
                _uiGameManager.RemoveCutsceneEffect();
                _uiEndGameView.Show();
                return;
            }
            _uiScenarioLoader.RefreshView(_campaignManager.GetCurrentCampaignData().Id, _campaignManager.GetCurrentScenarioData().Id);
            _hbdAudioManager.StopAmbient();
            _proCamera2DTransitionsFx.OnTransitionExitEnded += ChangeScene;
            // The exit shader is set to Fade and applied through UpdateTransitionsShaders before
            // TransitionExit, so this exit fades. When it ends, ChangeScene runs.
            _proCamera2DTransitionsFx.TransitionShaderExit = TransitionsFXShaders.Fade;
            _proCamera2DTransitionsFx.UpdateTransitionsShaders();
            _proCamera2DTransitionsFx.TransitionExit();
        }

        private void ChangeScene()
        {
            // Saving happens when the fade ends, just before the combat scene replaces this one.
            SaveGameState();
            SceneManager.LoadScene("scn_combat");
        }

        private void SaveGameState()
        {
            // Fresh combat data is built, the first MankindData entry is replaced with the FSM's
            // first kind data, and the result is saved. For example, in [X, MankindData, Y] index
            // 1 is replaced. Without a MankindData entry, the data is saved as created.
            CombatData combatData = _combatDataFactory.Create();
            int mankindIndex = -1;
            for (int k = 0; k < combatData.KindDatas.Count; k++)
            {
                var kindData = combatData.KindDatas[k];
                if (kindData is MankindData)
                {
                    mankindIndex = k;
                    break;
                }               
            }
            if (mankindIndex != -1)
            {
              combatData.KindDatas[mankindIndex] = _gameFsm.GameData.KindDatas[0];  
            }
            
            _gameSerializer.Save(_campaignManager, combatData);
        }

        private void Update()
        {
            // Escape works as the menu button in every mode, before the click-to-continue check.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _menuButton.OnButtonPressed();
            }
            
            if (!_isClickToContinueMode)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                _isClickToContinueMode = false;
                _gameFsm.Unpause();
            }
        }
    }
}
