// Where the game keeps its local files: the same place as the FSM's files.
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Globals
{
	public static class Paths
	{
		public static string LocalDataPath()
		{
			return FsmPaths.LocalDataPath();
		}
	}
}
