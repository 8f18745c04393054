/*
 * Integer get and set wrappers over PlayerPrefs; a key that was never set reads as 0.
 */
using UnityEngine;

public static class PlayerPrefUtlis
{
    public static void SetPlayerPref(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetPlayerPref(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }
}
