/*
 * Tests that build the game's scene, drive it with a Player that steps frames, clicks named
 * buttons, taps, swipes and presses keys, and check menus, splash and title animation, localised
 * texts and fonts, fog and scar textures, selection rings and helper components. Nearly every test
 * calls Build first. The fields scene and player are set there and read by the helpers StartMatch,
 * Click and RunUntil. The tests move the game clock forward with player.Step and player.Run, so
 * checks on Time.time and on durations depend on those calls. Some tests change process-wide state
 * (console writers, current directory, UI culture, Time.timeScale, an unlock flag) and put it back
 * in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using FirstStrike.Player;
using Models;
using UnityEngine;
using Vectrosity;
using Xunit;
using static Models.UsedAlliances;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The menus and visuals around the match, driven through the example's scene.</summary>
	public class MenusTests : TestScene
	{
		/// <summary>
		/// Set by Build. The Menus property reads through it, so Menus and the helpers work only
		/// after Build has run in the current test.
		/// </summary>
		Scene.Objects scene;
		Player player;
		Menuswitcher Menus { get { return scene.Menus; } }

		// The scene is built in each test, after the system language a test sets.
		void Build()
		{
			// The PlayerSelection singleton is reset before the scene is built, so the new scene
			// starts from a reset selection and not from whatever an earlier test chose.
			PlayerSelection.Instance.Reset();
			scene = Scene.Build();
			player = new Player(scene);
			// One step lets the freshly built scene run a first frame before the test inspects it.
			player.Step();
		}

		static void TutorialsSeen()
		{
			// Every tutorial key is written as 0 before the Init call, so that call sees all of
			// them at 0.
			foreach (string key in Tutorial.Instance.TutorialKeys)
			{
				CydaNix.PlayerPrefsCommon.SetInt(key, 0);
			}
			Tutorial.Instance.InitPlayerPrefsCommon();
		}

		// The USA against one alliance (the nearest or the farthest); tutorials already seen.
		GameModel StartMatch(bool nearest)
		{
			TutorialsSeen();
			// The other alliances are ordered by the squared distance from their centre to the
			// USA's centre. Squaring keeps the order of plain distances: distances 3 and 5 give 9
			// and 25. First() is then the nearest and Last() the farthest. The query is lazy and
			// runs when it is enumerated on the next line.
			var others = scene.Centres.Keys.Where(a => a != AllianceName.USA).OrderBy(a => (scene.Centres[a] - scene.Centres[AllianceName.USA]).sqrMagnitude);
			player.StartMatch(AllianceName.USA, 1, false, null, nearest ? others.First() : others.Last());
			// One step after the start so the match has run a frame before the GameModel is
			// returned.
			player.Step();
			return player.Game;
		}

		// A press and release at a screen point (GUI y runs down from the top).
		void Click(float x, float yFromTop)
		{
			// GUI y counts down from the top and Unity's mouse y counts up from the bottom. With
			// Screen.height 768 and yFromTop 20, the mouse is placed at y 748.
			Driver.SetMousePosition(new Vector3(x, Screen.height - yFromTop, 0));
			Driver.SetMouseButton(0, true);
			// Press and release are each followed by a step, so the scene sees the button down in
			// one frame and up in the next.
			player.Step();
			Driver.SetMouseButton(0, false);
			player.Step();
		}

		void RunUntil(Func<bool> done, float seconds)
		{
			// done is checked before every step, so no step is taken if it already holds.
			// Otherwise stepping stops once the game clock has advanced by seconds, even if done
			// never becomes true.
			for (float end = Time.time + seconds; !done() && Time.time < end;)
			{
				player.Step();
			}
		}

		static float Turn(float from, float to)
		{
			// Returns the signed shortest turn from one angle to the other, in [-180, 180). C# %
			// keeps the sign of the dividend, so 540 is added to make the operand positive. From
			// 350 to 10: (10 - 350) % 360 = -340, plus 540 gives 200, % 360 gives 200, minus 180
			// gives 20.
			return ((to - from) % 360f + 540f) % 360f - 180f;
		}

		static T Field<T>(object o, string name)
		{
			// Reads an instance field of any visibility by name through reflection. Only fields
			// visible on the runtime type are found: private fields declared on a base class are
			// not. An unknown name makes GetField return null, and the GetValue call then throws.
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		// The pixel of a texture mapped on the selector globe under a point on the surface.
		static Color Pixel(Texture2D tex, Vector3 point)
		{
			RaycastHit hit;
			// The ray starts at twice the surface point and points back at the origin, so it comes
			// from outside the globe and hits the surface above that point. Unity fills
			// textureCoord only for mesh colliders. If nothing is hit, the assertion fails.
			Assert.True(Physics.Raycast(point * 2f, -point, out hit));
			// The UV is scaled to pixel indices and truncated: u 0.5 on a 256-pixel-wide texture
			// gives x 128.
			return tex.GetPixel((int)(hit.textureCoord.x * tex.width), (int)(hit.textureCoord.y * tex.height));
		}

		static bool Clear(Texture2D tex)
		{
			// True only if every pixel has alpha exactly 0. A texture with no pixels also counts
			// as clear.
			return tex.GetPixels().All(c => c.a == 0f);
		}

		[Fact]
		public void ExpansionFileLoaderStopsOnAHostThatIsNotAndroid()
		{
			Build();
			var output = new StringWriter();
			// Both console writers go to one StringWriter so anything logged to either can be
			// searched. The originals are restored in finally even if stepping throws.
			TextWriter err = Console.Error, outp = Console.Out;
			Console.SetError(output);
			Console.SetOut(output);
			try
			{
				// Where the download button would be: nothing is shown, nothing fetched or loaded.
				Click(Screen.width / 2f, Screen.height / 2f + 70f);
				player.Run(1f);
			}
			finally
			{
				Console.SetError(err);
				Console.SetOut(outp);
			}
			Assert.Same(Object.FindObjectOfType<Loader.FetchOBB>().skin, GUI.skin);
			Assert.DoesNotContain("FetchOBB", output.ToString());
			Assert.DoesNotContain("LoadLevel", output.ToString());
		}

		[Fact]
		public void SplashFadesInATapSkipsItAndItSwitchesToTheTitle()
		{
			Build();
			LoadingScreen splash = Object.FindObjectOfType<LoadingScreen>();
			player.Run(0.5f);
			// Half a second in, alpha1 lies between 0.45 and 0.6, so the fade-in runs at about one
			// unit of alpha per second, while alpha2 has not yet reached zero.
			Assert.InRange(splash.alpha1, 0.45f, 0.6f);
			Assert.True(splash.alpha2 < 0f);
			Assert.Equal(1024f, splash.aspectrect.width);
			// The first tap sets alpha2 to 1 and switches to Start_1b. The second tap switches to
			// the title.
			Click(5f, 5f);
			Assert.Equal(1f, splash.alpha2);
			Assert.Equal(Menuswitcher.MainMenus.Start_1b, Menus.currentMenu);
			Click(5f, 5f);
			Assert.Equal(Menuswitcher.MainMenus.Title_1a, Menus.currentMenu);
			// Unity overloads == so that a destroyed object compares equal to null. Assert.Null
			// would still see the live C# reference, so == is used here and for the other
			// destroyed objects below.
			Assert.True(splash == null);
		}

		[Fact]
		public void TitleDecodesItsClaimsThenFadesInLogoAndLettersAndTheTouchPrompt()
		{
			Build();
			RunUntil(() => Menus.currentMenu == Menuswitcher.MainMenus.Title_1a, 6f);
			Titleanimation title = Menus.titleAnimation;
			tk2dTextMesh claim = title.theclaims[0];
			// Right after the switch, the first claim is shown with a text that starts with "c"
			// but is not yet "claim one", and the second claim is hidden. One second later the
			// first claim reads in full.
			Assert.True(claim.text.StartsWith("c") && claim.text != "claim one");
			Assert.True(claim.GetComponent<Renderer>().enabled);
			Assert.False(title.theclaims[1].GetComponent<Renderer>().enabled);
			player.Run(1f);
			Assert.Equal("claim one", claim.text);
			// 7.5 s after the title appears, the logo is shown at low alpha and the touch prompt
			// is still hidden. By 23.5 s the logo, letters, lines, version number and prompt have
			// all reached their final state.
			player.Run(6.5f);
			Assert.True(title.logo.GetComponent<Renderer>().enabled);
			Assert.InRange(title.logo.color.a, 0f, 0.2f);
			Assert.False(title.touchstart.GetComponent<Renderer>().enabled);
			player.Run(16f);
			Assert.Equal(1f, title.logo.color.a);
			Assert.All(title.letters, l => Assert.True(l.color.a >= 1f && Mathf.Abs(l.scale.y - 1f) < 1e-4f));
			Assert.Equal(1.2f, title.lines[0].scale.x, 4);
			// The second line is the first one mirrored: its x scale is negative.
			Assert.Equal(-1.2f, title.lines[1].scale.x, 4);
			Assert.Equal(1f, title.versionumber.color.a);
			Assert.Equal("touch to start", title.touchstart.text);
			Assert.True(title.touchstart.GetComponent<Renderer>().enabled);
		}

		[Fact]
		public void TitleBackgroundFiresDummyRocketsFromNationsUntilTheTitleIsLeft()
		{
			Build();
			RunUntil(() => Menus.currentMenu == Menuswitcher.MainMenus.Title_1a, 6f);
			player.Run(1f);
			Transform launcher = GameObject.Find("Introrocketlauncher").transform;
			RocketDummy first = Object.FindObjectOfType<RocketDummy>();
			Assert.NotNull(first);
			// The dummy rocket hangs two levels below the launcher, and its target lies within
			// 0.01 units of some nation's position (squared distance under 1e-4).
			Assert.Same(launcher, first.transform.parent.parent);
			Assert.Contains(GameView.GetAllNationViews(), nv => (nv.GetModel().Position - first.target).sqrMagnitude < 1e-4f);
			// It explodes once at the end of its flight and is gone.
			GameModel game = Shell.Instance.Game;
			// flying is captured before each step. After the step, a rocket destroyed during it
			// compares equal to null. The damage added in that step must then be 9 for each rocket
			// gone: two rockets ending in one frame add 18. The loop stops once the first rocket
			// is gone or after 10 s.
			for (float end = Time.time + 10f; first != null && Time.time < end; )
			{
				RocketDummy[] flying = Object.FindObjectsOfType<RocketDummy>();
				float damage = game.TotalDamage;
				player.Step();
				Assert.Equal(9 * flying.Count(r => r == null), game.TotalDamage - damage);
			}
			Assert.True(first == null);
			// They start from any nation, the last one too.
			UnityEngine.Random.InitState(1);
			Assert.Equal(GameView.GetAllNationViews().Count, Enumerable.Range(0, 1000).Select(i => game.GetRandomNation()).Distinct().Count());
			Assert.True(scene.Buttons["Touch"].SimulateClick());
			Assert.Equal(Menuswitcher.MainMenus.Start_1b, Menus.currentMenu);
			// After the title is left, 8 s are enough for every dummy rocket to be gone.
			player.Run(8f);
			Assert.Empty(Object.FindObjectsOfType<RocketDummy>());
		}

		[Fact]
		public void PlayerTapsFromTheTitleThroughAMatchItsRestartAndQuitToANewMatch()
		{
			Build();
			TutorialsSeen();
			// LINQ All stops at the first name whose click fails, so the later names in the list
			// are not clicked once one fails.
			Func<string[], bool> click = names => names.All(player.Click);
			// The splash switches to the title at 5 s and is gone at 6 s.
			LoadingScreen splash = Object.FindObjectOfType<LoadingScreen>();
			RunUntil(() => Menus.currentMenu == Menuswitcher.MainMenus.Title_1a, 6f);
			// Title at 5 s plus 1.1 s puts the clock past 6 s, when the splash must be gone.
			player.Run(1.1f);
			Assert.True(splash == null);
			Assert.True(click(new[] { "Touch", "Credits", "CreditsBack", "Play" }));
			// Two left swipes: Western Europe, then over the locked alliances to Kazakhstan.
			PlayerSelection ps = PlayerSelection.Instance;
			Menus.menuGlobe.swiper.Feed(new SwipeGesture { Direction = FingerGestures.SwipeDirection.Left });
			Menus.menuGlobe.swiper.Feed(new SwipeGesture { Direction = FingerGestures.SwipeDirection.Left });
			Assert.Equal(AllianceName.Kazakhstan, ps.AllianceName);
			// Two enemies, hardcore mode and two super weapons are chosen. OK then starts the
			// match.
			Assert.True(click(new[] { "Enemies2", "Hardcore", "SuperWeapon_TSAR", "SuperWeapon_COBALT", "SuperWeaponsOK" }));
			GameModel game = player.Game;
			var enemies = game.GetAlliancesList().Where(a => a.IsAI).Select(a => a.Name).ToList();
			Assert.Equal(2, enemies.Count);
			Assert.True(ps.HardcoreMode);

			// The pause stops time (a build waits) and input; resume goes on as before.
			NationModel nation = player.Alliance.Nations[0];
			// && short-circuits, so Pause is clicked only if the build was accepted.
			Assert.True(player.Build(nation, 1) && player.Click("Pause"));
			float paused = Time.time;
			player.Run(15f);
			Assert.Equal(GameModel.State.Paused, game.GetGameState());
			Assert.Equal(Menuswitcher.MainMenus.Pause_2b, Menus.currentMenu);
			// 15 s of stepping while paused leaves Time.time unchanged.
			Assert.Equal(paused, Time.time);
			Assert.True(scene.Player.GetPause());
			Assert.True(player.Click("Resume"));
			Assert.Equal(GameModel.State.Resumed, game.GetGameState());
			Assert.False(scene.Player.GetPause());
			player.Run(1f);
			// After resuming, the build that was queued before the pause is still running.
			Assert.Equal(NationState.States.building, nation.CurrentState);

			// Program.Turn plays one turn every 3 s of game time until the match is over or the
			// clock reaches 1200 s.
			while (!player.MatchOver && Time.time < 1200f)
			{
				Program.Turn(player);
				player.Run(3f);
			}
			// Play again against the same enemies; then pause and quit to a fresh selection.
			Assert.True(click(new[] { "PlayAgain" }));
			// The restarted match has the same AI alliances in the same order.
			Assert.Equal(enemies, game.GetAlliancesList().Where(a => a.IsAI).Select(a => a.Name));
			Assert.True(click(new[] { "Pause", "Quit" }));
			Assert.Equal(Menuswitcher.MainMenus.Select_1d, Menus.currentMenu);
			Assert.Null(game.GetPlayerAlliance());
			Assert.Equal(1f, Time.timeScale);
			// Packing the four values into object arrays checks them all in one Equal, with boxed
			// values compared element by element.
			Assert.Equal(new object[] { AllianceName.USA, 1, false, 0 }, new object[] { ps.AllianceName, ps.NumCPUEnemies, ps.HardcoreMode, ps.EnemyAllianceNameList.Count });
			// Right after the quit, OK is refused because no super weapons have been chosen yet.
			Assert.False(player.Click("SuperWeaponsOK"));
			Assert.True(click(new[] { "SuperWeapon_TSAR", "SuperWeapon_COBALT", "SuperWeaponsOK" }));
			Assert.Equal(2, game.GetAlliancesList().Count);
			Assert.Single(ps.EnemyAllianceNameList);

			// Each menu shown, start, restart, pause, resume and quit reach the analytics.
			var hits = Analytics.gua.hits;
			// For each hit containing t=screenview, the value after its last '=' is taken as the
			// screen name. Assert.Subset takes the superset first, so each of the seven screens
			// must appear among the hits, and other screens may appear as well.
			Assert.Subset(hits.Where(h => h.StartsWith("t=screenview")).Select(h => h.Substring(h.LastIndexOf('=') + 1)).ToHashSet(),
				new[] { "Title_1a", "Start_1b", "Credits_1c", "Select_1d", "Game_2a", "Pause_2b", "Results_3a" }.ToHashSet());
			// For hits containing &ec=Game&, the value between &ea= and the next & must follow
			// exactly this order.
			Assert.Equal(new[] { "Start", "Pause", "Resume", "GameOver", "Restart", "Pause", "Quit", "Start" },
				hits.Where(h => h.Contains("&ec=Game&")).Select(h => h.Split("&ea=")[1].Split('&')[0]));
			Assert.Contains(hits, h => h.Contains("Kazakhstan"));
		}

		[Fact]
		public void SavedRecordIsLoadedAtTheStartAndDecidesWhichAlliancesCanBeChosen()
		{
			// The prefs are written before Build, so they are loaded when the scene starts.
			CydaNix.PlayerPrefsCommon.SetInt("playedUSA", 4);
			CydaNix.PlayerPrefsCommon.SetInt("wonUSA", 2);
			Build();
			Assert.Equal(4, UnlockManager.Instance.playedUSA);
			// With these saved counts, a match as Brasil is refused (null) and a match as Russia
			// is accepted.
			Assert.Null(player.StartMatch(AllianceName.Brasil, 1, false, null));
			Assert.Equal(AllianceName.Russia, player.StartMatch(AllianceName.Russia, 1, false, null).GetPlayerAlliance().Name);
		}

		[Fact]
		public void ResultsKeepInputOffThroughATutorialAndANewMatchStartsAtNormalSpeed()
		{
			Build();
			// With this delay the player leaves the alert open. Setting it to 0 further down lets
			// the alert close.
			player.AlertDelay = int.MaxValue;
			GameModel game = player.StartMatch(AllianceName.USA, 1, false, null);
			RunUntil(() => Object.FindObjectOfType<AlertView>() != null, 10f);
			// While the tutorial alert is up, the game runs at a hundredth of normal speed.
			Assert.Equal(0.01f, Time.timeScale);
			// The match ends as the game over model ends it, while the tutorial is read.
			game.StopGame();
			Menus.ShowGamoverLostAnimation();
			player.AlertDelay = 0;
			RunUntil(() => Object.FindObjectOfType<AlertView>() == null, 5f);
			Assert.True(scene.Player.GetPause());
			// A tutorial pause left over does not slow the next match.
			Menus.Do_TutorialPause();
			Assert.True(player.Click("PlayAgain"));
			Assert.Equal(1f, Time.timeScale);
			Assert.False(scene.Player.GetPause());
			// The next tutorial pauses again.
			Menus.Do_TutorialPause();
			Assert.Equal(0.01f, Time.timeScale);
		}

		[Fact]
		public void MenuGlobeZoomsInSpinsAndSwipesStepTheAllianceSelection()
		{
			Build();
			player.PassSplash();
			Assert.True(scene.Buttons["Touch"].SimulateClick());
			Assert.True(scene.Buttons["Play"].SimulateClick());
			Assert.Equal(Menuswitcher.MainMenus.Select_1d, Menus.currentMenu);
			// The selection opens on the first unlocked alliance, the globe turning to it.
			Assert.Equal(AllianceName.USA, PlayerSelection.Instance.AllianceName);
			NationRotations globe = Menus.menuGlobe;
			Transform planet = GameObject.Find("Planet").transform, moon = GameObject.Find("Moon").transform;
			player.Step();
			player.Run(1.2f);
			// After 1.2 s the globe has turned to within 2 degrees short or 0.5 degrees past 36.8
			// on x and 8.3 on y.
			Assert.InRange(Turn(36.8f, globe.transform.eulerAngles.x), -2f, 0.5f);
			Assert.InRange(Turn(8.3f, globe.transform.eulerAngles.y), -2f, 0.5f);
			// Snapshots taken here, one second before the per-second rates below are measured.
			float far = globe.transform.position.magnitude, yaw = globe.transform.eulerAngles.y, spin = planet.eulerAngles.y, orbit = moon.eulerAngles.y;
			player.Run(1f);
			// 90 units closer and 3 degrees further round each second; planet and moon spin.
			Assert.InRange(far - globe.transform.position.magnitude, 85f, 95f);
			Assert.InRange(Turn(yaw, globe.transform.eulerAngles.y), -3.2f, -2.8f);
			Assert.InRange(Turn(spin, planet.eulerAngles.y), 9f, 11f);
			Assert.InRange(Turn(orbit, moon.eulerAngles.y), 4.5f, 5.5f);
			// Paused with time stopped, they turn on in real time.
			yaw = globe.transform.eulerAngles.y;
			orbit = moon.eulerAngles.y;
			// With timeScale at 0, the globe's yaw and the moon's orbit still advance at the same
			// per-second rates, so they run on real time. timeScale is put back to 1 before the
			// checks.
			Time.timeScale = 0f;
			player.Run(1f);
			Time.timeScale = 1f;
			Assert.InRange(Turn(yaw, globe.transform.eulerAngles.y), -3.2f, -2.8f);
			Assert.InRange(Turn(orbit, moon.eulerAngles.y), 4.5f, 5.5f);

			// Swipes step through the unlocked alliances only.
			SwipeRecognizer swiper = globe.swiper;
			Func<FingerGestures.SwipeDirection, AllianceName> swipe = d =>
			{
				Assert.True(swiper.Feed(new SwipeGesture { Direction = d }));
				return PlayerSelection.Instance.AllianceName;
			};
			// UpperLeft and Left both step forward and LowerRight steps back. An Up swipe leaves
			// the selection unchanged.
			Assert.Equal(AllianceName.WesternEurope, swipe(FingerGestures.SwipeDirection.UpperLeft));
			Assert.Equal(AllianceName.Kazakhstan, swipe(FingerGestures.SwipeDirection.Left));
			Assert.Equal(AllianceName.WesternEurope, swipe(FingerGestures.SwipeDirection.LowerRight));
			swiper.Feed(new SwipeGesture { Direction = FingerGestures.SwipeDirection.Up });
			Assert.Equal(AllianceName.WesternEurope, PlayerSelection.Instance.AllianceName);

			player.Run(30f);
			// After 30 s the zoom has settled at a distance of 300 from the origin.
			Assert.Equal(300f, globe.transform.position.magnitude, 2);
			// Off the selection menu the globe and its swipes rest.
			Menus.Do_ToMenu((int)Menuswitcher.MainMenus.Start_1b);
			// Once the menu has left Select_1d, Feed returns false: the swipe is not taken.
			Assert.False(swiper.Feed(new SwipeGesture { Direction = FingerGestures.SwipeDirection.Left }));
		}

		[Fact]
		public void TwoUnlockedSuperWeaponsAreChosenBeforeOkStartsTheMatch()
		{
			// The unlock singleton outlives the test, so the flag is restored to true in finally.
			UnlockManager.Instance.unlockedIronDome = false;
			try
			{
				Build();
				PlayerSelection ps = PlayerSelection.Instance;
				scene.Buttons["Play"].SimulateClick();
				player.Step();
				SuperWeaponScreen screen = Object.FindObjectOfType<SuperWeaponScreen>();
				Func<string, bool> click = w => scene.Buttons["SuperWeapon" + w].SimulateClick();
				Assert.Equal("Select a super weapon", screen.weaponName[0].text);
				Assert.False(scene.Buttons["SuperWeaponsOK"].SimulateClick());
				// A locked weapon cannot be chosen, and its Lock sprite is shown.
				Assert.False(click("_IRONDOME"));
				Assert.True(scene.Buttons["SuperWeapon_IRONDOME"].transform.Find("Lock").GetComponent<Renderer>().enabled);

				Assert.True(click("_TSAR"));
				Assert.Equal(SuperWeaponTypes.TSAR, ps.ChosenWeapons[0]);
				Assert.Equal("Tsar Bomb", screen.weaponName[0].text);
				Assert.Equal(Localization.LocalizationManager.getLocalizedString("tsar_description", null), screen.weaponDescription[0].text);
				Assert.True(screen.highlighters[0].activeSelf);
				Assert.Equal(scene.Buttons["SuperWeapon_TSAR"].transform.position, screen.highlighters[0].transform.position);
				// Clicking a chosen weapon again clears its slot to NONE and hides its
				// highlighter.
				click("_TSAR");
				Assert.Equal(SuperWeaponTypes.NONE, ps.ChosenWeapons[0]);
				Assert.False(screen.highlighters[0].activeSelf);
				// COBALT fills the free first slot and TSAR the second. A third weapon is ignored
				// once both slots are full.
				click("_COBALT");
				click("_TSAR");
				Assert.Equal(new[] { SuperWeaponTypes.COBALT, SuperWeaponTypes.TSAR }, ps.ChosenWeapons);
				Assert.Equal("Tsar Bomb", screen.weaponName[1].text);
				click("_SATELLITE");
				Assert.Equal(new[] { SuperWeaponTypes.COBALT, SuperWeaponTypes.TSAR }, ps.ChosenWeapons);

				Assert.True(scene.Buttons["SuperWeaponsOK"].SimulateClick());
				GameModel game = player.Game;
				Assert.Equal(GameModel.State.Started, game.GetGameState());
				Assert.Equal(Menuswitcher.MainMenus.Game_2a, Menus.currentMenu);
				AI.TechTree tree = game.GetPlayerAlliance().GetTechTree();
				// The keys are sorted before comparing, so the order in which the tech tree stores
				// them does not matter.
				Assert.Equal(new[] { SuperWeaponTypes.TSAR, SuperWeaponTypes.COBALT }, tree.SuperWeapons.Keys.OrderBy(t => t));
				Assert.Equal(AI.TechTreeSuperWeapon.WeaponStates.CanResearch, tree.GetSuperWeaponState(SuperWeaponTypes.TSAR));
			}
			finally
			{
				UnlockManager.Instance.unlockedIronDome = true;
			}
		}

		[Fact]
		public void LabelsTakeTheirTextsFromTheStringTable()
		{
			Build();
			// This text is created before the step that localises the scene. An unknown key gives
			// "---".
			var missing = new GameObject("Missing");
			missing.AddComponent<tk2dTextMesh>().text = "placeholder";
			missing.AddComponent<LocalizeThis>().myID = "no such key";
			scene.Buttons["Play"].SimulateClick();
			player.Step();
			Assert.Equal("Select a super weapon", GameObject.Find("SelectHeadline").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("Win a game / Win two games / Win in hardcore mode", GameObject.Find("Missions").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("---", missing.GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void TextsTakeTheFontsOfTheSystemLanguageAtStart()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			// The culture is restored right after Build. The fonts chosen at start must stay in
			// place afterwards.
			CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
			try
			{
				Build();
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}
			// Shown and hidden texts alike: white ones take the white font, blue ones the blue.
			FontSwitcher fonts = FontSwitcher.Instance;
			// FindObjectsOfTypeAll also returns inactive objects, so hidden texts are checked
			// along with shown ones.
			tk2dTextMesh[] all = (tk2dTextMesh[])Resources.FindObjectsOfTypeAll(typeof(tk2dTextMesh));
			Assert.Same(fonts.ruWhite, Menus.titleAnimation.theclaims[0].font);
			Assert.Same(fonts.ruWhite, all.Single(t => t.name == "SelectHeadline").font);
			Assert.Same(fonts.ruBlue, all.Single(t => t.name == "Missions").font);
		}

		[Fact]
		public void AlertViewsTakeTheFontsOfTheSystemLanguage()
		{
			Build();
			FontSwitcher fonts = FontSwitcher.Instance;
			CultureInfo culture = CultureInfo.CurrentUICulture;
			// The prefab's body switches to the Russian font with a narrower wrap, then the font
			// switcher sets the fonts of the language on the alert's texts.
			Func<string, tk2dFontData, int> alert = (name, expected) =>
			{
				CultureInfo.CurrentUICulture = new CultureInfo(name);
				Shell.Instance.ShowAlertView("headline", "text");
				// One frame lets the new alert set itself up before its texts are inspected.
				Driver.Frame();
				AlertView view = Object.FindObjectOfType<AlertView>();
				Assert.All(new[] { view.headline, view.text, view.btnLabel }, t => Assert.Same(expected, t.font));
				return view.text.wordWrapWidth;
			};
			try
			{
				// The body text wraps at 640 under Russian and at 768 under the other three
				// cultures.
				Assert.Equal(640, alert("ru-RU", fonts.ruWhite));
				Assert.Equal(768, alert("zh-TW", fonts.cnTraditionalWhite));
				Assert.Equal(768, alert("zh-CN", fonts.cnSimplifiedWhite));
				Assert.Equal(768, alert("en-US", fonts.standardWhite));
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}
		}

		[Fact]
		public void FogClearsAroundThePlayersNationsAndResetRestoresIt()
		{
			Build();
			GameModel game = StartMatch(false);
			WriteFogAlpha fog = WriteFogAlpha.Instance;
			Texture2D mask = (Texture2D)fog.therenderer.sharedMaterial.GetTexture("_PathMask");
			// The mask has alpha 1 under each of the player's nations and 0 under each nation of
			// the first AI alliance, which is the farthest one because StartMatch was called with
			// false.
			Assert.All(game.GetPlayerAlliance().Nations, n => Assert.Equal(1f, Pixel(mask, n.Position).a));
			Assert.All(game.GetAlliancesList().First(a => a.IsAI).Nations, n => Assert.Equal(0f, Pixel(mask, n.Position).a));
			Assert.Equal(0f, fog.therenderer.sharedMaterial.color.a);
			player.Run(6f);
			// The fog material's alpha rises from 0 to at least 0.9 within 6 s.
			Assert.InRange(fog.therenderer.sharedMaterial.color.a, 0.9f, 1f);
			game.ResetGame();
			Assert.True(Clear(mask));
		}

		[Fact]
		public void ReconResearchOpensTheHighlightWithItsCountdownAndEndsTheFog()
		{
			Build();
			GameModel game = StartMatch(false);
			AI.TechTree tree = game.GetPlayerAlliance().GetTechTree();
			Renderer fog = WriteFogAlpha.Instance.therenderer;
			ProgressbarMenu countdown = scene.Buttons["Do_NewHighlight_"].GetComponentInChildren<ProgressbarMenu>();
			float clicked = 0f;
			player.Run(5f);
			// The loop stops at RECON level 5 or when the clock reaches 200 s.
			while (tree.GetLevel(AI.TechTree.Branches.RECON) < 5 && Time.time < 200f)
			{
				// Level 2 opens the highlight, whose cooldown bar then fills over 60 seconds.
				if (clicked == 0f && tree.GetLevel(AI.TechTree.Branches.RECON) >= 2)
				{
					Assert.True(player.Click("Do_NewHighlight_"));
					clicked = Time.time;
					Assert.True(countdown.front.GetComponent<Renderer>().enabled);
				}
				foreach (NationModel n in player.Alliance.Nations.Where(n => n.CurrentState == NationState.States.active).ToList())
				{
					// A nation starts research only while the current level plus the nations
					// already researching stays under 5, so the queued work never goes past level
					// 5.
					if (tree.GetLevel(AI.TechTree.Branches.RECON) + player.Alliance.Nations.Count(x => x.CurrentState == NationState.States.researching) < 5)
					{
						player.Research(n, (int)AI.TechTree.Branches.RECON);
					}
				}
				player.Run(1f);
			}
			Assert.Equal(5, tree.GetLevel(AI.TechTree.Branches.RECON));
			// dimensions.x / 100 is the filled fraction of the bar. It must lie within 0.05 of the
			// time since the click divided by 60: clicked at 40 s and now at 70 s, the fraction is
			// about 0.5.
			Assert.InRange(countdown.front.dimensions.x / 100f, (Time.time - clicked) / 60f - 0.05f, (Time.time - clicked) / 60f + 0.05f);
			Assert.True(fog.enabled);
			// At level 5 the fog is still on. It is gone, with its alpha near 0, 2.5 s later.
			player.Run(2.5f);
			Assert.False(fog.enabled);
			Assert.Equal(0f, fog.sharedMaterial.color.a, 1);
			// Running to 61 s after the click takes the 60-second cooldown past its end.
			player.Run(clicked + 61f - Time.time);
			Assert.False(countdown.front.GetComponent<Renderer>().enabled);
			Assert.True(scene.Buttons["Do_NewHighlight_"].GetComponent<Collider>().enabled);
		}

		[Fact]
		public void ExplosionScarsTheMapAndResetRestoresIt()
		{
			Build();
			GameModel game = StartMatch(true);
			Texture2D scars = (Texture2D)GameObject.FindGameObjectWithTag("cdg").GetComponent<WriteTextureColor>().therenderer.sharedMaterial.mainTexture;
			// The target is the first nation of the nearest AI alliance that some player nation
			// can attack.
			NationModel target = game.GetAlliancesList().First(a => a.IsAI).Nations.First(t => player.Alliance.Nations.Any(n => n.CheckAttackPossibility(t.Position)));
			Assert.True(Clear(scars));
			// The neighbour may intercept a rocket: the player fires again until one hits.
			for (int tries = 0; tries < 6 && target.Health == 12; tries++)
			{
				player.Attack(player.Alliance.Nations.First(n => n.TotalRockets > 0 && n.CheckAttackPossibility(target.Position)), target);
				RunUntil(() => target.Health < 12, 8f);
			}
			Assert.InRange(target.Health, 0, 11);
			Assert.True(Pixel(scars, target.Position).a > 0.5f);
			game.ResetGame();
			Assert.True(Clear(scars));
		}

		[Fact]
		public void SelectorCastsPassCollidersOfOtherLayers()
		{
			Build();
			StartMatch(false);
			NationModel nation = player.Alliance.Nations[0];
			Vector3 above = nation.Position * 1.5f;
			// A sphere with a radius of 5 % of the globe, placed between the camera at 3.5 radii
			// and the nation. Each cast must still return the nation or report a write.
			SphereCollider block = new GameObject("Block").AddComponent<SphereCollider>();
			block.transform.position = nation.Position * 1.2f;
			block.radius = 0.05f * Scene.Radius;
			scene.Camera.transform.position = nation.Position.normalized * 3.5f * Scene.Radius;
			scene.Camera.transform.LookAt(Vector3.zero);
			player.Step();
			LookUpTextureColor lookup = GameObject.Find("CoordinatesGlobe").GetComponent<LookUpTextureColor>();
			Assert.Same(nation, lookup.MakeColorCast(scene.Camera.WorldToScreenPoint(nation.Position)));
			Assert.Same(nation, lookup.MakeRocketColorCast(above));
			Assert.True(WriteFogAlpha.Instance.WriteAnArea(above));
			Assert.True(GameObject.FindGameObjectWithTag("cdg").GetComponent<WriteTextureColor>().WriteAnArea(above));
		}

		[Fact]
		public void ExpansionArrowPointsFromTheNationToItsTarget()
		{
			Build();
			StartMatch(false);
			NationModel from = player.Alliance.Nations[0];
			NationModel target = from.GetLegacyNeighborViews().Select(v => v.GetModel()).First(n => n.Alliance == null);
			Assert.True(player.Select(from) && player.Click("SelectExpand_"));
			player.Tap(target.Position);
			ExpandSetup arrow = Object.FindObjectOfType<ExpandSetup>();
			Vector3 way = target.Position - from.Position;
			// The arrow sits on the source nation and faces the target within 0.5 degrees. Its
			// child is offset by half the distance: for a distance of 4, localPosition.x is 2.
			Assert.Equal(0f, (arrow.transform.position - from.Position).magnitude, 3);
			Assert.InRange(Vector3.Angle(arrow.transform.forward, way), 0f, 0.5f);
			Assert.Equal(way.magnitude / 2f, arrow.arrow.localPosition.x, 3);
			// Once the target has an alliance, the next step must have destroyed the arrow.
			RunUntil(() => target.Alliance != null, 15f);
			player.Step();
			Assert.True(arrow == null);
		}

		[Fact]
		public void AttackShowsTheRangeRingsOfTheRocketsHeld()
		{
			Build();
			StartMatch(true);
			NationModel from = player.Alliance.Nations[0];
			Assert.True(player.Select(from) && player.Click("SelectAttack_"));
			player.Run(0.5f);
			ringadjuster rings = Object.FindObjectOfType<ringadjuster>();
			// A cruise missile and an IRBM: two rings, the shadow on the outer one, facing the globe.
			Assert.Equal(new[] { true, true, false, false }, rings.circles.Select(c => c.enabled));
			Assert.Equal(new[] { false, true, false, false }, rings.shadows.Select(s => s.GetComponent<Renderer>().enabled));
			Assert.InRange(Vector3.Angle(rings.transform.forward, -from.Position), 0f, 0.5f);
			vectorcircle circle = rings.circles[1];
			VectorLine line = Field<VectorLine>(circle, "myLine");
			// Every point of the outer ring lies at REACH_IRBM from the ring's centre, to two
			// decimals.
			Assert.All(line.points3, p => Assert.Equal(AI.AISettings.REACH_IRBM, (p - circle.transform.position).magnitude, 2));
			player.Cancel();
			player.Step();
			Assert.True(rings == null);
			// After the cancel the circle's line field is null.
			Assert.Null(Field<VectorLine>(circle, "myLine"));
		}

		[Fact]
		public void WeaponBarShowsTheBuildAndTheSlots()
		{
			Build();
			StartMatch(false);
			NationModel nation = player.Alliance.Nations[0];
			Progressbar bar = GameView.GetAllNationViews().First(v => v.GetModel() == nation).buildprogress;
			// Lists the sprite names of the slots whose renderers are enabled, in slot order.
			Func<tk2dSprite[], string[]> names = s => s.Where(r => r.GetComponent<Renderer>().enabled).Select(r => r.spriteName).ToArray();
			Assert.True(player.Build(nation, 1));
			player.Run(5f);
			Assert.Equal("2a_loadingbar-missilebuild", bar.back.spriteName);
			Assert.True(bar.front.GetComponent<Renderer>().enabled);
			// 5 s into the build the bar's front is between 40 and 60 wide. 6 s later the bar is
			// hidden and the building slot shows a finished missile.
			Assert.InRange(bar.front.dimensions.x, 40f, 60f);
			Assert.Equal(new[] { "2a_missile-normal-small", "2a_missile-build-small", "2a_missile-normal-m1", "2a_missile-holder", "2a_missile-holder" }, names(bar.rockets));
			player.Run(6f);
			Assert.False(bar.front.GetComponent<Renderer>().enabled);
			Assert.Equal(new[] { "2a_missile-normal-small", "2a_missile-normal-small", "2a_missile-normal-m1", "2a_missile-holder", "2a_missile-holder" }, names(bar.rockets));
		}

		[Fact]
		public void FirstStrikeShowsTheDangerOverlayAndTargetLinesUntilCancelled()
		{
			Build();
			StartMatch(false);
			// Builds until the player's nations hold 9 rockets or 60 s have passed. Time moves
			// only when no nation can build or a build is refused.
			for (float end = Time.time + 60f; player.Alliance.Nations.Sum(n => n.TotalRockets) < 9 && Time.time < end;)
			{
				NationModel idle = player.Alliance.Nations.FirstOrDefault(n => n.CanBuildRockets);
				if (idle == null || !player.Build(idle, 1))
				{
					player.Run(1f);
				}
			}
			player.Run(0.5f);
			Assert.True(player.Click("Do_NewFirstStrike_"));
			FirstStrikeGlobe globe = scene.Player.firstStrikeGlobe;
			Func<NationView, Renderer> overlay = v => globe.newOverlayHolder.Find(v.name + "_HL").GetComponent<Renderer>();
			Func<Vector3, int> reach = p => player.Alliance.Nations.Count(m => m.CanReachLocation(p));
			// Every other nation is tinted by how many of the player's nations reach it, two per level.
			foreach (NationView v in GameView.GetAllNationViews())
			{
				bool mine = v.GetModel().Alliance == player.Alliance;
				Assert.Equal(!mine, overlay(v).enabled);
				// Every nation not owned by the player gets the overlay for the number of player
				// nations that reach it, halved: a nation reached by 3 uses dangerLevels[1].
				Assert.True(mine || overlay(v).sharedMaterial == globe.dangerLevels[reach(v.transform.position) / 2]);
			}
			// A press on a nation in reach draws a line from each nation that reaches it; a release on
			// an own nation cancels.
			NationModel target = GameView.GetAllNationViews().Select(v => v.GetModel()).First(n => n.Alliance == null && reach(n.Position) > 1);
			Transform cam = scene.Camera.transform;
			cam.position = target.Position.normalized * 3.5f * Scene.Radius;
			cam.LookAt(Vector3.zero);
			Driver.SetMousePosition(scene.Camera.WorldToScreenPoint(target.Position));
			Driver.SetMouseButton(0, true);
			player.Step();
			// Pressing on the target draws one line for each player nation that can reach it.
			Assert.Equal(reach(target.Position), globe.GetComponentsInChildren<LineRenderer>().Length);
			// The release is placed on the player's nation nearest the target, which cancels the
			// command.
			NationModel own = player.Alliance.Nations.OrderBy(n => (n.Position - target.Position).sqrMagnitude).First();
			Driver.SetMousePosition(scene.Camera.WorldToScreenPoint(own.Position));
			Driver.SetMouseButton(0, false);
			player.Run(0.5f);
			Assert.Empty(globe.GetComponentsInChildren<LineRenderer>());
			Assert.All(GameView.GetAllNationViews(), v => Assert.False(overlay(v).enabled));
			Assert.Equal(PlayerView.Command.none, scene.Player.selectedcommand);
			Assert.True(scene.Buttons["Do_NewFirstStrike_"].GetComponent<Collider>().enabled);
		}

		[Fact]
		public void MenuswitcherDumpWritesThePublicFieldsOnItsButton()
		{
			Build();
			string dir = Path.Combine(Path.GetTempPath(), "dump-" + Guid.NewGuid().ToString("N")), cwd = Directory.GetCurrentDirectory();
			// The dump is written to a path relative to the current directory, so that folder is
			// created in a fresh temp directory and the current directory is switched to it. The
			// old directory is restored in finally.
			Directory.CreateDirectory(Path.Combine(dir, "Assets/scripts/AI/Data/Out"));
			try
			{
				Directory.SetCurrentDirectory(dir);
				Click(20f, 20f);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}
			string[] lines = File.ReadAllLines(Path.Combine(dir, "Assets/scripts/AI/Data/Out/MenusitcherDump-UICamera.txt"));
			// The temp directory is deleted before the asserts, so a failing assert does not leave
			// it behind.
			Directory.Delete(dir, true);
			Assert.Contains("currentMenu\tV\tStart_1b", lines);
			Assert.Contains("\t---ArrayLength: 8", lines);
			Assert.Contains(lines, l => l.StartsWith("menuGlobe\tC\tMenuGlobe"));
			// Each public field of Menuswitcher yields exactly one line that is not indented and
			// not empty. Indented lines, such as array lengths, belong to the field above them.
			Assert.Equal(typeof(Menuswitcher).GetFields().Length, lines.Count(l => !l.StartsWith("\t") && l.Length > 0));
		}

		[Fact]
		public void DebugHelpersDrawTheirLinesAndAim()
		{
			Build();
			VectorLine outline = Field<VectorLine>(Object.FindObjectOfType<vectrositytest>(), "myLine");
			Assert.True(outline.autoDraw3D);
			Assert.Equal(Color.cyan, outline.color);
			Assert.Equal(LineType.Continuous, outline.lineType);
			Assert.Equal(64, outline.points3.Length);
			vectorlinks links = Object.FindObjectOfType<vectorlinks>();
			Vector3[] points = { Vector3.zero, Vector3.one, Vector3.up };
			// The points are copied: changing points[0] after the call leaves the line's points as
			// they were.
			links.DrawTheLine(points);
			points[0] = Vector3.right;
			Assert.Equal(new[] { Vector3.zero, Vector3.one, Vector3.up }, links.myLine.points3);
			Assert.True(links.myLine.autoDraw3D);
			// DestroyTheLine sets myLine back to null.
			links.DestroyTheLine();
			Assert.Null(links.myLine);
			directiontest aim = Object.FindObjectOfType<directiontest>();
			Assert.InRange(Vector3.Angle(aim.transform.forward, aim.rockettarget.position - aim.transform.position), 0f, 0.5f);
		}

		[Fact]
		public void SatellitePathRisesDetachesItsPodAndPaintsWhileFiring()
		{
			Build();
			SattelitePath path = Object.FindObjectOfType<SattelitePath>();
			Texture2D scars = (Texture2D)GameObject.FindGameObjectWithTag("cdg").GetComponent<WriteTextureColor>().therenderer.sharedMaterial.mainTexture;
			player.Run(1f);
			// One second in, the satellite is between 53 and 56 up. By 2.1 s it has stopped at 62,
			// the pod is hidden, the ready particles are on, and a fade component exists.
			Assert.InRange(path.theSatelite.transform.localPosition.z, 53f, 56f);
			player.Run(1.1f);
			Assert.Equal(62f, path.theSatelite.transform.localPosition.z);
			Assert.False(path.thePod.activeSelf);
			Assert.True(path.particleReady.activeSelf);
			Assert.NotNull(Object.FindObjectOfType<Rocket_fadeintoNothingness>());
			Vector3 before = path.MyABHinge.localEulerAngles;
			player.Run(1f);
			// The hinge turns about 2 degrees a second, in either direction. Nothing has been
			// painted yet.
			Assert.InRange(Mathf.Abs(Turn(before.x, path.MyABHinge.localEulerAngles.x)), 1.9f, 2.1f);
			Assert.True(Clear(scars));
			// D is held for a single step. Half a second later the fire particles are on and the
			// scar texture has paint.
			Driver.SetKey(KeyCode.D, true);
			player.Step();
			Driver.SetKey(KeyCode.D, false);
			player.Run(0.5f);
			Assert.True(path.particleFire.activeSelf);
			Assert.False(Clear(scars));
			// A is pressed and left down. Within one step the charger is on, the fire is off, and
			// OpenSail is set.
			Driver.SetKey(KeyCode.A, true);
			player.Step();
			Assert.True(path.particleCharger.activeSelf && !path.particleFire.activeSelf);
			Assert.True(path.satAnimator.GetBool("OpenSail"));
		}
	}
}
