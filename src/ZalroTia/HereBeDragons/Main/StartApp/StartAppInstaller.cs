/*
 * Zenject installer for the start-up scene. It only binds the scene's updater, video controller
 * and intro view as instances for injection, and it binds no singletons and sets no initialization
 * order.
 */
using HereBeDragons.Video;
using ZalroTia.HereBeDragons.View.StartApp;
using Zenject;

namespace ZalroTia.HereBeDragons.Main.StartApp
{
	public class StartAppInstaller : MonoInstaller
	{
        public StartAppUpdater StartAppUpdater;
        public VideoController VideoController;
        public UI_GameIntro UIGameIntro;

        public override void InstallBindings()
		{
            InstallUpdaters();
            
            InitExecutionOrder();
        }

        private void InstallUpdaters()
		{
            Container.BindInstance(StartAppUpdater);
            Container.BindInstance(VideoController);
            Container.BindInstance(UIGameIntro);
        }
		
        private void InitExecutionOrder()
		{
			
		}
	}
}
