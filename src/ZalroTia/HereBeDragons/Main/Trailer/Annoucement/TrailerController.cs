/*
 * Starts the trailer world. On Initialize it subscribes to world generation and initializes the
 * WorldCreator; when generation finishes, it unsubscribes and starts the wave maker with the
 * trailer wave list. Tick and Dispose do nothing.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using ZalroTia.HereBeDragons.View.World;
using Zenject;

namespace ZalroTia.HereBeDragons.Main.Trailer.Annoucement
{
	public class TrailerController: IInitializable, ITickable, global::System.IDisposable
	{
		[Inject] private WorldCreator _worldCreator;
		[Inject] private WaveMaker _waveMaker;

		[Inject] private HBDResourceManager _HBDResourceManager;
		
		public void Initialize()
		{
			CreateWorld();
		}

		public void Dispose()
		{
			
		}
		
		public void Tick()
		{
			
		}
		
		private void CreateWorld()
		{
			// Subscribing before Initialize means a generation event raised during Initialize
			// itself is not missed.
			_worldCreator.OnWoldGenerated += OnWoldGenerated;
            
			_worldCreator.Initialize();
		}
        
		private void OnWoldGenerated()
		{
			_worldCreator.OnWoldGenerated -= OnWoldGenerated;
            
			_waveMaker.StartWaveMaker(_HBDResourceManager.GetTrailerWaveObjectDefaultList());
		}
		
	}
}
