/*
 * Keeps strings in PlayerPrefs under the caller's key. Load gives null for a key that was never
 * saved (or was deleted); Save writes the value and flushes PlayerPrefs at once.
 */
using UnityEngine;

public class StorageService
{
    public string Load(string key)
    {
        string loadedData = null;
        if (PlayerPrefs.HasKey(key))
        {
            Debug.LogFormat("[StorageService::Load] Loading data for key = {0}", key);
            loadedData = PlayerPrefs.GetString(key);
        }
        return loadedData;
    }

    public void Save(string key, string data)
    {
        Debug.LogFormat("[StorageService::Save] Saving data with key = {0}", key);
        PlayerPrefs.SetString(key, data);
        PlayerPrefs.Save();
    }
}
