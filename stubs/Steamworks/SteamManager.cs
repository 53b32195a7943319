// Stand-in for the Steamworks.NET sample SteamManager (global namespace). The Steam API is never initialised
// in this build, so Initialized is always false.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}
