/*
 * Creates GameData from the stored game configuration, using the injected kind data factory. In
 * Standard mode the game gets one kind, fetched by a fixed id, and starts from a fixed campaign
 * id. Setup can swap the configuration between calls.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Game
{
    public class GameDataFactory : IFactory<GameData>, IInitializable
    {
        [Inject] private KindDataFactory _kindDataFactory;
        
        private GameConfiguration _gameConfiguration;

        private GameDataFactory(GameConfiguration newGameConfiguration)
        {
            Setup(newGameConfiguration);
        }

        public void Setup(GameConfiguration newGameConfiguration)
        {
            _gameConfiguration = newGameConfiguration;
        }

        public void Initialize()
        {
        }

        public GameData Create()
        {
            if (_gameConfiguration.IsSet(GameConfigurationMode.Standard))
            {
                return StandardGameData(new List<KindData>
                {
                    _kindDataFactory.GetConcreteData("ID_GameMankind"),
                });
            }

            // Any configuration without Standard mode set gets null rather than a game.
            return null;
        }

        protected GameData StandardGameData(List<KindData> kindDatas)
        {
            GameData gameData = new GameData(kindDatas, "ID_BeforeCampaign1");
            return gameData;
        }
    }
}
