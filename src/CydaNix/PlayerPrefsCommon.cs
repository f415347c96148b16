/*
 * PlayerPrefsCommon
 * PURPOSE: So we can pass around the same PlayerPrefs Save through common or persistence
 * This way we only have one copy of our prefs.
 */

using UnityEngine;

namespace CydaNix{
	public class PlayerPrefsCommon {

		//Sets an int to the PlayerPrefs
		public static void SetInt(string key, int val)
		{
			PlayerPrefs.SetInt (key, val);
			
		}
		
		public static void SetFloat(string key, float val)
		{
			PlayerPrefs.SetFloat (key, val);
		}

		public static void SetString(string key, string val)
		{
			PlayerPrefs.SetString (key, val);

        }
		
		/// <summary>
		/// The second argument is the fallback returned for a missing key, and it is not stored.
		/// </summary>
		public static int GetInt(string key, int val = 0)
		{
			return PlayerPrefs.GetInt (key, val);
		}

		public static float GetFloat(string key, float val = 0f)
		{
			return PlayerPrefs.GetFloat (key, val);
		}

		public static string GetString(string key, string val = "")
		{
			return PlayerPrefs.GetString (key, val);
		}
		public static bool HasKey(string key){
			return PlayerPrefs.HasKey (key);
		}
		public static void DeleteKey(string key){
			PlayerPrefs.DeleteKey(key);
		}
		/// <summary>
		/// Removes every stored key, including ones not written through this class.
		/// </summary>
		public static void DeleteAll(){
			PlayerPrefs.DeleteAll ();
		}
		//Used when saving data on game close
		public static bool Save()
		{
			PlayerPrefs.Save ();
			return true;
		}	   
	};
}
