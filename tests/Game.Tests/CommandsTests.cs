/*
 * Tests the player's commands in a running match, one match per test. Each test calls Start, which
 * stores the match in the game field, and then uses the inherited player and scene helpers to
 * select nations, click radial-menu buttons by name, tap globe positions and advance time. The
 * assertions check nation states, weapon counts, the time scale and which buttons are visible.
 * HoldComputer, Incoming and Resolute set up the computer's side: HoldComputer pauses the game,
 * Incoming has enemy nations fire, and Resolute fixes the computer's random rolls. Press and
 * Release simulate a held mouse press, aiming it by moving the camera.
 */
using System;
using System.Linq;
using FirstStrike.Player;
using Models;
using UnityEngine;
using Xunit;
using static Models.UsedAlliances;

namespace Game.Tests
{
	/// <summary>The player's commands, from a tap on the globe and clicks on the radial menu to their result.</summary>
	public class CommandsTests : MatchScene
	{
		/// <summary>
		/// Set only by Start, so HoldComputer and any other use of it must come after Start, or
		/// they throw on null.
		/// </summary>
		GameModel game;

		public CommandsTests()
		{
			// A player who has seen the tutorials: no hint pauses the input.
			foreach (string key in Tutorial.Instance.TutorialKeys)
			{
				CydaNix.PlayerPrefsCommon.SetInt(key, 0);
			}
			// Called after the loop has written every key, so it reads the values set there.
			Tutorial.Instance.InitPlayerPrefsCommon();
		}

		// A match of the USA against the nearest (or farthest) alliance, started by the start button.
		AllianceModel Start(bool nearest = true)
		{
			// Ordering by squared distance between alliance centres gives the same order as true
			// distance without a square root, so First is the nearest alliance and Last the
			// farthest.
			var others = scene.Centres.Keys.Where(a => a != AllianceName.USA)
				.OrderBy(a => (scene.Centres[a] - scene.Centres[AllianceName.USA]).sqrMagnitude);
			// One enemy, hardcore off, with that single alliance named as the enemy.
			game = player.StartMatch(AllianceName.USA, 1, false, null, nearest ? others.First() : others.Last());
			// One frame runs before the test begins, so the match has been stepped at least once.
			player.Step();
			// With one enemy requested, the first AI alliance in the list is that enemy.
			return game.GetAlliancesList().First(a => a.IsAI);
		}

		// The computer holds its turns (the game's pause), so its nations stand ready and only the
		// test's own shots fly.
		void HoldComputer()
		{
			game.PauseGame();
		}

		NationModel Mine(int i = 0)
		{
			// Indexes the alliance's nation list; the tests use indices 0 to 2.
			return player.Alliance.Nations[i];
		}

		bool Shown(string button)
		{
			// activeInHierarchy is false when the button or any of its parents is inactive, so a
			// button under a hidden menu counts as not shown.
			return scene.Buttons[button].gameObject.activeInHierarchy;
		}

		[Fact]
		public void TapOnOwnNationOpensTheRadialMenuAndSlowsTimeUntilItCloses()
		{
			AllianceModel enemy = Start();
			scene.Menus.Do_FastPlay();
			// Selecting an enemy nation fails and leaves the fast-play time scale in place.
			Assert.False(player.Select(enemy.Nations[0]));
			Assert.Equal(AI.AISettings.FAST_PLAY_TIMESCALE, Time.timeScale);

			NationModel nation = Mine();
			Assert.True(player.Select(nation));
			Assert.Equal(player.Alliance.GetTechTree().TimeScaleInMenu, Time.timeScale);
			Assert.True(nation.FlaggedForHighlighting);
			Assert.True(Shown("SelectAttack_") && Shown("SelectBuild_") && Shown("SelectExpand_") && Shown("SelectResearch_") && Shown("SelectDestroy_"));
			// Defend appears only with rockets incoming, as the interception test shows.
			Assert.False(Shown("SelectFirstStrike_") || Shown("SelectDefend_"));

			// The build submenu replaces the main buttons. At tech level zero it offers two rocket
			// kinds; a second click on SelectBuild_ goes back to the main buttons.
			Assert.True(player.Click("SelectBuild_"));
			Assert.True(Shown("BuildRequest1") && Shown("BuildRequest2"));
			Assert.False(Shown("BuildRequest3") || Shown("SelectAttack_"));
			player.Click("SelectBuild_");
			Assert.True(Shown("SelectAttack_"));

			// A tap on another own nation moves the menu there; a tap on the selected one closes it.
			nation = Mine(1);
			player.Tap(nation.Position);
			Assert.Same(nation, scene.Player.selectednation);
			Assert.False(Mine(0).FlaggedForHighlighting);
			player.Tap(nation.Position);
			Assert.Equal(PlayerView.Command.none, scene.Player.selectedcommand);
			Assert.False(Shown("SelectAttack_"));
			// Closing the menu gives a time scale of 1, not the fast-play scale chosen at the
			// start.
			Assert.Equal(1f, Time.timeScale);
		}

		NationView View(NationModel n)
		{
			// First throws if no view holds this model.
			return GameView.GetAllNationViews().First(v => v.GetModel() == n);
		}

		[Fact]
		public void BuildsEachRocketKindTheTechAllowsWithinTheCapacityAndEndsTheStandBy()
		{
			AllianceModel enemy = Start(false);
			NationModel nation = Mine();
			AI.TechTree tree = player.Alliance.GetTechTree();
			// Raises the first branch to level 2, which lets the third build request appear.
			tree.FastForwardLevelsTo(new[] { 2, 0, 0, 0 });
			Progressbar bar = View(nation).buildprogress;
			Assert.Equal(AI.Subcommandante.CommandMode.StandByAtBeginning, enemy.GetPlayer().GetCommandMode());
			// The build number is the weapon type index plus one: 3 is ICBM, 2 is IRBM and 1 is
			// Cruise, as the counts below show. This first build also takes the enemy out of its
			// opening stand-by.
			Assert.True(player.Build(nation, 3));
			Assert.Equal(AI.Subcommandante.CommandMode.Standard, enemy.GetPlayer().GetCommandMode());
			Assert.Equal(NationState.States.building, nation.CurrentState);
			Assert.Equal("2a_loadingbar-missilebuild", bar.back.spriteName);
			// Halfway through the ICBM's build time, the bar front should be about half grown,
			// between 40 and 60 wide.
			player.Run(tree.GetTimeToBuildRocket(Weapon.WeaponType.ICBM) / 2f);
			Assert.InRange(bar.front.dimensions.x, 40f, 60f);
			Assert.Equal(0, nation.NumWeaponsOfType(Weapon.WeaponType.ICBM));
			// The other half plus 0.2 s of margin completes the rocket and hides the bar front.
			player.Run(tree.GetTimeToBuildRocket(Weapon.WeaponType.ICBM) / 2f + 0.2f);
			Assert.Equal(1, nation.NumWeaponsOfType(Weapon.WeaponType.ICBM));
			Assert.Equal(NationState.States.active, nation.CurrentState);
			Assert.False(bar.front.GetComponent<Renderer>().enabled);

			Assert.True(player.Build(nation, 2));
			player.Run(tree.GetTimeToBuildRocket(Weapon.WeaponType.IRBM) + 0.2f);
			Assert.True(player.Build(nation, 1));
			player.Run(tree.GetTimeToBuildRocket(Weapon.WeaponType.Cruise) + 0.2f);
			// Each nation starts with one Cruise and one IRBM. Adding an ICBM, an IRBM and a
			// Cruise gives counts {2, 2, 1} for types 0, 1 and 2, which makes five rockets in
			// total.
			Assert.Equal(new[] { 2, 2, 1 }, new[] { 0, 1, 2 }.Select(t => nation.NumWeaponsOfType((Weapon.WeaponType)t)));
			// Full: five rockets, so the menu offers no build.
			Assert.True(player.Select(nation));
			Assert.False(Shown("SelectBuild_"));
			// A click on a hidden button returns false.
			Assert.False(player.Click("SelectBuild_"));
		}

		[Fact]
		public void DisarmingAtTheStartTurnsTheComputerTowardsTheTrueEnding()
		{
			AllianceModel enemy = Start(false);
			string alert = null;
			// AlertDelay and OnAlert are set so the test can capture the alert text instead of
			// having it shown.
			player.AlertDelay = 60;
			player.OnAlert = (headline, text) => alert = headline + ": " + text;
			NationModel nation = Mine();
			Assert.True(player.Select(nation) && player.Click("SelectDestroy_"));
			// Only two destroy requests appear, one for each kind the nation holds at the start.
			Assert.True(Shown("DestroyRequest1") && Shown("DestroyRequest2") && !Shown("DestroyRequest3"));
			// Request 1 disarms a Cruise, with the same numbering as the build requests. It also
			// puts the game and the enemy on the path to the true ending.
			player.Click("DestroyRequest1");
			Assert.Equal(NationState.States.disarming, nation.CurrentState);
			Assert.True(game.TowardsTrueEnding);
			Assert.Equal(AI.Subcommandante.CommandMode.TowardsTrueEnding, enemy.GetPlayer().GetCommandMode());
			// Three seconds of margin past TimeToDestroy let the disarm finish and the alert
			// arrive.
			player.Run(player.Alliance.GetTechTree().TimeToDestroy + 3f);
			Assert.Equal(0, nation.NumWeaponsOfType(Weapon.WeaponType.Cruise));
			Assert.Equal(1, nation.NumWeaponsOfType(Weapon.WeaponType.IRBM));
			Assert.Equal("Arsenal reduced: USA has disarmed a rocket.", alert);
			// The computer, better armed than the player, disarms too.
			for (int i = 0; i < 30 * 20 && enemy.Nations.All(n => n.CurrentState != NationState.States.disarming); i++)
			{
				// Runs at most 600 frames and stops as soon as any enemy nation is disarming.
				player.Step();
			}
			Assert.Contains(enemy.Nations, n => n.CurrentState == NationState.States.disarming);
			// A nation taken from its alliance while disarming: the cancelled disarm ends quietly.
			NationModel disarming = enemy.Nations.First(n => n.CurrentState == NationState.States.disarming);
			// Errors collects the output of the action; the assertion checks that no exception
			// text is in it.
			Assert.DoesNotContain("Exception", Errors(() => { enemy.LooseNation(disarming); player.Run(0.5f); }));
		}

		void Expand(NationModel nation, NationModel target)
		{
			// The select and click must both succeed before the tap on the target counts as an
			// expand order.
			Assert.True(player.Select(nation) && player.Click("SelectExpand_"));
			player.Tap(target.Position);
			Assert.Equal(NationState.States.getaquired, target.CurrentState);
		}

		[Fact]
		public void ExpandsIntoAFreeOrRuinedNeighbourAndClearsTheFogAroundIt()
		{
			Start(false);
			AI.TechTree tree = player.Alliance.GetTechTree();
			// Free neighbours are adjacent nations that belong to no alliance.
			Func<NationModel, NationModel[]> free = n => n.AllNeighbors.Select(v => v.GetModel()).Where(m => m.Alliance == null).ToArray();
			NationModel nation = player.Alliance.Nations.First(n => free(n).Length > 0);
			NationModel target = free(nation)[0];
			// An unowned nation that is not next to the expander, used to check that an invalid
			// tap cancels.
			NationModel far = Others().First(n => n.Alliance == null && !free(nation).Contains(n));
			Texture2D mask = WriteFogAlpha.Instance.therenderer.sharedMaterial.GetTexture("_PathMask") as Texture2D;
			// Counts the fog-mask pixels that are fully clear (alpha 1), so that a rise after the
			// expansion shows fog removed.
			Func<int> clear = () => mask.GetPixels().Count(p => p.a >= 1f);
			// Five seconds pass before the baseline count is taken.
			player.Run(5f);
			int before = clear();
			Assert.True(player.Select(nation) && player.Click("SelectExpand_"));
			// Only free neighbours are highlighted as expand targets; owned neighbours stay
			// unflagged.
			Assert.True(View(target).transform.Find(target.NationName + "_HL").GetComponent<Renderer>().enabled);
			Assert.All(nation.AllNeighbors.Select(v => v.GetModel()).Where(n => n.Alliance != null), n => Assert.False(n.FlaggedForHighlighting));
			// Tapping a non-neighbour leaves it idle and drops the expand command together with
			// its highlights.
			player.Tap(far.Position);
			Assert.Equal(NationState.States.idle, far.CurrentState);
			Assert.Equal(PlayerView.Command.none, scene.Player.selectedcommand);
			Assert.False(target.FlaggedForHighlighting);

			Expand(nation, target);
			Assert.Equal(NationState.States.aquiring, nation.CurrentState);
			player.Run(tree.TimeToAquire + 0.5f);
			Assert.Same(player.Alliance, target.Alliance);
			Assert.Equal(NationState.States.active, target.CurrentState);
			// The new nation clears more fog than the count taken before the expansion.
			Assert.True(clear() > before);

			// A ruined free nation takes three times as long.
			NationModel expander = player.Alliance.Nations.First(n => free(n).Any(m => player.Alliance.Nations.Any(s => s != n && s.CheckAttackPossibility(m.Position))));
			// Picks a free neighbour that another player nation can hit, so it can be ruined first
			// without the expander spending a rocket.
			NationModel ruin = free(expander).First(m => player.Alliance.Nations.Any(s => s != expander && s.CheckAttackPossibility(m.Position)));
			// After eight seconds of flight the target is destroyed.
			Assert.True(player.Attack(player.Alliance.Nations.First(s => s != expander && s.CheckAttackPossibility(ruin.Position)), ruin));
			player.Run(8f);
			Assert.Equal(NationState.States.destroyed, ruin.CurrentState);
			Expand(expander, ruin);
			player.Run(tree.TimeToAquire + 0.5f);
			// After one TimeToAquire plus 0.5 s the ruin is still being acquired. The full
			// takeover needs 3 × TimeToAquire, so the extra 2 × TimeToAquire completes it, and the
			// ruin comes back with half of MaxHealth.
			Assert.Equal(NationState.States.getaquired, ruin.CurrentState);
			player.Run(2f * tree.TimeToAquire);
			Assert.Same(player.Alliance, ruin.Alliance);
			Assert.Equal(tree.MaxHealth / 2, ruin.Health);
		}

		[Fact]
		public void ExpansionAndResearchUnderWayStopWithTheMatch()
		{
			Start(false);
			AI.TechTree tree = player.Alliance.GetTechTree();
			NationModel nation = player.Alliance.Nations.First(n => n.AllNeighbors.Any(v => v.GetModel().Alliance == null));
			NationModel target = nation.AllNeighbors.Select(v => v.GetModel()).First(m => m.Alliance == null);
			Expand(nation, target);
			Assert.True(player.Research(player.Alliance.Nations.First(n => n != nation), (int)AI.TechTree.Branches.RECON));
			player.Run(1f);
			// An ExpandSetup object exists while the expansion is under way; it is the arrow that
			// goes when the match stops.
			Assert.True(UnityEngine.Object.FindObjectOfType<ExpandSetup>() != null);
			// The match ends while both are under way: they stop, the arrow goes.
			game.StopGame();
			// The test waits long enough for both jobs to have finished, had the match kept
			// running.
			player.Run(tree.TimeToAquire + tree.TimeToResearch);
			Assert.True(UnityEngine.Object.FindObjectOfType<ExpandSetup>() == null);
			Assert.Null(target.Alliance);
			Assert.Equal(0, tree.GetLevel(AI.TechTree.Branches.RECON));
		}

		[Fact]
		public void ResearchRaisesTheBranchAfterTheResearchTimeUpToLevelFive()
		{
			AllianceModel enemy = Start(false);
			AI.TechTree tree = player.Alliance.GetTechTree();
			NationModel nation = Mine();
			Assert.True(player.Select(nation) && player.Click("SelectResearch_"));
			Assert.Equal(Menuswitcher.MainMenus.Research_2c, scene.Menus.currentMenu);
			// The research menu sets the time scale to 0.01. After a request and one step, the
			// game menu returns at scale 1.
			Assert.Equal(0.01f, Time.timeScale);
			player.Click("ResearchRequest" + (int)AI.TechTree.Branches.RECON);
			player.Step();
			Assert.Equal(Menuswitcher.MainMenus.Game_2a, scene.Menus.currentMenu);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(NationState.States.researching, nation.CurrentState);
			// Research, unlike a build, leaves the enemy in its opening stand-by.
			Assert.Equal(AI.Subcommandante.CommandMode.StandByAtBeginning, enemy.GetPlayer().GetCommandMode());
			player.Run(tree.TimeToResearch - 1f);
			Assert.Equal(0, tree.GetLevel(AI.TechTree.Branches.RECON));
			// One second short of TimeToResearch the level is still 0; half a second past it, the
			// level is 1.
			player.Run(1.5f);
			Assert.Equal(1, tree.GetLevel(AI.TechTree.Branches.RECON));
			Assert.Equal(NationState.States.active, nation.CurrentState);

			// With the first branch forwarded to 5, the research request returns true but starts
			// nothing: the nation stays active and no command remains selected.
			tree.FastForwardLevelsTo(new[] { 5 });
			Assert.True(player.Research(nation, (int)AI.TechTree.Branches.MISSILE));
			Assert.Equal(NationState.States.active, nation.CurrentState);
			Assert.Equal(PlayerView.Command.none, scene.Player.selectedcommand);
		}

		static float Distance(NationModel a, NationModel b)
		{
			return (a.Position - b.Position).magnitude;
		}

		NationModel[] Others()
		{
			// Unowned nations count as well, since their alliance is null and therefore differs
			// from the player's.
			return GameView.GetAllNationViews().Select(v => v.GetModel()).Where(n => n.Alliance != player.Alliance).ToArray();
		}

		// A press on a point of the globe turned to face the camera; Release holds it while the clip plays.
		void Press(Vector3 point)
		{
			// The camera sits on the ray from the globe centre through the point, 3.5 radii out,
			// and looks at the centre, so the point faces the camera before its screen position
			// becomes the mouse position.
			scene.Camera.transform.position = point.normalized * 3.5f * Scene.Radius;
			scene.Camera.transform.LookAt(Vector3.zero);
			Driver.SetMousePosition(scene.Camera.WorldToScreenPoint(point));
			Driver.SetMouseButton(0, true);
			player.Step();
		}

		void Release(Animation aim)
		{
			// Steps at most 90 frames while the clip plays, then releases the button and steps
			// once so the release is handled.
			for (int i = 0; i < 90 && aim.isPlaying; i++)
			{
				player.Step();
			}
			Driver.SetMouseButton(0, false);
			player.Step();
		}

		NRocket RocketFrom(NationModel nation)
		{
			// Null when the nation has no rocket in flight; SingleOrDefault throws if it has more
			// than one.
			return UnityEngine.Object.FindObjectsOfType<NRocket>().SingleOrDefault(r => r.firingNation == nation);
		}

		[Fact]
		public void AttackShowsTheRangeRingsAndLaunchesTheRocketTypeTheDistanceNeeds()
		{
			Start();
			HoldComputer();
			NationModel a = Mine(0), b = Mine(1), c = Mine(2);
			Assert.True(player.Select(a) && player.Click("SelectAttack_"));
			player.Run(0.5f);
			ringadjuster rings = UnityEngine.Object.FindObjectOfType<ringadjuster>();
			// Two of the four range rings show, one for each kind the nation holds at tech level
			// zero.
			Assert.Equal(new[] { true, true, false, false }, rings.circles.Select(r => r.enabled));
			// A target between 12 and 33 units away gets a Cruise; the nation keeps its IRBM and
			// goes into cooldown, and the rings are removed.
			NationModel near = Others().First(t => Distance(a, t) > 12f && Distance(a, t) < 33f);
			player.Tap(near.Position, 60);
			Assert.Equal(0, a.NumWeaponsOfType(Weapon.WeaponType.Cruise));
			Assert.Equal(1, a.NumWeaponsOfType(Weapon.WeaponType.IRBM));
			Assert.StartsWith("Cruise", RocketFrom(a).name);
			Assert.Same(near, RocketFrom(a).targetNation);
			Assert.Equal(NationState.States.cooldown, a.CurrentState);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ringadjuster>());

			NationModel middle = Others().First(t => Distance(b, t) > 37f && Distance(b, t) < 50f);
			Assert.True(player.Attack(b, middle));
			// A target between 37 and 50 units away gets an IRBM.
			Assert.StartsWith("IRBM", RocketFrom(b).name);

			// Beyond 56 units neither starting kind reaches: the press plays the denied clip and
			// no rocket leaves, so both rockets stay.
			NationModel far = Others().First(t => Distance(c, t) > 56f);
			Assert.True(player.Select(c) && player.Click("SelectAttack_"));
			Press(far.Position);
			Assert.True(scene.Player.fingeranimation.IsPlaying("denied"));
			Release(scene.Player.fingeranimation);
			Assert.Null(RocketFrom(c));
			Assert.Equal(2, c.TotalRockets);
		}

		// Enemy nations in reach fire at the nation; returns once the rockets are within the 42 units
		// an interceptor reaches.
		NRocket[] Incoming(AllianceModel enemy, NationModel at, int count = 1)
		{
			// Only active enemy nations that can reach the target fire, up to count of them. A
			// launch that is refused yields null, so the assertion below fails when fewer rockets
			// flew.
			NRocket[] rockets = enemy.Nations.Where(n => n.CurrentState == NationState.States.active && n.CheckAttackPossibility(at.Position))
				.Take(count).Select(n => n.RequestRocketLaunch(null, at.Position, at) ? RocketFrom(n) : null).ToArray();
			Assert.Equal(count, rockets.Count(r => r != null));
			// Steps at most 300 frames, until every rocket is within 40 units of the target.
			for (int i = 0; i < 300 && rockets.Any(r => (r.transform.position - at.Position).magnitude >= 40f); i++)
			{
				player.Step();
			}
			return rockets;
		}

		[Fact]
		public void QuickDefenceAndATapOnTheTargetBallInterceptIncomingRockets()
		{
			AllianceModel enemy = Start();
			HoldComputer();
			NationModel victim = Mine(0), guard = Mine(1);
			// Two rockets are incoming, so Defend shows and there is a second rocket left for the
			// tap.
			NRocket[] incoming = Incoming(enemy, victim, 2);
			Assert.True(player.Select(victim) && Shown("SelectDefend_"));
			// Defend intercepts only the nearest incoming rocket and spends the victim's Cruise.
			NRocket first = incoming.OrderBy(r => (r.transform.position - victim.Position).magnitude).First();
			NRocket second = incoming.Single(r => r != first);
			player.Click("SelectDefend_");
			Assert.True(first.IsFlaggedForInterception);
			Assert.False(second.IsFlaggedForInterception);
			Assert.Equal(0, victim.NumWeaponsOfType(Weapon.WeaponType.Cruise));
			Assert.True(player.Select(guard) && player.Click("SelectAttack_"));
			// In attack mode the other rocket's target ball takes taps. Tapping it flags that
			// rocket too and spends the guard's Cruise.
			Assert.True(second.InterceptTargetGO.GetComponent<Collider>().enabled);
			player.Tap(second.InterceptTargetGO.transform.position);
			Assert.True(second.IsFlaggedForInterception);
			Assert.Equal(0, guard.NumWeaponsOfType(Weapon.WeaponType.Cruise));
			player.Run(3f);
			// Destroyed rockets compare equal to null through Unity's equality. A health of 12
			// means the victim was not hit.
			Assert.True(first == null && second == null);
			Assert.Equal(12, victim.Health);
		}

		[Fact]
		public void AttackWarningAlertsThePlayerOnceReconIsResearchedAndAutoDefenceIntercepts()
		{
			AllianceModel enemy = Start();
			HoldComputer();
			string alert = null;
			player.AlertDelay = 60;
			player.OnAlert = (headline, text) => alert = headline;
			Incoming(enemy, Mine(1));
			player.Run(6f);
			Assert.Null(alert);
			// Without recon research there is no alert, and no interceptor launches by itself.
			Assert.Null(UnityEngine.Object.FindObjectOfType<Rocket_Intercept>());

			// With these levels an incoming rocket raises the warning particle and is flagged for
			// interception automatically, using the nation's Cruise.
			player.Alliance.GetTechTree().FastForwardLevelsTo(new[] { 1, 1, 2, 0 });
			NRocket seen = Incoming(enemy, Mine(0))[0];
			Func<bool> particle = () => UnityEngine.Object.FindObjectsOfType<GameObject>().Any(g => g.name == "AttackWarning(Clone)");
			for (int i = 0; i < 60 && !particle(); i++)
			{
				player.Step();
			}
			Assert.True(particle());
			Assert.True(seen.IsFlaggedForInterception);
			Assert.Equal(0, Mine(0).NumWeaponsOfType(Weapon.WeaponType.Cruise));
			player.Run(3f);
			// Only the headline is captured here; it arrives within the three seconds.
			Assert.Equal("Incoming!", alert);
			Assert.True(seen == null);
			Assert.Equal(12, Mine(0).Health);
		}

		sealed class Roll : System.Random
		{
			readonly double value;
			public Roll(double value) { this.value = value; }
			/// <summary>
			/// Only NextDouble is fixed; the other Random methods keep their normal behaviour.
			/// </summary>
			public override double NextDouble() { return value; }
		}

		// Fixes the computer's rolls: its general always answers a first strike, its commander never
		// defends by hand nor joins a bandwagon by chance.
		static void Resolute(AllianceModel alliance)
		{
			const System.Reflection.BindingFlags Field = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			// The field is looked up on AI.Agent and set on the AI object and on its general, so
			// both must hold a private instance field named rnd; a rename makes the reflection
			// calls fail.
			System.Reflection.FieldInfo rnd = typeof(AI.Agent).GetField("rnd", Field);
			object ai = typeof(NPlayer).GetField("ai", Field).GetValue(alliance.GetPlayer());
			// The AI's own rolls always return 0.99.
			rnd.SetValue(ai, new Roll(0.99));
			// The general's rolls always return 0.0.
			rnd.SetValue(typeof(AI.Subcommandante).GetField("general", Field).GetValue(ai), new Roll(0.0));
		}

		[Fact]
		public void FirstStrikeOpensAtNineRocketsFiresFromEveryNationInReachAndTheVictimStrikesBack()
		{
			AllianceModel enemy = Start();
			HoldComputer();
			Resolute(enemy);
			tk2dUIItem button = scene.Buttons["Do_NewFirstStrike_"];
			// The button is locked while its Lock child renders.
			Func<bool> locked = () => button.transform.Find("Lock").GetComponent<Renderer>().enabled;
			Assert.True(locked());
			Assert.False(player.Click("Do_NewFirstStrike_"));

			// The last branch is forwarded to 5, and the two Cruise builds below raise the
			// alliance's total to ten rockets, which unlocks the first strike.
			player.Alliance.GetTechTree().FastForwardLevelsTo(new[] { 1, 0, 0, 5 });
			Assert.True(player.Build(Mine(0), 1) && player.Build(Mine(1), 1));
			player.Run(6f);
			Assert.Equal(10, player.Alliance.Nations.Sum(n => n.TotalRockets));
			Assert.False(locked());

			Assert.True(player.Click("Do_NewFirstStrike_"));
			Assert.Equal(PlayerView.Command.readyfirststrike, scene.Player.selectedcommand);
			Assert.All(enemy.Nations, n => Assert.True(scene.Player.firstStrikeGlobe.newOverlayHolder.Find(n.NationName + "_HL").GetComponent<Renderer>().enabled));
			// Picks the enemy nation whose farthest player nation is nearest, so that as many
			// player nations as possible reach it.
			NationModel target = enemy.Nations.OrderBy(t => player.Alliance.Nations.Max(n => Distance(n, t))).First();
			// The expected shooters are computed before the press, because firing changes the
			// nations' states.
			var shooters = player.Alliance.Nations.Where(n => n.CheckAttackPossibility(target.Position)).ToList();
			Press(target.Position);
			Release(scene.Player.firststrikeanimation);
			// Every player nation in reach fires and no other does; the button locks again
			// afterwards.
			Assert.Equal(shooters, player.Alliance.Nations.Where(n => RocketFrom(n) != null));
			Assert.True(shooters.Count > 1);
			Assert.True(locked());

			// The victim's answer leaves two seconds later.
			player.Run(2.5f);
			// The general fixed by Resolute answers, and its rocket is in flight 2.5 s after the
			// strike.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<NRocket>(), r => r.alliance == enemy && r.targetNation.Alliance == player.Alliance);
		}
	}
}
