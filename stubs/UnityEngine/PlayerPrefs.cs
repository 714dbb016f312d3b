// Stand-in for UnityEngine.PlayerPrefs: kept in EngineLoop.PersistentDataPath/PlayerPrefs.txt, one
// key a line (`i` or `s`, key and value, tab-separated, escaped), read on first use and written on
// every change and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string File { get { return Path.Combine(EngineLoop.PersistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        string[] f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string value = Unescape(f[2]);
                        int i;
                        if (f[0] == "i" && int.TryParse(value, out i)) s_Values[Unescape(f[1])] = i;
                        else if (f[0] == "s") s_Values[Unescape(f[1])] = value;
                    }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
                sb.Append(p.Value is int ? "i" : "s").Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.ToString())).Append('\n');
            Directory.CreateDirectory(EngineLoop.PersistentDataPath);
            System.IO.File.WriteAllText(File, sb.ToString());
        }

        internal static void Unload() { s_Values = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
