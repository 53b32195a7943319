/*
 * Registers the application's services with the Zenject container, and sets the order in which
 * they initialize at startup. InstallBindings runs four steps in sequence: it binds the locale
 * manager, then the data singletons and factories, then the scene objects set on this component,
 * and last the initialization priorities. Zenject calls Initialize on IInitializable services in
 * ascending priority order, so lower numbers run first. Application params run first at -102, then
 * the data saver, the locale manager, the serializer and the data factories. The campaign manager
 * runs last at -10.
 */
using Data.Character;
using Data.Player;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Menu;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Utils;
using Zenject;

namespace ZalroTia.HereBeDragons
{
    public class ApplicationInstaller : MonoInstaller
    {
        /// <summary>
        /// These public fields are filled in on the installer component in the Unity inspector, and
        /// InstallUpdaters registers them as they are.
        /// </summary>
        public HBDAudioManager HBDAudioManager;
        public HBDResourceManager HBDResourceManager;
        public UI_ScenarioLoader UIScenarioLoader;
        public UI_CaptainScenario UICaptainScenario;
        public Popup GenericPopup;

        public override void InstallBindings()
        {
            InstallLocale();
            InstallData();
            InstallUpdaters();
            InitExecutionOrder();
        }

        private void InstallLocale()
        {
            // NonLazy makes the container build the manager at startup rather than on its first
            // resolve.
            Container.Bind<HBDLocaleManager>().AsSingle().NonLazy();
            // AsSingle shares one instance per concrete type, so the IInitializable binding
            // resolves to the same manager bound above, and its Initialize runs once.
            Container.Bind<IInitializable>().To<HBDLocaleManager>().AsSingle();
        }

        private void InstallData()
        {
            // Binding to all interfaces and the concrete type lets callers inject by either. It
            // also registers IInitializable when the class implements it, which is what
            // InitExecutionOrder relies on.
            Container.BindInterfacesAndSelfTo<ApplicationDataSaver>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ApplicationParamsData>().AsSingle().NonLazy();
            // ImportParser is bound by its concrete type only, so none of its interfaces are
            // registered.
            Container.Bind<ImportParser>().AsSingle().NonLazy();


            Container.BindInterfacesAndSelfTo<CharacterPresetFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CaptainDataFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MonsterGuideDataFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EnvironmentEffectDataFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CombatActionDataFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CombatEntityDataFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CombatBoardFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<KindDataFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScenarioFlowFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScenarioFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CampaignFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CampaignManager>().AsSingle().NonLazy();

            // No execution order is given for this factory below, so it keeps Zenject's default
            // priority of 0, after every negative entry.
            Container.BindInterfacesAndSelfTo<CommandPointsAbilityFactory>().AsSingle().NonLazy();

            // Without NonLazy, the serializer is created when something first resolves it. Its
            // initializer priority is still set to -50 below.
            Container.BindInterfacesAndSelfTo<GameSerializer>().AsSingle();
        }

        private void InstallUpdaters()
        {
            // Each object is bound by its own type, so other classes can inject these scene
            // components directly.
            Container.BindInstance(HBDAudioManager);
            Container.BindInstance(HBDResourceManager);
            Container.BindInstance(UIScenarioLoader);
            Container.BindInstance(UICaptainScenario);
            Container.BindInstance(GenericPopup);
        }

        private void InitExecutionOrder()
        {
            // Only the priority number decides the order, not the order of the binds. For example,
            // MonsterGuideDataFactory is bound third but initializes at -18, after ScenarioFactory
            // at -20.
            Container.BindInitializableExecutionOrder<ApplicationParamsData>(-102);
            Container.BindInitializableExecutionOrder<ApplicationDataSaver>(-101);
            Container.BindInitializableExecutionOrder<HBDLocaleManager>(-100);

            // -50 puts the serializer after the locale manager (-100) and before every data
            // factory (-40 and up).
            Container.BindInitializableExecutionOrder<GameSerializer>(-50);

            //Toutes les data faites le plus tot possible pour ne pas interferer avec le reste du jeu
            //C'est pour cela qu'il faut toujours essayer de faire les data statiques au debut avant tout
            Container.BindInitializableExecutionOrder<CharacterPresetFactory>(-40);
            Container.BindInitializableExecutionOrder<CaptainDataFactory>(-39);
            Container.BindInitializableExecutionOrder<EnvironmentEffectDataFactory>(-35);
            Container.BindInitializableExecutionOrder<CombatActionDataFactory>(-30);
            Container.BindInitializableExecutionOrder<CombatEntityDataFactory>(-29);
            Container.BindInitializableExecutionOrder<KindDataFactory>(-25);
            Container.BindInitializableExecutionOrder<CombatBoardFactory>(-24);
            Container.BindInitializableExecutionOrder<ScenarioFlowFactory>(-22);
            Container.BindInitializableExecutionOrder<ScenarioFactory>(-20);
            // This factory initializes after ScenarioFactory at -20 and before CampaignFactory at
            // -15.
            Container.BindInitializableExecutionOrder<MonsterGuideDataFactory>(-18);
            Container.BindInitializableExecutionOrder<CampaignFactory>(-15);

            //Fait apres avec des dependances
            Container.BindInitializableExecutionOrder<CampaignManager>(-10);
        }
    }
}
