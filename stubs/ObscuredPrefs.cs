// Stand-in for the anti-cheat plug-in's ObscuredPrefs: keys are kept, unencrypted, in a file in
// Application.persistentDataPath, so they survive a restart of the app. The file is read on first
// use of a data folder and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "ObscuredPrefs.txt");
		static string readFrom;
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Read()
		{
			if (readFrom != FilePath)
			{
				readFrom = FilePath;
				prefs = File.Exists(FilePath)
					? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
					: new Dictionary<string, string>();
			}
			return prefs;
		}

		static void Write() => File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));

		public static bool HasKey(string key) => Read().ContainsKey(key);

		public static void SetInt(string key, int value)
		{
			Read()[key] = value.ToString();
			Write();
		}

		public static void DeleteKey(string key)
		{
			Read().Remove(key);
			Write();
		}
	}
}
