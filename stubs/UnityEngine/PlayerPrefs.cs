// Stand-in for the engine (UnityEngine): PlayerPrefs kept in a file in the player's data folder,
// written through on every change so a restarted player reads them back.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> mValues = new Dictionary<string, string>();
		static string mFile;

		// One entry a line: type letter (i, f, s), key, value; key and value escaped.
		internal static void Load(string dataDir)
		{
			mValues.Clear();
			Directory.CreateDirectory(dataDir);
			mFile = Path.Combine(dataDir, "playerprefs.txt");
			if (!File.Exists(mFile)) return;
			foreach (string line in File.ReadAllLines(mFile, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3) mValues[parts[0] + Unescape(parts[1])] = Unescape(parts[2]);
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		static void Set(string type, string key, string value)
		{
			mValues.Remove("i" + key); mValues.Remove("f" + key); mValues.Remove("s" + key);
			mValues[type + key] = value;
			Save();
		}

		public static void Save()
		{
			if (mFile == null) return;   // no player yet: kept in memory
			StringBuilder b = new StringBuilder();
			foreach (var kv in mValues) b.Append(kv.Key.Substring(0, 1)).Append('\t').Append(Escape(kv.Key.Substring(1))).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(mFile, b.ToString(), new UTF8Encoding(false));
		}

		static string Get(string type, string key) { string v; return mValues.TryGetValue(type + key, out v) ? v : null; }

		public static void SetInt(string key, int value) { Set("i", key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set("f", key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set("s", key, value ?? ""); }
		public static int GetInt(string key, int defaultValue) { string v = Get("i", key); return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { string v = Get("f", key); return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static bool HasKey(string key) { return Get("i", key) != null || Get("f", key) != null || Get("s", key) != null; }
		public static void DeleteKey(string key) { mValues.Remove("i" + key); mValues.Remove("f" + key); mValues.Remove("s" + key); Save(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v = Get("s", key); return v ?? defaultValue; }
	}
}
