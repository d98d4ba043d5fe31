using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Linq;

/// <summary>
/// All settings live in memory as strings. They are stored as one scrambled JSON string under the
/// PlayerPrefs key "Preferences". Setters change only memory; nothing is written until Save or
/// ScheduleSave runs.
/// </summary>
public class AVPrefs
{
    private static Dictionary<string, string> Preferences = new Dictionary<string, string>();

    private static bool saveScheduled = false;
    private static DateTime lastSaveTime = new DateTime(); //Setting a default value, just to keep the compiler from warning us that it's not initialized, even though it'll just be overwritten the first time we save.
    private static TimeSpan timeBetweenSaves = TimeSpan.FromSeconds(5);
    private static SaveRunner saveRunner; // The script SaveAfterDelay runs on.

    private class SaveRunner : MonoBehaviour { }

    static AVPrefs()
    {
        //Get out the value from playerPrefs...		
        string rawPrefs = PlayerPrefs.GetString("Preferences");
        //We need to decipher the text back into non-scrambled form.
        rawPrefs = TorriRo.Utility.SimpleReversibleStringCipher(rawPrefs);

        //Don't bother trying to parse the JSON data if it was empty, as that'd just log an ugly log statement.
        if (rawPrefs == string.Empty || rawPrefs == null)
            return;

        //Parse JSON data (assuming it wasn't empty)
        JSONClass jsonPrefs = JSON.Parse(rawPrefs) as JSONClass;

        // Every value is kept as a string, and the typed getters parse it when read.
        foreach (KeyValuePair<string, JSONNode> kvp in jsonPrefs)
        {
            Preferences[kvp.Key] = (string)kvp.Value;
        }
    }

    public static bool HasKey(string key)
    {
        return Preferences.ContainsKey(key);
    }

    public static Dictionary<string, string> GetPreferences()
    {
        // Returns a copy, so changes made by the caller don't reach the stored settings.
        return new Dictionary<string, string>(Preferences);
    }

    public static void ScheduleSave()
    {
        // lastSaveTime starts at the earliest DateTime, so the first call always saves at once.
        // After that, a call saves at once only when more than 5 seconds have passed since the
        // last save.
        if (DateTime.UtcNow - lastSaveTime > timeBetweenSaves)
        {
            // If the last save was a long time ago, we should save right now
            SaveNow();
        }
        else
        {
            // Inside the 5-second window the flag is set and SaveAfterDelay saves once the window
            // has passed; repeated calls return early while it waits (a destroyed runner took
            // its wait with it, so then it starts again).
            if (saveScheduled && saveRunner != null)
                return;

            saveScheduled = true;
            if (saveRunner == null)
                saveRunner = new GameObject("AVPrefs").AddComponent<SaveRunner>();
            saveRunner.StartCoroutine(SaveAfterDelay());
        }
    }

    private static System.Collections.IEnumerator SaveAfterDelay()
    {
        yield return new WaitForSeconds((float)timeBetweenSaves.TotalSeconds);
        SaveNow();
        // The flag is cleared only after the write, so a later ScheduleSave can set it again.
        saveScheduled = false;
        yield return null;
    }

    private static void SaveNow()
    {

        JSONClass jsonPrefs = new JSONClass();

        foreach (var key in Preferences.Keys)
        {
            var value = Preferences[key];
            jsonPrefs.Add(key, value);
        }

        //Convert to json..
        string rawPrefs = jsonPrefs.ToString();

        //Scramble the text
        rawPrefs = TorriRo.Utility.SimpleReversibleStringCipher(rawPrefs);

        PlayerPrefs.SetString("Preferences", rawPrefs);
        PlayerPrefs.Save();

        //Keep track of when this took place, so we don't save too often.
        lastSaveTime = DateTime.UtcNow;
    }
    public static void Save()
    {
        // Writes at once, regardless of when the last save happened.
        SaveNow();
    }
    public static void DeleteAll()
    {
        Preferences.Clear();
        ScheduleSave();
    }

    public static void DeleteKey(string key)
    {
        Preferences.Remove(key);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        if (!HasKey(key))
            return defaultValue;

        bool returnVal = defaultValue;
        // TryParse sets the out value to false when parsing fails, so an unparsable stored value
        // returns false, not defaultValue.
        bool.TryParse(Preferences[key], out returnVal);
        return returnVal;
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        if (!HasKey(key))
            return defaultValue;

        int returnVal = defaultValue;
        int.TryParse(Preferences[key], out returnVal);
        return returnVal;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        if (!HasKey(key))
            return defaultValue;

		float returnVal = defaultValue;
		float.TryParse(Preferences[key], out returnVal);
        return returnVal;
    }

    public static string GetString(string key, string defaultValue = "")
    {
        if (!HasKey(key))
            return defaultValue;

        return Preferences[key];
    }

    /// <summary>
    /// Reads the "1,2,3," form. A missing key or an empty string gives an empty array, and
    /// int.Parse throws on a non-numeric piece.
    /// </summary>
    public static int[] LoadIntArray(string key)
    {
        //Get the comma-separated data that was saved in the Preferences at the given key.
        string storedArrayData = GetString(key, System.String.Empty);

        List<int> returnArray = new List<int>();
        string[] extractedIntegers = storedArrayData.Split(new char[] { ',' });
        for (int i = 0; i < extractedIntegers.Length; ++i)
        {
            extractedIntegers[i].Replace(",", System.String.Empty);
            if (extractedIntegers[i].CompareTo(System.String.Empty) != 0)
                returnArray.Add(int.Parse(extractedIntegers[i]));
        }


        return returnArray.ToArray();
    }

    public static void SetBool(string key, bool value)
    {
        Preferences[key] = value.ToString();
    }

    public static void SetInt(string key, int value)
    {
        Preferences[key] = value.ToString();
    }

    public static void SetFloat(string key, float value)
    {
        Preferences[key] = value.ToString();
    }

    public static void SetString(string key, string value)
    {
        Preferences[key] = value.ToString();
    }

    /// <summary>
    /// For example, {1,2,3} is stored as "1,2,3,". The trailing comma leaves an empty last piece,
    /// which LoadIntArray skips.
    /// </summary>
    public static void SaveIntArray(string key, int[] array)
    {
        string storageString = System.String.Empty;
        for (int i = 0; i < array.Length; ++i)
        {
            storageString += array[i].ToString() + ",";
        }
        SetString(key, storageString);
    }
}
