/*
 * Exposes Unity's per-application persistent data folder as a static path.
 */
using UnityEngine;

namespace Evsalor.Fsm
{
	public class FsmPaths
	{
		public FsmPaths()
		{
		}
		
		public static string LocalDataPath()
		{
			return Application.persistentDataPath;
		}
	}
}
