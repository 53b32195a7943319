/*
 * Zenject installer for the trailer scene. It binds TrailerController as a singleton under its
 * interfaces, so Zenject calls its Initialize, and binds the camera, updater, world creator, wave
 * maker, battle trailer and ship assigned in the scene as instances. TrailerController injects
 * WorldCreator and WaveMaker from these bindings.
 */
using ZalroTia.HereBeDragons.View.Trailer;
using Zenject;
using ZalroTia.HereBeDragons.View.World;
using Com.LuisPedroFonseca.ProCamera2D;

namespace ZalroTia.HereBeDragons.Main.Trailer.Annoucement
{
	public class TrailerInstaller : MonoInstaller
	{
        public ProCamera2D MainCamera;
        public WorldCreator WorldCreator;
        /// <summary>
        /// If a WaveMakerSpecial is assigned here, it is bound as WaveMaker, and injected users get
        /// its override.
        /// </summary>
        public WaveMaker WaveMaker;
		public TrailerUpdater TrailerUpdater;
		public ColumbusShip ColumbusShip;
		public BattleTrailer BattleTrailer;
		
		public override void InstallBindings()
		{
			InstallTrailer();
            InstallUpdaters();
            
            InitExecutionOrder();
        }
		
		private void InstallTrailer()
        {
            Container.BindInterfacesAndSelfTo<TrailerController>()
	                 .AsSingle();
        }
		
		private void InstallUpdaters()
		{
			Container.BindInstance(MainCamera);
			Container.BindInstance(TrailerUpdater);
            Container.BindInstance(WorldCreator);
            Container.BindInstance(WaveMaker);
		    Container.BindInstance(BattleTrailer);
		    Container.BindInstance(ColumbusShip);
		}
		
		private void InitExecutionOrder()
		{
			
		}
	}
	
}
