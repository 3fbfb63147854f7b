// Stand-in for the anti-cheat plug-in's ObscuredPrefs: keys are kept, unencrypted, in a file in
// Application.persistentDataPath, so they survive a restart of the app.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "ObscuredPrefs.txt");

		static Dictionary<string, string> Read() => File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		static void Write(Dictionary<string, string> prefs) =>
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));

		public static bool HasKey(string key) => Read().ContainsKey(key);

		public static void SetInt(string key, int value)
		{
			var prefs = Read();
			prefs[key] = value.ToString();
			Write(prefs);
		}

		public static void DeleteKey(string key)
		{
			var prefs = Read();
			prefs.Remove(key);
			Write(prefs);
		}
	}
}
