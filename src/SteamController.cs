/*
 * Sets the SteamAppId and SteamGameId environment variables from an integer at startup, then logs
 * the Steam persona name if SteamManager reports initialized, or quits the application otherwise.
 */
using Steamworks;
using System;
using UnityEngine;

public class SteamController : MonoBehaviour
{
    void Start()
    {
        SetSteamId(0);

        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log(name);
        }
        else
        {
            Application.Quit();
        }
    }

    private void SetSteamId(int steamId)
    {
        Environment.SetEnvironmentVariable("SteamAppId", steamId.ToString());
        Environment.SetEnvironmentVariable("SteamGameId", steamId.ToString());
    }
}
