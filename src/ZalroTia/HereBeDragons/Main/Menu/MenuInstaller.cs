/*
 * Zenject installer for the menu scene. It binds CreditsDataFactory and MenuManager as non-lazy
 * singletons under their interfaces, and binds the scene's camera, updater, audio references,
 * resolution and language setters, and credits view as instances. It then sets the initialization
 * order of the two singletons.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Evsalor.DreamHome.View.Menu;
using ZalroTia.HereBeDragons.Data.Menu;
using ZalroTia.HereBeDragons.View.Menu;
using Zenject;

namespace ZalroTia.HereBeDragons.Main.Menu
{
	public class MenuInstaller : MonoInstaller
	{
        public MenuUpdater MenuUpdater;
        public AudioReferences AudioReferences;
        public ResolutionSetter ResolutionSetter;
        public LanguageSetter LanguageSetter;
        public ProCamera2D ProCamera2D;
        public UI_CreditsView UICreditsView;
        
        public override void InstallBindings()
        {
            InstallMenu();
            InstallUpdaters();
            
            InitExecutionOrder();
        }
		
        private void InstallMenu()
		{
			Container.BindInterfacesAndSelfTo<CreditsDataFactory>()
				 .AsSingle().NonLazy();

			Container.BindInterfacesAndSelfTo<MenuManager>()
				 .AsSingle().NonLazy();
			
        }
		
        private void InstallUpdaters()
        {
            Container.BindInstance(ProCamera2D);
            Container.BindInstance(MenuUpdater);
            Container.BindInstance(AudioReferences);
            Container.BindInstance(ResolutionSetter);
            Container.BindInstance(LanguageSetter);
			Container.BindInstance(UICreditsView);
        }
		
        private void InitExecutionOrder()
		{
			// Lower values initialize first, so CreditsDataFactory (-15) runs before MenuManager
			// (-10), and both run before bindings with the default order of zero.
			Container.BindInitializableExecutionOrder<CreditsDataFactory>(-15);
			
			Container.BindInitializableExecutionOrder<MenuManager>(-10);
		}
	}
}
