// Stand-in for the I2 Localization plug-in: texts come from the tab-separated table
// "Localization.tsv" embedded in this assembly (header: Term, then one column a language).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // Kept in PlayerPrefs, so the game starts in the language last chosen.
        public static string CurrentLanguage
        {
            get { return UnityEngine.PlayerPrefs.GetString("I2 Language", "English"); }
            set
            {
                UnityEngine.PlayerPrefs.SetString("I2 Language", value);
                UnityEngine.PlayerPrefs.Save();
            }
        }
    }

    public static class ScriptLocalization
    {
        // Loaded lazily once: the header's language names, and term -> texts in header order.
        private static List<string> languages;
        private static Dictionary<string, string[]> terms;

        // The term's text in the current language; an unknown term returns the term itself.
        public static string Get(string term)
        {
            if (terms == null)
            {
                Load();
            }
            string[] texts;
            int column = languages.IndexOf(LocalizationManager.CurrentLanguage);
            if (term != null && column >= 0 && terms.TryGetValue(term, out texts)
                && column < texts.Length && texts[column] != string.Empty)
            {
                return texts[column];
            }
            return term;
        }

        private static void Load()
        {
            List<string> header = new List<string>();
            Dictionary<string, string[]> table = new Dictionary<string, string[]>();
            Stream stream = typeof(LocalizationManager).Assembly.GetManifestResourceStream("Localization.tsv");
            if (stream != null)
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    string line = reader.ReadLine();
                    if (line != null)
                    {
                        string[] names = line.TrimEnd('\r').Split('\t');
                        for (int i = 1; i < names.Length; i++)
                        {
                            header.Add(names[i].Trim());
                        }
                    }
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] cells = line.TrimEnd('\r').Split('\t');
                        if (cells.Length < 2 || cells[0] == string.Empty)
                        {
                            continue;
                        }
                        string[] texts = new string[cells.Length - 1];
                        System.Array.Copy(cells, 1, texts, 0, texts.Length);
                        table[cells[0]] = texts;
                    }
                }
            }
            languages = header;
            terms = table;
        }
    }

    public class LocalizationParamsManager : UnityEngine.MonoBehaviour
    {
        internal Dictionary<string, string> parameters = new Dictionary<string, string>();

        // The value is kept as given; localize is accepted for the plug-in's signature.
        public void SetParameterValue(string param, string value, bool localize = true)
        {
            parameters[param] = value;
        }
    }
}
