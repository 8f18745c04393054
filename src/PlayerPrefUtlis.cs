using UnityEngine;

/// <summary>
/// Thin wrappers over PlayerPrefs integers; missing keys read as 0.
/// </summary>
public static class PlayerPrefUtlis
{
    public static void SetPlayerPref(string names, int key)
    {
        PlayerPrefs.SetInt(names, key);
    }

    public static int GetPlayerPref(string names)
    {
        return PlayerPrefs.GetInt(names, 0);
    }
}
