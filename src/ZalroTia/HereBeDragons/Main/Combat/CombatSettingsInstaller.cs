/*
 * ScriptableObject installer, created from the asset menu, that sets the combat configuration's
 * Setup to a single Standard mode on every install. It then binds the settings object so
 * CombatInstaller can inject it.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Main.Combat
{
    [CreateAssetMenu(menuName = "HBD/Combat Settings")]
    public class CombatSettingsInstaller : ScriptableObjectInstaller<CombatSettingsInstaller>
    {
        [Inject] private CampaignManager _campaignManager;
        public CombatInstaller.CombatSettings CombatInstaller;
        
        public override void InstallBindings()
        {
            var standardMode = CombatConfigurationMode.Standard;
            CombatInstaller.CombatConfiguration.Setup = new []{ standardMode };
            
            Container.BindInstance(CombatInstaller);
        }
    }
}
