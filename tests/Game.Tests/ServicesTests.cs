/*
 * Checks services that work outside a match: email validation, the analytics hit queue, the
 * rewarded-ad helper and its pause, the PlayerPrefs wipe done by Settings, and Unix timestamp
 * conversion. Each test starts from the empty scene and the PrefsPath file that TestScene's
 * constructor sets up. Tests that depend on frames or time step the engine through Driver.
 */
using System;
using System.Collections.Generic;
using CydaNix;
using Evdarel.Monetization;
using Evdarel.Utils;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
	public class ServicesTests : TestScene
	{
		[Fact]
		public void EmailValidationAcceptsGoodAddressesOnly()
		{
			Assert.True(Validation.IsValidEmail("Jane.Doe+news@Example.co.uk"));
			Assert.False(Validation.IsValidEmail("jane..doe@example.com"));
			Assert.False(Validation.IsValidEmail("jane@example"));
			Assert.False(Validation.IsValidEmail("no-at-sign.example.com"));
			Assert.False(Validation.IsValidEmail(""));
		}

		[Fact]
		public void AnalyticsDropsHitsBeforeSessionAndSendsThemAfter()
		{
			// Gua is cleared and the session starts before the Analytics component exists, so the
			// two hits sent below are dropped and the list stays empty.
			Analytics.gua = null;
			AnalyticsCommon.startSession("key");
			new GameObject("Analytics").AddComponent<Analytics>();
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_START);
			AnalyticsCommon.GUAScreenHit(AnalyticsCommon.GUA_SCREEN_TITLE);
			Assert.Empty(Analytics.gua.hits);

			// Started again, now with the component in place: all six hits are recorded in order,
			// and the custom dimension and metric ride on screenviews.
			AnalyticsCommon.startSession("key");
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_START);
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_OVER_WON);
			AnalyticsCommon.GUAScreenHit(AnalyticsCommon.GUA_SCREEN_TITLE);
			AnalyticsCommon.GUASocialHit(AnalyticsCommon.GUA_SMI_TWITTER_STATUS, "Red");
			AnalyticsCommon.GUACustomDimPlayerAlliance(AnalyticsCommon.GUA_CUST_DIM_PLAYER_ALLIANCE, "Blue");
			AnalyticsCommon.GUACustomMetCPUEnemies(AnalyticsCommon.GUA_CUST_MET_ENEMIES, 3);
			Assert.Equal(new List<string> {
				"t=event&ec=Game&ea=Start", "t=event&ec=Game&ea=GameOver&el=Won", "t=screenview&cd=Title_1a",
				"t=social&sn=Twitter&sa=Tweet&st=Red", "t=screenview&cd1=Blue&cd=fakeScreenCustDim",
				"t=screenview&cm1=3&cd=fakeScreenCustMet" }, Analytics.gua.hits);
		}

		[Fact]
		public void RewardedAdIsShownWhenReadyThenPausedFor90Seconds()
		{
			AdsHelper ads = new GameObject("Ads").AddComponent<AdsHelper>();
			var results = new List<ShowResult>();
			ads.AdFinishedEvent += (s, e) => results.Add(e.Result);
			// One frame lets the helper set itself as Instance; no ad is ready yet, so this first
			// show reports Failed.
			Driver.Frame();
			Assert.Same(ads, AdsHelper.Instance);
			Assert.False(ads.CanShowAd);
			ads.ShowRewardedAd();

			Driver.SetAd(true, ShowResult.Skipped);
			Assert.True(ads.CanShowAd);
			ads.ShowRewardedAd();
			// A skipped ad does not start the pause.
			Assert.True(ads.CanShowAd);

			Driver.SetAd(true, ShowResult.Finished);
			ads.ShowRewardedAd();
			Assert.Equal(new[] { ShowResult.Failed, ShowResult.Skipped, ShowResult.Finished }, results);
			// A finished ad closes showing for 90 s: still closed after 89 s, open again after
			// 90.5 s.
			Assert.False(ads.CanShowAd);
			Driver.RunSeconds(89f);
			Assert.False(ads.CanShowAd);
			Driver.RunSeconds(1.5f);
			Assert.True(ads.CanShowAd);
		}

		[Fact]
		public void SettingsWipesPlayerPrefsAndStoresDbVersion()
		{
			PlayerPrefsCommon.SetString("Name", "Ann");
			// The wipe runs once per process when Settings is first used; InitPlayerPrefsCommon repeats it.
			Settings.Instance.InitPlayerPrefsCommon();
			// Reopening on the same prefs file reads back what was saved.
			Driver.NewScene(PrefsPath);
			Assert.False(PlayerPrefsCommon.HasKey("Name"));
			Assert.True(PlayerPrefsCommon.HasKey(Settings.PP_DB_VERSION_KEY));
			Assert.Equal(0, PlayerPrefsCommon.GetInt(Settings.PP_DB_VERSION_KEY, -1));
		}

		[Fact]
		public void UnixTimestampRoundTrips()
		{
			// 86400 s is exactly one day after the epoch.
			Assert.Equal(new DateTime(1970, 1, 2), ServerManager.DateTimeFromUnixTimestampSeconds(86400));
			DateTime back = ServerManager.DateTimeFromUnixTimestampSeconds(ServerManager.GetCurrentUnixTimestampSeconds());
			// The round trip may be off by up to a second either way.
			Assert.InRange((DateTime.UtcNow - back).TotalSeconds, -1, 1);
		}
	}
}
