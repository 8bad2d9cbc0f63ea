using UnityEngine;

/// <summary>
/// Saved game data, kept in PlayerPrefs under the key unchanged.
/// </summary>
public class SaveInfoController : PersistentSingleton<SaveInfoController>
{
    public int GetGameInfoWithInteger(string key)
    {
        // Every ship but the first (kind 0) is locked (-1) until it is bought.
        int defaultValue = key.StartsWith("PlayerUnLock_") && key != "PlayerUnLock_0" ? -1 : 0;
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public string GetGameInfoWithString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public void SaveGameInfoWithInteger(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public void SaveGameInfoWithString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
