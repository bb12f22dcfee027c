// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in the file Engine.PlayerPrefsPath
// (one "kind<TAB>key<TAB>value" line each, tabs and line breaks escaped), written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, KeyValuePair<char, string>> _values;
        private static string _loadedFrom;

        private static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (_values != null && _loadedFrom == Engine.PlayerPrefsPath) return _values;
                _values = new Dictionary<string, KeyValuePair<char, string>>();
                _loadedFrom = Engine.PlayerPrefsPath;
                if (File.Exists(_loadedFrom))
                    foreach (string line in File.ReadAllLines(_loadedFrom, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3 && parts[0].Length == 1)
                            _values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                    }
                return _values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        private static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        /// <summary>
        /// The whole file is rewritten on every set or delete, while Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, char kind, string value)
        {
            Values[key] = new KeyValuePair<char, string>(kind, value);
            Save();
        }

        private static string Get(string key, char kind)
        {
            KeyValuePair<char, string> v;
            return Values.TryGetValue(key, out v) && v.Key == kind ? v.Value : null;
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Engine.PlayerPrefsPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> e in Values)
                b.Append(e.Value.Key).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
            File.WriteAllText(Engine.PlayerPrefsPath, b.ToString(), Encoding.UTF8);
        }
    }
}
