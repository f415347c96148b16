using System.Collections.Generic;
using UnityEngine;

namespace Localization {
	/// <summary>
	/// Text by key from the string table Resources/Localization ("key&lt;TAB&gt;text" lines, \n for a
	/// line break), and the font choice that follows the system language.
	/// </summary>
	public static class LocalizationManager {
		/// <summary>
		/// Order matters: every mode from DoubleSize on uses the CJK fonts.
		/// </summary>
		public enum CharModes {
			Normal,
			DoubleSize,
			DoubleSizeTraditional
		}

		static Dictionary<string, string> _table;

		public static bool UseRussianFont {
			get { return Application.systemLanguage == SystemLanguage.Russian; }
		}

		public static CharModes CharMode {
			get {
				switch (Application.systemLanguage) {
					case SystemLanguage.Chinese:
					case SystemLanguage.ChineseSimplified: return CharModes.DoubleSize;
					case SystemLanguage.ChineseTraditional: return CharModes.DoubleSizeTraditional;
				}
				return CharModes.Normal;
			}
		}

		/// <summary>
		/// The fallback is returned only when the key is missing from the table (or no table loads).
		/// </summary>
		public static string getLocalizedString(string key, string fallback) {
			string text;
			if (key != null && Table != null && _table.TryGetValue(key, out text)) {
				return text;
			}
			return fallback;
		}

		static Dictionary<string, string> Table {
			get {
				if (_table == null) {
					TextAsset asset = Resources.Load("Localization") as TextAsset;
					if (asset == null) {
						return null;
					}
					_table = new Dictionary<string, string>();
					foreach (string line in asset.text.Split('\n')) {
						int tab = line.IndexOf('\t');
						if (tab > 0) {
							_table[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
						}
					}
				}
				return _table;
			}
		}
	}
}
