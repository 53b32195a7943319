/*
 * Drives startup of the game scene. Zenject calls Initialize, which restores saved campaign
 * progress when a save exists, builds fresh game data and rules into the shared GameFsm, and
 * starts world generation. When the world reports it is generated, the default wave objects start.
 * On the first Tick, the current scenario is loaded: if one is playable the FSM starts, otherwise
 * the end-game view is shown. AfterEndScreen marks the story complete, switches back to the
 * previous campaign, saves, and reloads the game scene.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.World;
using UnityEngine.SceneManagement;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Player.Game
{
    public class GameController : IInitializable, ITickable, global::System.IDisposable
    {
	    private bool _isStarted;
        private readonly GameFsm _gameFsm;
        
        private GameDataFactory _gameDataFactory;
        private GameRulesFactory _gameRulesFactory;

        [Inject] private CampaignManager _campaignManager;
        [Inject] private CombatDataFactory _combatDataFactory;
        [Inject] private GameSerializer _gameSerializer;
        [Inject] private CommandPointsAbilityFactory _commandPointsAbilityFactory;

        [Inject] private WaveMaker _waveMaker;
        [Inject] private HBDResourceManager _HBDResourceManager;
        [Inject] private WorldCreator _worldCreator;
        
        
        [Inject] private UI_EndGameView _uiEndGameView;

        public GameController(GameDataFactory newGameDataFactory, 
                              GameRulesFactory newGameRulesFactory,
			                  GameFsm newGameFsm)
        {
            _gameFsm = newGameFsm;

            _gameDataFactory = newGameDataFactory;
            _gameRulesFactory = newGameRulesFactory;
        }

        public void Initialize()
        {
            InitializeData();
            CreateWorld();
        }
        
        private void InitializeData()
        {
            // Only campaign state is loaded here; combat data is loaded later in Load, on the
            // first Tick.
            if(_gameSerializer.IsGameDataExist())
            {
                _gameSerializer.Load(_campaignManager);
            }
            
            GameData gameData = _gameDataFactory.Create();
            IGameRules gameRules = _gameRulesFactory.Create();
            
            _gameFsm.Initialize(gameData, gameRules);
        }

        /// <summary>
        /// Rebuilds data and rules and restarts the FSM without regenerating the world or
        /// restarting the waves.
        /// </summary>
        public void Restart()
        {
            InitializeData();
            _gameFsm.StartFsm();
        }

        private void CreateWorld()
        {
            // The handler unsubscribes itself on its first call, so waves start once per world
            // generation.
            _worldCreator.OnWoldGenerated += OnWoldGenerated;
            
            _worldCreator.Initialize();
        }
        
        private void OnWoldGenerated()
        {
            _worldCreator.OnWoldGenerated -= OnWoldGenerated;
            
            _waveMaker.StartWaveMaker(_HBDResourceManager.GetWaveObjectDefaultList());
        }

        public void Dispose()
        {

        }

        public void Tick()
        {
	        // The start is deferred to the first Tick and guarded by _isStarted, so it runs once
	        // and not on every frame.
	        if(!_isStarted)
	        {
		        _isStarted = true;
		        
		        bool isMenu = Load();

		        if (isMenu)
		        {
			        _gameFsm.StartFsm();
		        }
		        else
		        {
			        _uiEndGameView.Show();
		        }
	        }
        }

        /// <summary>
        /// Returns false only when a save exists but there is no current scenario or it is a story
        /// end. With no save, it begins the configured start campaign and returns true.
        /// </summary>
        private bool Load()
        {
	        if(_gameSerializer.IsGameDataExist())
	        {
		        ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();

		        if (scenarioData == null || scenarioData.ScenarioType == ScenarioType.StoryEnd)
		        {
			        return false;
		        }
		        
		        CombatData combatData = _combatDataFactory.Create();
		        
		        _gameSerializer.Load(_campaignManager, combatData, _commandPointsAbilityFactory);

		        // Finds the first MankindData among the loaded kinds; for example, kinds [other,
		        // Mankind, Mankind] give index 1. If none is found, slot 0 of the FSM data keeps
		        // the freshly created kind.
		        int index = -1;
		        for (int i = 0; i < combatData.KindDatas.Count; i++)
		        {
			        KindData kindData = combatData.KindDatas[i];

			        if (kindData is MankindData)
			        {
				        index = i;
				        break;
			        }
		        }

		        if(index != -1)
		        {
			        _gameFsm.GameData.KindDatas[0] = combatData.KindDatas[index];
		        }
	        }
	        else
	        {
		        _campaignManager.CampaignBegin(_gameFsm.GameData.StartCampaignId);
	        }

	        return true;
        }

        /// <summary>
        /// A freshly created CombatData is saved together with the switched campaign before the
        /// scene reloads.
        /// </summary>
        public void AfterEndScreen()
        {
	        _campaignManager.IsStoryCompleted = true;

	        CampaignData campaignData = _campaignManager.GetPreviousCampaign();
	        _campaignManager.SwitchCurrentCampaign(campaignData.Id);
	        CombatData combatData = _combatDataFactory.Create();
	        
	        _gameSerializer.Save(_campaignManager, combatData);
	        SceneManager.LoadScene("scn_game");
	    }
    }
}
