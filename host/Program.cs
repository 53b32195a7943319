// The host's program (it plays the engine's part): starts the game at the scene named on the command line, else the
// intro, and runs its frames at about 60 a second until the game quits.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var host = new GameHost();
			host.Start(args.Length > 0 ? args[0] : GameHost.FirstScene);
			Stopwatch clock = Stopwatch.StartNew();
			for (long frame = 1; !EngineLoop.QuitRequested; frame++)
			{
				host.RunFrames(1);
				TimeSpan wait = TimeSpan.FromSeconds(frame * (double)GameHost.FrameTime) - clock.Elapsed;
				if (wait > TimeSpan.Zero)
				{
					Thread.Sleep(wait);
				}
			}
		}
	}
}
