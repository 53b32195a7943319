// Builds the game rules for the game configuration, as CombatRulesFactory does for combat.
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Game.Rules
{
    public class GameRulesFactory
    {
        /// <summary>
        /// Zenject fills this after the constructor runs, so Create must be called after injection.
        /// </summary>
        [Inject] private CommandPointsAbilityFactory _commandPointsAbilityFactory;

        private GameConfiguration _gameConfig;

        public GameRulesFactory(GameConfiguration newGameConfig)
        {
            _gameConfig = newGameConfig;
        }

        public IGameRules Create()
        {
            // Only the Standard mode has rules; any other configuration yields null.
            if (_gameConfig.IsSet(GameConfigurationMode.Standard))
            {
                // Each call builds new rules around the injected factory, from which their
                // AddCPAbility and AddAllCPAbilities draw abilities.
                return new StandardGameRules(_commandPointsAbilityFactory);
            }

            return null;
        }
    }
}
