using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using AI;
using CydaNix;
using Evdarel.Billing;
using FirstStrike.Player;
using FirstStrike.UI.Overlays;
using MailChimpStandIn;
using Models;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Models.UsedAlliances;

namespace Game.Tests
{
	/// <summary>The overlays and services around a match: ad gate, newsletter, unlocks, tutorials, alerts, HUD, recording.</summary>
	public class OverlaysTests : TestScene, IDisposable
	{
		const string MailChimpApi = "https://us8.api.mailchimp.com/";
		readonly Scene.Objects scene;
		readonly Player player;

		public OverlaysTests()
		{
			scene = Scene.Build();
			player = new Player(scene);
			player.Step();
		}

		public void Dispose()
		{
			Driver.NewScene(PrefsPath);
			Fresh();
			Environment.SetEnvironmentVariable("UNITY_WWW_MAP", null);
		}

		GameModel Start(AllianceName alliance, int count, params AllianceName[] enemies)
		{
			return player.StartMatch(alliance, count, false, new[] { SuperWeaponTypes.TSAR, SuperWeaponTypes.STEALTHBOMBER }, enemies);
		}

		// The enemy kept out of the way: the alliance farthest from both USA and South America.
		AllianceName Farthest()
		{
			Func<AllianceName, AllianceName, float> apart = (a, b) => (scene.Centres[a] - scene.Centres[b]).magnitude;
			return scene.Centres.Keys.OrderBy(a => Math.Min(apart(a, AllianceName.USA), apart(a, AllianceName.Brasil))).Last();
		}

		static bool Click(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dUIItem>().SimulateClick();
		}

		void RunUntil(Func<bool> done, float seconds)
		{
			float end = Time.time + seconds;
			while (!done() && Time.time < end)
			{
				player.Step();
			}
			Assert.True(done(), "not done within " + seconds + " s");
		}

		// Frames until done, waiting in real time for a request under way.
		void WaitFor(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 10000)
			{
				Thread.Sleep(2);
				player.Step();
			}
			Assert.True(done(), "no answer within 10 s");
		}

		// The player researches recon until the highlight button unlocks (a tutorial pause may refuse a tap).
		void ResearchRecon()
		{
			TechTree tree = player.Alliance.GetTechTree();
			while (tree.GetLevel(TechTree.Branches.RECON) < 2)
			{
				NationModel nation = player.Alliance.Nations.First(n => n.CurrentState == NationState.States.active);
				if (player.Research(nation, (int)TechTree.Branches.RECON))
				{
					RunUntil(() => nation.CurrentState != NationState.States.researching, 60f);
				}
				player.Run(1f);
			}
		}

		static List<string> ScreenHits(int from)
		{
			return Analytics.gua.hits.Skip(from).Where(h => h.StartsWith("t=screenview")).Select(h => h.Substring(h.LastIndexOf('=') + 1)).ToList();
		}

		// Types into the field's keyboard as a player does: the text while it is open, then done.
		void Type(string field, string text)
		{
			Assert.True(Click(field));
			Driver.SetKeyboard(text, false);
			player.Step();
			Driver.SetKeyboard(text, true);
			player.Step();
		}

		MailChimpSignupOverlay SignUp(string email)
		{
			MailChimpSignupOverlay signup = UnityEngine.Object.FindObjectOfType<MailChimpSignupOverlay>();
			Assert.True(Click("Do_Newsletter_"));
			Assert.True(signup.IsVisible);
			Type("Do_FirstNamePress_", "Jane");
			Type("Do_LastNamePress_", "Doe");
			Type("Do_EMailPress_", email);
			Assert.True(Click("Do_SignupOk_"));
			return signup;
		}

		[Fact]
		public void NewsletterSignupSubscribesThroughTheStandInAndUnlocksTheMailLockedAlliance()
		{
			var server = new MailChimpServer(MailChimpServer.GameApiKey, MailChimpServer.GameListId);
			server.Start();
			Environment.SetEnvironmentVariable("UNITY_WWW_MAP", MailChimpApi + "=" + server.Url);
			try
			{
				UnlockManager unlocks = UnlockManager.Instance;
				Assert.False(unlocks.IsAllianceUnlocked(AllianceName.China));

				// An invalid address is refused in the overlay: the field turns red, nothing is sent.
				MailChimpSignupOverlay signup = SignUp("jane.doe@example");
				Assert.Equal(new Color(1f, 0f, 0f), signup.buttonEMail.GetComponentInChildren<tk2dSlicedSprite>().color);
				Assert.True(signup.signupGroup.activeSelf);
				Assert.Null(UnityEngine.Object.FindObjectOfType<Evdarel.Integrations.MailChimp>().MCResponse);
				Assert.True(Click("Do_SignupCancel_"));
				Assert.False(signup.IsVisible);
				// Opened again, the field is white again.
				Assert.True(Click("Do_Newsletter_"));
				Assert.Equal(new Color(1f, 1f, 1f), signup.buttonEMail.GetComponentInChildren<tk2dSlicedSprite>().color);
				Assert.True(Click("Do_SignupCancel_"));

				// A new address is subscribed; the overlay closes and the mail-locked alliance is granted and saved.
				SignUp("Jane.Doe@Example.com");
				Assert.Equal("Sending your sign-up...", signup.responseMessage.text);
				WaitFor(() => !signup.IsVisible);
				Assert.Equal(new[] { "jane.doe@example.com" }, server.Subscribers);
				Assert.True(unlocks.IsAllianceUnlocked(AllianceName.China));
				Assert.Equal(1, PlayerPrefsCommon.GetInt("hasAccessToMailLockedAlliance", 0));
				Start(AllianceName.USA, 11);
				Assert.Contains(Shell.Instance.Game.GetAlliancesList(), a => a.Name == AllianceName.China);

				// Loading the saved state keeps the grant.
				unlocks.LoadState();
				Assert.True(unlocks.IsAllianceUnlocked(AllianceName.China));

				// On a fresh record the same address again is "already subscribed" (214), which grants it too.
				PlayerPrefsCommon.DeleteKey("hasAccessToMailLockedAlliance");
				Fresh();
				unlocks.LoadState();
				Assert.False(unlocks.IsAllianceUnlocked(AllianceName.China));
				SignUp("jane.doe@example.com");
				WaitFor(() => signup.buttonCloseInResponse.enabled);
				Assert.Equal("this address is already signed up.", signup.responseMessage.text);
				Assert.True(unlocks.IsAllianceUnlocked(AllianceName.China));
				Assert.True(Click("Do_ResponseClose_"));
				Assert.False(signup.IsVisible);
				Assert.Single(server.Subscribers);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void NewsletterRequestRefusedByTheServiceShowsTheGenericErrorAndGrantsNothing()
		{
			var server = new MailChimpServer("another-key", MailChimpServer.GameListId);
			server.Start();
			Environment.SetEnvironmentVariable("UNITY_WWW_MAP", MailChimpApi + "=" + server.Url);
			try
			{
				MailChimpSignupOverlay signup = SignUp("jane@example.com");
				WaitFor(() => signup.buttonCloseInResponse.enabled);
				Assert.Equal("the sign-up failed. please try again later.", signup.responseMessage.text);
				Assert.False(UnlockManager.Instance.IsAllianceUnlocked(AllianceName.China));
				Assert.Empty(server.Subscribers);
			}
			finally
			{
				server.Stop();
			}
		}

		// The first expansion on a shortest way over free nations from the player's nations to a nation of the goal.
		Tuple<NationModel, NationModel> NextStep(List<NationModel> goal)
		{
			var from = new Dictionary<NationModel, NationModel>();
			var queue = new Queue<NationModel>(player.Alliance.Nations.Where(n => n.CurrentState == NationState.States.active));
			foreach (NationModel n in queue)
			{
				from[n] = null;
			}
			while (queue.Count > 0)
			{
				NationModel n = queue.Dequeue();
				if (goal.Contains(n) && from[n] != null)
				{
					while (from[from[n]] != null)
					{
						n = from[n];
					}
					return Tuple.Create(from[n], n);
				}
				foreach (NationModel next in n.GetLegacyNeighborViews().Select(v => v.GetModel()).Where(m => m.Alliance == null && !from.ContainsKey(m)))
				{
					from[next] = n;
					queue.Enqueue(next);
				}
			}
			return null;
		}

		[Fact]
		public void ConqueringAContinentUnlocksItsAlliance()
		{
			var unlocked = new List<AllianceName>();
			UnlockManager.Instance.UnlockEvent += (s, e) => unlocked.Add(e.AllianceName);
			// The computer holds its turns (the game's pause): it takes no nation of the continent and
			// fires nothing at the player's.
			Start(AllianceName.USA, 1, Farthest()).PauseGame();
			List<NationModel> continent = GameView.GetAllNationViews().Where(v => v.transform.parent.name == "02_Continent_SA").Select(v => v.GetModel()).ToList();
			Assert.Equal(3, continent.Count);
			while (continent.Any(n => n.Alliance != player.Alliance) && Time.time < 900f)
			{
				Tuple<NationModel, NationModel> step = NextStep(continent);
				if (step != null && player.Select(step.Item1) && player.Click("SelectExpand_"))
				{
					player.Tap(step.Item2.Position);
					RunUntil(() => step.Item2.CurrentState != NationState.States.getaquired, 120f);
				}
				player.Run(1f);
			}
			Assert.All(continent, n => Assert.Same(player.Alliance, n.Alliance));
			Assert.Equal(new[] { AllianceName.Brasil }, unlocked);
			Assert.Equal(1, PlayerPrefsCommon.GetInt("conqueredSouthAmerica", 0));
			UnlockManager.Instance.LoadState();
			Assert.True(UnlockManager.Instance.IsAllianceUnlocked(AllianceName.Brasil));
		}

		[Fact]
		public void MatchEndUpdatesCountersMissionsAndTheAchievementsOverlay()
		{
			AllianceName enemy = scene.Centres.Keys.Where(a => a != AllianceName.USA).OrderBy(a => (scene.Centres[a] - scene.Centres[AllianceName.USA]).sqrMagnitude).First();
			GameModel game = Start(AllianceName.USA, 1, enemy);
			int hits = Analytics.gua.hits.Count;
			while (!player.MatchOver && Time.time < 1200f)
			{
				Program.Turn(player);
				player.Run(3f);
			}
			Assert.True(player.MatchOver);
			bool won = game.GetAlliancesList().Contains(game.GetPlayerAlliance());
			Assert.Equal("t=event&ec=Game&ea=GameOver&el=" + (won ? "Won" : "Lost"), Analytics.gua.hits.Skip(hits).Single(h => h.Contains("GameOver")));

			// The counters are saved; the mission lines and goals follow them.
			UnlockManager unlocks = UnlockManager.Instance;
			Assert.Equal(1, PlayerPrefsCommon.GetInt("playedUSA", 0));
			Assert.Equal(won ? 1 : 0, PlayerPrefsCommon.GetInt("wonUSA", 0));
			Assert.True(unlocks.CheckLineDone(0, AllianceName.USA));
			Assert.Equal("Game played", unlocks.CheckLineMessage(0, AllianceName.USA));
			Assert.Equal(won, unlocks.CheckLineDone(1, AllianceName.USA));
			Assert.Equal(won ? "Game won" : "Win a game", unlocks.CheckLineMessage(1, AllianceName.USA));
			Assert.False(unlocks.CheckLineDone(2, AllianceName.USA));

			// The overlay dims the goals not reached, decodes the total and scrolls within its bounds.
			AchievementsOverlay overlay = UnityEngine.Object.FindObjectOfType<AchievementsOverlay>();
			Assert.True(Click("Do_Achievements_"));
			player.Run(1f);
			Assert.Equal((won ? 4 : 2) + "% complete", overlay.achieveTotal.text);
			Transform goals = overlay.transform.Find("Goals");
			Func<int, float> alpha = i => goals.GetComponentsInChildren<tk2dSprite>().Where(g => g.name == "SP_Goal" + i).Single().color.a;
			Assert.Equal(1f, alpha(18));
			Assert.Equal(won ? 1f : 0.4f, alpha(19));
			Assert.Equal(0.4f, alpha(0));
			Assert.Equal("1d_hardcore-btn-grey", goals.Find("SP_HC_Parent/SP_Goal40/starsymbol").GetComponent<tk2dSprite>().spriteName);
			DragRecognizer drag = overlay.GetComponent<DragRecognizer>();
			Assert.True(drag.Feed(new DragGesture { DeltaMove = new Vector2(0, 500) }));
			Assert.Equal(2f, goals.localPosition.y, 3);
			drag.Feed(new DragGesture { DeltaMove = new Vector2(0, 1000) });
			player.Run(1f);
			Assert.Equal(4.8f, goals.localPosition.y, 3);
			Assert.True(Click("Do_AchievementsOk_"));
			Assert.False(overlay.IsVisible);
			Assert.False(drag.Feed(new DragGesture { DeltaMove = new Vector2(0, 500) }));
		}

		[Fact]
		public void UnlocksFollowTheSavedCountersWithTheirThresholds()
		{
			UnlockManager unlocks = UnlockManager.Instance;
			var unlocked = new List<AllianceName>();
			unlocks.UnlockEvent += (s, e) => unlocked.Add(e.AllianceName);
			// Russia needs two wins with USA: announced once, on the step from one to two.
			unlocks.wonUSA = 1;
			unlocks.SaveState();
			unlocks.LoadState();
			Assert.False(unlocks.IsAllianceUnlocked(AllianceName.Russia));
			unlocks.wonUSA = 2;
			unlocks.SaveState();
			unlocks.wonUSA = 3;
			unlocks.SaveState();
			Assert.Equal(new[] { AllianceName.Russia }, unlocked);
			unlocks.LoadState();
			Assert.True(unlocks.IsAllianceUnlocked(AllianceName.Russia));
			Assert.Equal(4, unlocks.GetNumOfUnlockedAlliances());
			// Counters are merged, never lowered, by a load; more than ten games is a goal.
			PlayerPrefsCommon.SetInt("playedWE", 11);
			PlayerPrefsCommon.SetInt("wonUSA", 0);
			unlocks.LoadState();
			Assert.Equal(3, unlocks.wonUSA);
			Assert.True(unlocks.CheckGoalFinish(14));
			Assert.False(unlocks.CheckGoalFinish(15));
			// Goals 0 (Russia), 14 (ten games), 19 (a USA win), 20 (a WE game): 4 x 1.923 = 7.7 %.
			Assert.Equal(7.7f, unlocks.totalpercentage, 3);
		}

		[Fact]
		public void TutorialHintsShowOnceChainedThroughAlertsAndCanBeReactivated()
		{
			// Alerts are left open; a hint pauses the game nearly to a stop and replaces any alert shown.
			var alerts = new Player(scene) { AlertDelay = int.MaxValue };
			Func<bool> paused = () => Time.timeScale < 0.5f;
			Func<AlertView> shown = () => UnityEngine.Object.FindObjectOfType<AlertView>();
			Start(AllianceName.USA, 1, Farthest());
			float time = Time.time;
			while (!paused() && Time.time < time + 5f)
			{
				alerts.Step();
			}
			// After two seconds of play the first three hints come one after another.
			Assert.InRange(Time.time - time, 2f, 3f);
			Assert.True(scene.Player.GetPause());
			for (int id = 1; id <= 3; id++)
			{
				alerts.Run(0.5f);
				AlertView alert = shown();
				Assert.Equal(Localization.LocalizationManager.getLocalizedString("15_Title_" + (id - 1), "---"), alert.headline.text);
				Assert.Same(Resources.Load(string.Format("Tutorial{0:00}", id)), alert.image.material.mainTexture);
				Assert.True(paused());
				Assert.True(alert.btn.SimulateClick());
				Assert.Equal(0, PlayerPrefsCommon.GetInt("TUTORIAL_" + (id - 1) + "_KEY", 1));
			}
			Assert.False(paused());
			Assert.False(scene.Player.GetPause());

			// Seen hints stay seen when the app reads its prefs again; the reset button makes them show again.
			Tutorial.Instance.InitPlayerPrefsCommon();
			scene.Player.StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new[] { 1, 2, 3 }, true));
			alerts.Run(2f);
			Assert.False(paused());
			Assert.True(Click("Do_ResetTutorials_"));
			Assert.False(PlayerPrefsCommon.HasKey("TUTORIAL_0_KEY"));
			scene.Player.StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new[] { 1, 2, 3 }, true));
			alerts.Run(2f);
			Assert.True(paused());
			Assert.Equal("Welcome", shown().headline.text);
		}

		[Fact]
		public void AlertViewDecodesItsTextsPlaysItsSoundAndCallsItsButton()
		{
			var active = new List<bool>();
			Shell.Instance.AlertViewEvent += (s, e) => active.Add(((Shell.AlertViewEventArgs)e).IsActive);
			string pressed = null;
			var picture = new Texture2D(2, 2);
			Shell.Instance.ShowAlertView("Incoming!", "A weapon is on its way.", picture, label => pressed = label);
			AlertView alert = UnityEngine.Object.FindObjectOfType<AlertView>();
			Assert.Same(Shell.Instance.UiCam.transform, alert.transform.parent);
			player.Step();
			Assert.NotEqual("Incoming!", alert.headline.text);
			player.Run(0.5f);
			Assert.Equal("Incoming!", alert.headline.text);
			Assert.Equal("A weapon is on its way.", alert.text.text);
			Assert.Same(picture, alert.image.material.mainTexture);
			AudioSource sound = GameObject.Find("Main Camera").GetComponent<SoundMachine>().sounds[2];
			Assert.True(sound.isPlaying);
			player.Run(4f);
			Assert.False(sound.isPlaying);
			Assert.True(alert.btn.SimulateClick());
			Assert.Equal("OK", pressed);

			// A new alert replaces the open one; hiding removes it.
			Shell.Instance.ShowAlertView("Second", "Text", null, label => Shell.Instance.HideAlertView());
			player.Step();
			Assert.False(alert);
			Assert.True(UnityEngine.Object.FindObjectOfType<AlertView>().btn.SimulateClick());
			player.Step();
			Assert.Null(UnityEngine.Object.FindObjectOfType<AlertView>());
			Assert.Equal(new[] { true, false, true, false }, active);

			// Content set again before the click: one click calls the button once.
			int calls = 0;
			Shell.Instance.ShowAlertView("Third", "Text", null, label => calls++);
			AlertView third = UnityEngine.Object.FindObjectOfType<AlertView>();
			third.SetContent("Third", "Text again", "OK", null, label => calls++);
			Assert.True(third.btn.SimulateClick());
			Assert.Equal(1, calls);
		}

		[Fact]
		public void AlertBodyTakesTheNarrowerRussianWrapWhenTheAppStartsInRussian()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
			try
			{
				// The app starts again, in Russian.
				NewScene();
				new Player(Scene.Build()).Step();
				Shell.Instance.ShowAlertView("Incoming!", "A weapon is on its way.");
				AlertView alert = UnityEngine.Object.FindObjectOfType<AlertView>();
				Assert.Same(FontSwitcher.Instance.ruWhite, alert.text.font);
				Assert.Equal(640, alert.text.wordWrapWidth);
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}
		}

		[Fact]
		public void HudButtonsStartLockedCoolDownWithTheirBarAndResetWithTheMatch()
		{
			Start(AllianceName.USA, 1, Farthest());
			Transform button = scene.Buttons["Do_NewHighlight_"].transform;
			Func<string> status = () => button.Find("Status").GetComponent<tk2dTextMesh>().text;
			Func<bool> locked = () => button.Find("Lock").GetComponent<Renderer>().enabled;
			ProgressbarMenu bar = button.GetComponentInChildren<ProgressbarMenu>();
			Func<bool> barShown = () => bar.front.GetComponent<Renderer>().enabled;
			Assert.Equal("Locked", status());
			Assert.True(locked());
			Assert.Equal("Arsenal too small", scene.Buttons["Do_NewFirstStrike_"].transform.Find("Status").GetComponent<tk2dTextMesh>().text);
			Assert.False(player.Click("Do_NewHighlight_"));

			// Unlocked, then a click starts the 60 s cooldown: the bar fills and the button waits.
			ResearchRecon();
			Assert.Equal("Ready", status());
			Assert.False(locked());
			Assert.True(player.Click("Do_NewHighlight_"));
			Assert.Equal("Cooldown", status());
			Assert.True(barShown());
			player.Run(30f);
			Assert.InRange(bar.front.dimensions.x, 45f, 55f);
			Assert.False(player.Click("Do_NewHighlight_"));
			player.Run(31f);
			Assert.False(barShown());
			Assert.Equal("Ready", status());

			// A new match resets the HUD: the running cooldown ends and the button is locked again.
			Assert.True(player.Click("Do_NewHighlight_"));
			player.Run(5f);
			scene.Menus.Do_StartGame(true);
			player.Step();
			Assert.False(barShown());
			Assert.Equal("Locked", status());
			Assert.True(locked());
		}

		[Fact]
		public void RecordingOptionIsSavedTogglesRecordingAndSharesAStoppedRecording()
		{
			EveryplayManager rec = EveryplayManager.Instance;
			Everyplay.SetReadyForRecording(true);
			Assert.False(Everyplay.IsRecording());
			Assert.Equal("Replay: off", rec.optionText.text);
			Assert.False(rec.shareButtons[0].activeSelf);
			Start(AllianceName.USA, 1, Farthest());

			// The option turns recording on and is saved; the share button appears.
			Assert.True(Click("Do_ToggleReplay_"));
			Assert.Equal(1, PlayerPrefsCommon.GetInt("RecEnabledPostHotfix", 0));
			Assert.True(Everyplay.IsRecording());
			Assert.Equal("Replay: on", rec.optionText.text);
			Assert.True(rec.optionRecCircle.activeSelf);
			Assert.True(rec.shareButtons[0].activeSelf);

			// Sharing stops the recording: its metadata and the sharing dialog; closing the dialog records again.
			Assert.True(Click("Do_ShareReplay_"));
			Assert.False(Everyplay.IsRecording());
			Assert.True(Everyplay.SharingModalOpen);
			Assert.Equal(AllianceName.USA, Everyplay.Metadata["PLAYER_NATION"]);
			Assert.Equal(1, Everyplay.Metadata["ENEMY_COUNT"]);
			Assert.Equal("OFF", Everyplay.Metadata["HARDCORE"]);
			Everyplay.CloseSharingModal();
			Assert.True(Everyplay.IsRecording());

			// Turned off: saved, stopped without a dialog, share button hidden.
			Assert.True(Click("Do_ToggleReplay_"));
			Assert.Equal(0, PlayerPrefsCommon.GetInt("RecEnabledPostHotfix", 1));
			Assert.False(Everyplay.IsRecording());
			Assert.False(Everyplay.SharingModalOpen);
			Assert.False(rec.shareButtons[0].activeSelf);
			Assert.False(rec.optionRecCircle.activeSelf);
		}

		[Fact]
		public void AdGateRunsTheHudActionAtOnceOrOnlyAfterAFinishedAd()
		{
			Start(AllianceName.USA, 1, Farthest());
			ResearchRecon();
			IAPOverlay overlay = UnityEngine.Object.FindObjectOfType<IAPUser>().overlay;
			int highlights = 0;
			EventHandler count = (s, e) => highlights++;
			HighlightController.HighlightEvent += count;
			try
			{
				// No ad ready: the highlight runs at once.
				int hits = Analytics.gua.hits.Count;
				Assert.True(player.Click("Do_NewHighlight_"));
				Assert.Equal(1, highlights);
				Assert.False(overlay.gameObject.activeSelf);
				player.Run(61f);

				// A ready ad puts the overlay in front; Back, a skipped and a failed ad run nothing.
				Driver.SetAd(true, ShowResult.Skipped);
				Assert.True(player.Click("Do_NewHighlight_"));
				Assert.True(overlay.gameObject.activeSelf);
				Assert.True(overlay.vectors.activeSelf);
				Assert.True(overlay.btnBack.SimulateClick());
				Assert.False(overlay.gameObject.activeSelf);
				Assert.True(player.Click("Do_NewHighlight_"));
				Assert.True(overlay.btnWatchAd.SimulateClick());
				Assert.False(overlay.gameObject.activeSelf);
				Driver.SetAd(true, ShowResult.Failed);
				Assert.True(player.Click("Do_NewHighlight_"));
				Assert.True(overlay.btnWatchAd.SimulateClick());
				Assert.Equal(1, highlights);

				// A finished ad runs the action and hides the overlay.
				Driver.SetAd(true, ShowResult.Finished);
				Assert.True(player.Click("Do_NewHighlight_"));
				Assert.True(overlay.btnWatchAd.SimulateClick());
				Assert.Equal(2, highlights);
				Assert.False(overlay.gameObject.activeSelf);
				Assert.Equal(new[] { "IAP_Show", "IAP_Cancel", "IAP_Show", "IAP_Cancel", "Ad_CB_Skipped", "IAP_Show", "IAP_Cancel", "Ad_CB_Failed",
					"IAP_Show", "Ad_CB_Finished" }, ScreenHits(hits));

				// The super weapon button, with the weapon researched, waits in the same way before its build starts.
				player.Alliance.SuperWeaponManager.ResearchSuperWeapon(SuperWeaponTypes.TSAR);
				Func<TechTreeSuperWeapon.WeaponStates> tsar = () => player.Alliance.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.TSAR);
				RunUntil(() => tsar() == TechTreeSuperWeapon.WeaponStates.CanBuild, 125f);
				Func<string> status = () => scene.Buttons["Do_NewSuperWeapon_"].transform.Find("Status").GetComponent<tk2dTextMesh>().text;
				Assert.True(player.Click("Do_NewSuperWeapon_"));
				Assert.True(overlay.gameObject.activeSelf);
				Assert.NotEqual("Building", status());
				Assert.True(overlay.btnWatchAd.SimulateClick());
				Assert.Equal("Building", status());
			}
			finally
			{
				HighlightController.HighlightEvent -= count;
			}
		}
	}
}
