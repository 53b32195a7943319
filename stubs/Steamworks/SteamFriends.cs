// Stand-in for Steamworks.NET (Steamworks): SteamFriends. Steam is never initialised here, so every call fails
// as Steamworks.NET fails before SteamAPI.Init.
using System;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}
}
