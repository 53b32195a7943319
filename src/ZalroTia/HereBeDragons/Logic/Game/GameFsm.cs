// State machine of the campaign board (game scene), the game-level counterpart of CombatFsm: it holds
// the game data and rules that the game states read through GameState.
using Evsalor.Fsm;
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Game
{
    public class GameFsm : FsmDispatcher
    {
        #region fields and properties

        private GameData _gameData;
        private IGameRules _gameRules;
        [Inject]
        private CampaignManager _campaignManager;

        public GameData GameData { get { return _gameData; } }
        public IGameRules GameRules { get { return _gameRules; } }
        public CampaignManager CampaignManager { get { return _campaignManager; } }
        #endregion

        #region methods

        public GameFsm()
        {
            this._name = "GameFsm";
        }

        /// <summary>
        /// Called again by GameController.Restart; the base Initialize drops the states of the
        /// previous run.
        /// </summary>
        public void Initialize(GameData newGameData, IGameRules newGameRules)
        {
            base.Initialize();

            _gameData = newGameData;
            _gameRules = newGameRules;
        }

        /// <summary>
        /// Every run of the board starts in MainGameState.
        /// </summary>
        public override void StartFsm()
        {
            ChangeState(new MainGameState(this));
        }
        #endregion
    }
}
