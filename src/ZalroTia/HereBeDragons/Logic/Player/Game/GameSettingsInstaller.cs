/*
 * ScriptableObject installer, created from the HBD/Game Settings asset menu, that forces the
 * configuration's Setup to the single Standard mode and binds the settings for GameInstaller to
 * inject.
 */
using ZalroTia.HereBeDragons.Data.Game;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Player.Game
{
    [CreateAssetMenu(menuName = "HBD/Game Settings")]
    public class GameSettingsInstaller : ScriptableObjectInstaller<GameSettingsInstaller>
    {
        public GameInstaller.GameSettings GameInstaller;

        public override void InstallBindings()
        {
            var standardMode = GameConfigurationMode.Standard;
            
            GameInstaller.GameConfiguration.Setup = new[] {standardMode};

            Container.BindInstance(GameInstaller);
        }
    }
}
