/*
 * Keeps string values by key in memory and mirrors them to a text file, one key, a tab and the
 * value per line. Instance reads the file once per data path. Set rewrites the whole file after
 * each change unless SetAutoSaving(false) has paused it, and SetAutoSaving(true) writes the
 * pending changes. Ints are stored as invariant-culture text and bools as 1 or 0.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Int, bool and string values by key, loaded on first use from SavedData.txt under Application.persistentDataPath and written
/// back on every change while auto saving is on, and when it is turned back on.
/// </summary>
public class SavedData
{
    private static SavedData sInstance;

    private readonly string mPath;
    private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();
    private bool mAutoSaving = true;

    /// <summary>Loaded again when the data path changes (the host may switch it between runs).</summary>
    public static SavedData Instance
    {
        get
        {
            // A new instance holds only what the file holds, so changes made on the old one while
            // auto saving was off are not carried over.
            if (sInstance == null || sInstance.mPath != GetPath())
            {
                sInstance = new SavedData();
            }
            return sInstance;
        }
    }

    private static string GetPath()
    {
        return Path.Combine(Application.persistentDataPath, "SavedData.txt");
    }

    private SavedData()
    {
        mPath = GetPath();
        if (File.Exists(mPath))
        {
            foreach (string line in File.ReadAllLines(mPath))
            {
                int i = line.IndexOf('\t');
                // Splits at the first tab, so a value may keep later tabs. Lines without a tab, or
                // with an empty key, are skipped, and a later duplicate key wins.
                if (i > 0) mValues[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }
    }

    public void SetAutoSaving(bool enabled)
    {
        mAutoSaving = enabled;
        if (enabled) Save();
    }

    public bool HasKey(string key)
    {
        return mValues.ContainsKey(key);
    }

    public int GetInt(string key, int defaultValue)
    {
        string value;
        return mValues.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
    }

    public void SetInt(string key, int value)
    {
        Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public bool GetBool(string key, bool defaultValue)
    {
        // Any stored nonzero int reads as true, e.g. "2".
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public string GetString(string key, string defaultValue)
    {
        string value;
        return mValues.TryGetValue(key, out value) ? value : defaultValue;
    }

    private void Set(string key, string value)
    {
        mValues[key] = value;
        if (mAutoSaving) Save();
    }

    private void Save()
    {
        // The folder is created first because WriteAllLines throws when the directory is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(mPath));
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in mValues)
        {
            lines.Add(pair.Key + "\t" + pair.Value);
        }
        File.WriteAllLines(mPath, lines);
    }
}
