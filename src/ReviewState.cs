/*
 * Keeps review bookkeeping in PlayerPrefs as strings, under keys built from KEY_FORMAT_STRING.
 * Every property access reads or writes storage directly, with no caching. sessions and
 * appVersionReviewed wrap Load and Save, and ShouldReview compares them with Application.version.
 */
using UnityEngine;

/// <summary>
/// Handles the states involved in the review process, that is:
/// - How many sessions the user has played the game
/// - The version in which the user reviewed the game (maybe rated us with stars or answered the like/dislike question)
/// - "ShouldReview" returns true once the user has played at least two sessions and the reviewed version
/// differs from the current one, hence the user can review the game for the current version.
/// </summary>
public class ReviewState
{
    /// <summary>
    /// Keys come out as "Rating_sessions" and "Rating_appVersionReviewed". Changing this format
    /// leaves values already saved on a device unread.
    /// </summary>
    static string KEY_FORMAT_STRING = "Rating_{0}";

    public static int sessions {
        get { 
            // A missing key yields 0. A stored string that is not an integer makes int.Parse
            // throw.
            var sessionsStr = Load("sessions");
            if (sessionsStr != null)
                return int.Parse(sessionsStr);
            return 0;
        }
        set{ 
            // Every set writes and flushes, so sessions++ means a load, a parse, a save and a
            // flush.
            Save("sessions", value.ToString());
        }
    }

    public static string appVersionReviewed
    {
        get
        {
            var loadedStr = Load("appVersionReviewed");
            if (loadedStr != null)
                return loadedStr;
            // "-1" stands for never reviewed. It only needs to differ from Application.version for
            // ShouldReview to pass that check.
            return "-1";
        }
        set { Save("appVersionReviewed", value); }
    }

    public static bool ShouldReview()
    {
        // Example: sessions 2, reviewed "1.0", current "1.1" gives true. After appVersionReviewed
        // is set to "1.1" it gives false until the version changes. sessions is never reset here.
        return sessions >= 2 && appVersionReviewed != Application.version;
    }

    static string Load(string id)
    {
        string key = IdToKey(id);
        string loadedData = null;
        if (PlayerPrefs.HasKey(key))
        {
            Debug.LogFormat("[StorageService::Load] Loading data for key = {0}", key);
            loadedData = PlayerPrefs.GetString(key);
        }
        return loadedData;
    }

    static void Save(string id, string data)
    {
        string key = IdToKey(id);
        Debug.LogFormat("[StorageService::Save] Saving data with key = {0}", key);
        PlayerPrefs.SetString(key, data);
        // Flushing right away keeps the value even if the app is killed before Unity's usual save
        // on quit.
        PlayerPrefs.Save();
    }

    static string IdToKey(string id)
    {
        return string.Format(KEY_FORMAT_STRING, id);
    }
}
