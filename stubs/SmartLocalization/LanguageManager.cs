// Stand-in for the SmartLocalization library: language files of "key = text" lines read through
// Resources from Localization/<code>.txt. English, the default, is loaded first.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public class LanguageManager
    {
        const string DefaultLanguage = "en";
        static LanguageManager instance;
        Dictionary<string, string> texts;

        /// <summary>The files name Chinese by their legacy codes; devices report the script subtags.</summary>
        static readonly Dictionary<string, string> legacyNames = new Dictionary<string, string> { { "zh-Hans", "zh-CHS" }, { "zh-Hant", "zh-CHT" } };

        public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

        LanguageManager() { texts = Read(DefaultLanguage); }

        /// <summary>Loads that language's file when there is one, else keeps the current one.</summary>
        public void ChangeLanguage(string languageCode)
        {
            Dictionary<string, string> loaded = Read(languageCode);
            if (loaded != null) texts = loaded;
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo) { ChangeLanguage(cultureInfo.languageCode); }

        public string GetTextValue(string key)
        {
            return texts != null && texts.TryGetValue(key, out string text) ? text : null;
        }

        /// <summary>The device culture, or the nearest parent culture, that has a language file; else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            for (CultureInfo c = CultureInfo.CurrentUICulture; c.Name != ""; c = c.Parent)
            {
                if (Read(c.Name) != null) return new SmartCultureInfo(c.Name);
                if (legacyNames.TryGetValue(c.Name, out string legacy) && Read(legacy) != null) return new SmartCultureInfo(c.Name);
            }
            return null;
        }

        static Dictionary<string, string> Read(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (file == null) return null;
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string line in file.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return result;
        }
    }
}
