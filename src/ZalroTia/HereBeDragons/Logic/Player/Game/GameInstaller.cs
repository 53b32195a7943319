/*
 * Zenject installer for the game scene. It reads the GameConfiguration from the injected
 * GameSettings, binds the game and rules factories, the human player factory, GameController and
 * CombatDataFactory as singletons, and binds the scene objects assigned in the inspector as
 * instances so that other classes can receive them by injection. _gameConfiguration must be read
 * before InstallGame, because the factories take it as a construction argument.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Game.DevMode;
using ZalroTia.HereBeDragons.View.Game.Europe;
using ZalroTia.HereBeDragons.View.Menu;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.World;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Player.Game
{
	public class GameInstaller : MonoInstaller
	{
        /// <summary>
        /// The scene's single FSM is bound as an instance and also passed to GameController's
        /// constructor.
        /// </summary>
        public GameFsm GameFsm;
        public GameUpdater GameUpdater;
        
        public HumanPlayer HumanPlayerPrefab;
        
        public UI_DevHubManager UIDevHubManager;
        public WorldCreator WorldCreator;
        public WaveMaker WaveMaker;
        public UI_GameHubManager UIGameHubManager;

        public ProCamera2D ProCamera2D;

        public UI_GameBoardView UIGameBoardView;
        public UI_GameDevModePanel UIGameDevModePanel;
        public UI_GameHeaderView GameHeaderView;

        public UI_GameplayConversation UIGameplayConversation;
        public UI_EuropePlaceManager UIEuropePlaceManager;
        public UI_BigEuropeManager UIBigEuropeManager;
        
        public UI_GameManager UIGameManager;
        public TalkHeadsManager TalkHeadsManager;

        public UI_ScrollBanner UIScrollBanner;

        public UI_EndGameView UIEndGameView;
        public RunSceneButton MenuButton;
        
        public UI_CampaignHubManager CampaignHubManager;
        
        public UI_DevHubButton DevHubButtonPrefab;
        public UI_GameHubButton GameHubButtonPrefab;
        public UI_CampaignButton CampaignButtonPrefab;

        /// <summary>
        /// Supplied by GameSettingsInstaller, which binds the GameSettings object as an instance.
        /// </summary>
        [Inject] private GameSettings _settings;

        private GameConfiguration _gameConfiguration;
        
        public override void InstallBindings()
		{
            _gameConfiguration = _settings.GameConfiguration;
            
            InstallGame();
            InstallUpdaters();
            
            InitExecutionOrder();
        }
		
        private void InstallGame()
        {
            // NonLazy makes Zenject create these factories when the container is built, rather
            // than on first request.
            Container.Bind<GameDataFactory>()
	           .AsSingle().WithArguments(_gameConfiguration).NonLazy();
            Container.Bind<GameRulesFactory>()
	           .AsSingle().WithArguments(_gameConfiguration).NonLazy();
            // Unlike the factories above, this one is lazy and receives the player prefab as its
            // argument.
            Container.Bind<HumanPlayerFactory>()
	           .AsSingle().WithArguments(HumanPlayerPrefab);
            
            Container.BindInstance(HumanPlayerPrefab);
            Container.BindInstance(GameFsm);

            // Binding the interfaces registers GameController as IInitializable, ITickable and
            // IDisposable, so Zenject calls Initialize, Tick and Dispose. WithArguments supplies
            // GameFsm, and the two factories come from the bindings above.
            Container.BindInterfacesAndSelfTo<GameController>()
	                 .AsSingle().WithArguments(GameFsm);
            
            // The combat factory gets a new default CombatConfiguration rather than one from the
            // settings.
            Container.BindInterfacesAndSelfTo<CombatDataFactory>()
	                 .AsSingle().WithArguments(new CombatConfiguration()).NonLazy();
            
            // Each button factory is given the prefab it instantiates.
            Container.Bind<UI_GameHubButtonFactory>()
	                 .AsSingle().WithArguments(GameHubButtonPrefab);
            
            Container.Bind<UI_DevHubButtonFactory>()
	                 .AsSingle().WithArguments(DevHubButtonPrefab);
			
            Container.Bind<UI_CampaignButtonFactory>()
	                 .AsSingle().WithArguments(CampaignButtonPrefab);
        }

        /// <summary>
        /// Each field is bound as the exact object assigned in the scene, under its declared type.
        /// </summary>
        private void InstallUpdaters()
		{
            Container.BindInstance(WorldCreator);
            Container.BindInstance(WaveMaker);
            Container.BindInstance(GameUpdater);
            Container.BindInstance(UIDevHubManager);
            Container.BindInstance(UIGameHubManager);
            Container.BindInstance(UIGameBoardView);
            Container.BindInstance(UIGameDevModePanel);
            Container.BindInstance(ProCamera2D);
			Container.BindInstance(GameHeaderView);
            Container.BindInstance(UIGameplayConversation);
            Container.BindInstance(UIEuropePlaceManager);
            Container.BindInstance(UIBigEuropeManager);
            Container.BindInstance(UIGameManager);
            Container.BindInstance(TalkHeadsManager);
            Container.BindInstance(UIScrollBanner);
            Container.BindInstance(UIEndGameView);
            Container.BindInstance(MenuButton);
            Container.BindInstance(CampaignHubManager);
        }
		
        /// <summary>
        /// No execution order is set, so the default initialize order applies.
        /// </summary>
        private void InitExecutionOrder()
		{
			
		}
		
        /// <summary>
        /// Serializable so it can be edited inside the GameSettingsInstaller asset.
        /// </summary>
        [global::System.Serializable]
        public class GameSettings
        {
            public GameConfiguration GameConfiguration;
        }
	}
}
