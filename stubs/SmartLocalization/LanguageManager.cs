// Stand-in for SmartLocalization's LanguageManager: texts by key from the TextAsset "Language" (lines key=value; a missing key gives the key back).
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager sInstance;
        private readonly Dictionary<string, string> mTexts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (sInstance == null) sInstance = new LanguageManager();
                return sInstance;
            }
        }

        private LanguageManager()
        {
            TextAsset file = Resources.Load<TextAsset>("Language");
            if (file == null) return;
            foreach (string line in file.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0) continue;
                mTexts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
            }
        }

        public string GetTextValue(string key)
        {
            string value;
            return mTexts.TryGetValue(key, out value) ? value : key;
        }
    }
}
