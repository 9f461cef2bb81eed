// Stand-in for I2 Localization (I2.Loc): English terms from the game's data/I2Terms.txt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string CurrentLanguageCode { get; set; } = "en";

        /// <summary>The term's text; a term not in the table reads back as itself.</summary>
        public static string GetTermTranslation(string term)
        {
            if (terms == null) terms = Load(Path.Combine(AppContext.BaseDirectory, "data", "I2Terms.txt"));
            string text;
            return term != null && terms.TryGetValue(term, out text) ? text : term;
        }

        // One "term=text" a line; "\n" in the text is a line break; blank and '#' lines are skipped.
        static Dictionary<string, string> Load(string path)
        {
            var d = new Dictionary<string, string>();
            if (!File.Exists(path)) return d;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("#")) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            return d;
        }
    }

    /// <summary>A term that reads as its translation.</summary>
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public LocalizedString(string term) { mTerm = term; }

        public static implicit operator LocalizedString(string term) { return new LocalizedString(term); }
        public static implicit operator string(LocalizedString s) { return s.ToString(); }
        public override string ToString() { return LocalizationManager.GetTermTranslation(mTerm); }
    }

    /// <summary>
    /// Parameters for the {[NAME]} placeholders of the Text on the same object; setting one
    /// refreshes that Text.
    /// </summary>
    public class LocalizationParamsManager : MonoBehaviour
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        string template;

        public void SetParameterValue(string name, string value, bool localize = true)
        {
            values[name] = localize ? LocalizationManager.GetTermTranslation(value) : value;
            Text text = GetComponent<Text>();
            if (text == null) return;
            if (template == null && text.text != null && text.text.Contains("{[")) template = text.text;
            if (template == null) return;
            string s = template;
            foreach (var kv in values) s = s.Replace("{[" + kv.Key + "]}", kv.Value);
            text.text = s;
        }
    }
}
