/*
 * Sends game events, screen views, social actions and one-off custom dimension or metric values to
 * a shared GoogleUniversalAnalytics object, using fixed string-array keys. An event key is
 * category, action and optional label. Screen calls send only the third element as the screen
 * name. Social keys are network, action and a target that may hold a %target% placeholder.
 * startSession must run first, because every send method does nothing while the static gua
 * reference is null.
 */
using UnityEngine;

namespace CydaNix {
	public class AnalyticsCommon {
		#region static data
		/// <summary>
		/// Shared by every static method and null until startSession copies it in, so hits sent
		/// before then are dropped without an error.
		/// </summary>
		private static GoogleUniversalAnalytics gua = null;
		private Analytics gau;
		//--------
		
		
		// events
		public static string[] GUA_EV_GAME_START = { "Game", "Start" };
		/// <summary>
		/// Two-element event keys like this one get a null third element added by GUAEventHit
		/// before they are sent.
		/// </summary>
		public static string[] GUA_EV_GAME_RESTART = { "Game", "Restart" };
		public static string[] GUA_EV_GAME_QUIT = { "Game", "Quit" };
		public static string[] GUA_EV_GAME_OVER_LOST = { "Game", "GameOver", "Lost" };
		public static string[] GUA_EV_GAME_OVER_WON = { "Game", "GameOver", "Won" };
		public static string[] GUA_EV_GAME_OVER_TRUE_ENDING = { "Game", "GameOver", "TrueEnding" };

		public static string[] GUA_EV_GAME_PAUSE = { "Game", "Pause" };
		public static string[] GUA_EV_GAME_RESUME = { "Game", "Resume" };
		
		// screen views
		public static string[] GUA_SCREEN_TITLE = { "Screen", "Show", "Title_1a" };
		/// <summary>
		/// GUAScreenHit reads only index 2, so "Screen" and "Show" here are not sent on screen
		/// hits.
		/// </summary>
		public static string[] GUA_SCREEN_START = { "Screen", "Show", "Start_1b" };
		public static string[] GUA_SCREEN_CREDITS = { "Screen", "Show", "Credits_1c" };
		public static string[] GUA_SCREEN_SELECT = { "Screen", "Show", "Select_1d" };

		public static string[] GUA_SCREEN_GAME = { "Screen", "Show", "Game_2a" };
		public static string[] GUA_SCREEN_PAUSE = { "Screen", "Show", "Pause_2b" };
		public static string[] GUA_SCREEN_RESEARCH = { "Screen", "Show", "Research_2c" };

		public static string[] GUA_SCREEN_RESULTS = { "Screen", "Show", "Results_3a" };
		public static string[] GUA_SCREEN_TWITTER = { "Screen", "Show", "Twitter" };
		public static string[] GUA_SCREEN_FB = { "Screen", "Show", "Facebook" };

		public static string[] GUA_EV_SCREEN_TUTORIAL = { "Screen", "Show", "Tutorial" };

		public static string[] GUA_ANNOUNCMENT_WEBSITE = { "Announcement", "Website" };

		// IAPs
		public static string[] GUA_EV_IAP_SUPPORTED = { "IAP", "Supported" };
		public static string[] GUA_EV_IAP_NOT_SUPPORTED = { "IAP", "NotSupported" };

		/// <summary>
		/// IAP and ad overlay states are logged as screen views through GUAScreenHit, which gives
		/// them their own screen names.
		/// </summary>
		public static string[] GUA_PSEUDOSCREEN_IAP_SHOW = { "Screen", "Show", "IAP_Show" };
		public static string[] GUA_PSEUDOSCREEN_IAP_CANCEL = { "Screen", "Show", "IAP_Cancel" };
		public static string[] GUA_PSEUDOSCREEN_IAP_TRIGGER = { "Screen", "Show", "IAP_Trigger" };

		public static string[] GUA_EV_IAP_SUCCCESS = { "IAP", "Buy", "Success" };
		public static string[] GUA_EV_IAP_FAILURE = { "IAP", "Buy", "Failure" };
		
		// ADs
		public static string[] GUA_EV_ADS_SUPPORTED = { "ADS", "Supported" };
		public static string[] GUA_EV_ADS_UNSUPPORTED = { "ADS", "NotSupported" };
		
		public static string[] GUA_PSEUDOSCREEN_AD_REQUEST = { "Screen", "Show", "Ad_Request" };
		public static string[] GUA_PSEUDOSCREEN_AD_NOT_READY = { "Screen", "Show", "Ad_Not_Ready" };
		public static string[] GUA_PSEUDOSCREEN_AD_SHOW = { "Screen", "Show", "Ad_Show" };
		public static string[] GUA_PSEUDOSCREEN_AD_CB_FINISHED = { "Screen", "Show", "Ad_CB_Finished" };
		public static string[] GUA_PSEUDOSCREEN_AD_CB_SKIPPED = { "Screen", "Show", "Ad_CB_Skipped" };
		public static string[] GUA_PSEUDOSCREEN_AD_CB_FAILED = { "Screen", "Show", "Ad_CB_Failed" };
		
		// social media integration
		public static string[] GUA_SMI_TWITTER_STATUS = { "Twitter", "Tweet", "%target%" };
		/// <summary>
		/// The STATUS entry above has a %target% placeholder that GUASocialHit replaces; these
		/// fixed labels have no placeholder, so a replacement leaves them unchanged.
		/// </summary>
		public static string[] GUA_SMI_TWITTER_STATUS_OK = { "Twitter", "Tweet", "success" };
		public static string[] GUA_SMI_TWITTER_STATUS_FAIL = { "Twitter", "Tweet", "fail" };
		
		public static string[] GUA_SMI_FB_STATUS = { "Facebook", "Share", "%target%" };
		
		// custom dimensions and metrics
		public static CustomDimMet GUA_CUST_DIM_PLAYER_ALLIANCE = new CustomDimMet("PlayerAlliance", 1);
		/// <summary>
		/// The alliance entry is used as a custom dimension index and this one as a custom metric
		/// index, both 1.
		/// </summary>
		public static CustomDimMet GUA_CUST_MET_ENEMIES = new CustomDimMet("NumCPUEnemies", 1);
		//-------
		#endregion


		#region static API
		public static void startSession(string apiKey) {
			// Copies whatever Analytics.gua holds now; if it is still null, every later hit stays
			// dropped until this is called again.
			gua = Analytics.gua;
		}
		
		
		public static void GUAEventHit(string[] keyArray) {
			if(gua != null) {
				// Resize swaps only the local parameter for a padded copy, so the caller's static
				// array keeps two elements; {"Game","Start"} is sent as "Game", "Start", null.
				// Elements after the third are ignored.
				if(keyArray.Length < 3) {
					System.Array.Resize(ref keyArray, 3);
				}
				
				gua.sendEventHit(keyArray[0], keyArray[1], keyArray[2]);
			}
		}


		// pseudo screens and main screens are the same for GUA
		public static void GUAScreenHit(string[] keyArray) {
			if(gua != null) {
				// The key must have at least three elements; a two-element event key would throw
				// here.
				gua.sendAppScreenHit(keyArray[2]);
			}
		}


		public static void GUASocialHit(string[] keyArray, string target = "") {
			if(gua != null) {
				string socialTarget = keyArray[2];
				// With an empty target the placeholder is sent as is; target "score" turns
				// "%target%" into "score".
				if(target != string.Empty) {
					socialTarget = socialTarget.Replace("%target%", target);
				}
				
				gua.sendSocialHit(keyArray[0], keyArray[1], socialTarget);
			}
		}

		// special case for dimension only hit
		public static void GUACustomDimPlayerAlliance(CustomDimMet dimMet, string alliance) {
			if(gua != null) {
				// Returns before beginHit, so no hit is started while analytics is disabled.
				if(gua.analyticsDisabled) {
					return;
				}
				
				gua.beginHit(GoogleUniversalAnalytics.HitType.Screenview);
				gua.addCustomDimension(dimMet.Index, alliance);
				// The screenview only carries the dimension; the fixed name keeps these hits apart
				// from real screen names.
				gua.addScreenName("fakeScreenCustDim");
				
				// The hit must be built in order: beginHit, then the fields, then sendHit.
				gua.sendHit();
			}
		}

		public static void GUACustomMetCPUEnemies(CustomDimMet dimMet, int numCPUEnemies) {
			if(gua != null) {
				if(gua.analyticsDisabled) {
					return;
				}
				
				gua.beginHit(GoogleUniversalAnalytics.HitType.Screenview);
				// The metric value is the count itself; three CPU enemies sends 3 at index 1.
				gua.addCustomMetric(dimMet.Index, numCPUEnemies);
				gua.addScreenName("fakeScreenCustMet");
				
				gua.sendHit();
			}
		}
		#endregion
	}
}
