// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application, Resources, TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	// Advanced by the Driver only: deltaTime = frame step x timeScale, unscaledDeltaTime = frame step.
	public sealed class Time
	{
		internal static double now, realNow;
		static float scale = 1f;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Advances only by the Driver's frame steps, unlike Unity, where it follows the real
		/// clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Reset() { now = realNow = 0; scale = 1f; deltaTime = unscaledDeltaTime = 0f; fixedDeltaTime = 0.02f; }
	}

	public sealed class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public enum SystemLanguage { Chinese, English, German, French, Russian, Spanish, Unknown, ChineseSimplified, ChineseTraditional }

	// A desktop platform: no genuine check; the language comes from the host's UI culture.
	public sealed class Application
	{
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }
		public static NetworkReachability internetReachability
		{
			get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		/// <summary>
		/// Languages other than these report English, where Unity reports the device's own language
		/// or Unknown.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				switch (c.TwoLetterISOLanguageName)
				{
					case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.English;
				}
			}
		}
		/// <summary>
		/// Only logs the name, unlike Unity, which loads that scene.
		/// </summary>
		public static void LoadLevel(string name) { Debug.Log("Application.LoadLevel(\"" + name + "\")"); }
	}

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	// Load gives what the Driver registered under the path, else the text file Resources/<path>.* next to the program.
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		internal static readonly HashSet<Object> loaded = new HashSet<Object>(); // in memory once the game loads them, as in Unity

		public static Object Load(string path)
		{
			Object o;
			if (registered.TryGetValue(path, out o) && o) { loaded.Add(o); return o; }
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file))
					return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(file) };
			return null;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) { return Driver.Find(type, true); }
		internal static bool Unloaded(Object o) { return registered.ContainsValue(o) && !loaded.Contains(o); }
		/// <summary>
		/// Frees nothing and returns a finished operation, unlike Unity, which unloads unreferenced
		/// assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
