using System;
using System.Collections.Generic;
using System.Linq;
using AI;
using FirstStrike.Player;
using Models;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Models.UsedAlliances;
using States = AI.TechTreeSuperWeapon.WeaponStates;

namespace Game.Tests
{
	/// <summary>The super weapons and the alliance highlight, used from the HUD as the player does.</summary>
	public class SuperWeaponTests : MatchScene
	{
		// The other alliances by distance from the player's, nearest first.
		AllianceName[] ByDistance
		{
			get { return scene.Centres.Keys.Where(a => a != AllianceName.USA).OrderBy(a => (scene.Centres[a] - scene.Centres[AllianceName.USA]).sqrMagnitude).ToArray(); }
		}

		// USA against one computer alliance; an unarmed one starts without rockets and research, so
		// it keeps out of the way for a while after the first hostile act.
		void Start(AllianceName enemy, bool armed, params SuperWeaponTypes[] weapons)
		{
			if (!armed)
			{
				scene.Nations.Where(n => n.legacyAllianceName == enemy).ToList().ForEach(n => n.legacyNumWeaponsOfType = new[] { 0, 0, 0 });
				UnityEngine.Object.FindObjectsOfType<AllianceView>().First(a => a.assignedAllianceName == enemy).legacyTechTreeStart = new int[4];
			}
			player.StartMatch(AllianceName.USA, 1, false, weapons, enemy);
			player.Run(1f);
		}

		// The computer holds its turns (the game's pause): it researches, builds and fires nothing of
		// its own, e.g. no super weapon of its own at the player's nations.
		void HoldComputer()
		{
			Shell.Instance.Game.PauseGame();
		}

		AllianceModel Enemy { get { return player.Game.GetAlliancesList().First(a => a.IsAI); } }

		HUDButton Hud { get { return scene.Buttons["Do_NewSuperWeapon_"].GetComponent<HUDButton>(); } }

		bool HudEnabled { get { return Hud.GetComponent<Collider>().enabled; } }

		string HudLabel { get { return Hud.transform.Find("Status").GetComponent<tk2dTextMesh>().text; } }

		string HudSprite { get { return Hud.transform.Find("Button").GetComponent<tk2dSprite>().spriteName; } }

		States State(SuperWeaponTypes type)
		{
			return player.Alliance.GetTechTree().GetSuperWeaponState(type);
		}

		void RunUntil(Func<bool> done, float seconds)
		{
			float end = Time.time + seconds;
			while (!done() && Time.time < end)
			{
				player.Step();
			}
			Assert.True(done(), "not done within " + seconds + " s, at " + Time.time + " " + scene.Menus.currentMenu);
		}

		// The research menu's button of the slot the weapon was chosen in.
		void Research(SuperWeaponTypes type)
		{
			Assert.True(player.Select(player.Alliance.Nations.First()) && player.Click("SelectResearch_"));
			Assert.True(player.Click("ResearchSuperWeapon" + Array.IndexOf(PlayerSelection.Instance.ChosenWeapons, type)));
			Assert.Equal(PlayerView.Command.none, scene.Player.selectedcommand);
		}

		// The research, then the HUD button builds it.
		void Ready(SuperWeaponTypes type)
		{
			Research(type);
			RunUntil(() => State(type) == States.CanBuild, 125f);
			Assert.True(player.Click("Do_NewSuperWeapon_"));
			RunUntil(() => State(type) == States.CanUse, 95f);
		}

		// The HUD button arms the weapon, then the target is tapped.
		void Fire(Vector3 point)
		{
			Assert.True(HudEnabled);
			Assert.True(player.Click("Do_NewSuperWeapon_"));
			Aim(point);
		}

		// A press held while the aim clip plays, then the release.
		void Aim(Vector3 point)
		{
			Transform cam = scene.Camera.transform;
			cam.position = point.normalized * 3.5f * Scene.Radius;
			cam.LookAt(Vector3.zero);
			Driver.SetMousePosition(scene.Camera.WorldToScreenPoint(point));
			Driver.SetMouseButton(0, true);
			player.Step();
			while (scene.Player.superanimation.isPlaying)
			{
				player.Step();
			}
			Driver.SetMouseButton(0, false);
			player.Step();
		}

		// One frame of a flight; while the aircraft moves, heading tells how it faces its way: 1 ahead, -1 back.
		void StepFlight(Transform body, ref float heading)
		{
			Vector3 from = body.position;
			player.Step();
			Vector3 way = body ? body.position - from : Vector3.zero;
			if (way.magnitude > 1e-4f)
			{
				heading = Vector3.Dot(body.forward, way.normalized);
			}
		}

		[Fact]
		public void TsarDamagesTheCentreAndTheRingsAround()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.TSAR, SuperWeaponTypes.COBALT);
			HoldComputer();
			Ready(SuperWeaponTypes.TSAR);
			NationModel target = Enemy.Nations[0];
			var ring = Enemy.Nations.Where(n => n != target && n.NationName.StartsWith(Enemy.Name + "_")).ToList();
			Fire(target.Position);
			TSAR tsar = UnityEngine.Object.FindObjectOfType<TSAR>();
			Assert.Contains(RocketMap.Instance.Map, e => e.ReturnRocket == tsar);
			Assert.Equal(States.CanBuild, State(SuperWeaponTypes.TSAR));
			Assert.Equal("TSAR_CanBuild", HudSprite);
			RunUntil(() => !tsar, 30f);
			// The centre takes 10 hits and the rings 4 to 8 each: the alliance's other nations lie on them.
			Assert.Equal(0, target.Health);
			Assert.All(ring, n => Assert.InRange(n.Health, 0, 7));
			Assert.DoesNotContain(RocketMap.Instance.Map, e => e.ReturnRocket == tsar);
		}

		[Fact]
		public void BomberAndRocketInFlightEndQuietlyWithTheMatchThePlayerQuits()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.STEALTHBOMBER, SuperWeaponTypes.COBALT);
			HoldComputer();
			Ready(SuperWeaponTypes.STEALTHBOMBER);
			Fire(Enemy.Nations[0].Position);
			StealthBomber bomber = UnityEngine.Object.FindObjectOfType<StealthBomber>();
			player.Run(2f);
			Assert.True(bomber != null);
			// A rocket near a free nation asks each frame for its alliance, until the match is quit.
			NationModel from = player.Alliance.Nations[0];
			NationModel free = GameView.GetAllNationViews().Select(v => v.GetModel()).First(n => n.Alliance == null && (n.Position - from.Position).magnitude < 40f && from.CheckAttackPossibility(n.Position));
			Assert.True(player.Attack(from, free));
			NRocket rocket = UnityEngine.Object.FindObjectsOfType<NRocket>().Single(r => r.firingNation == from);
			Assert.DoesNotContain("Exception", Errors(() => Assert.True(player.Click("Pause") && player.Click("Quit"))));
			Assert.True(bomber == null && rocket == null);
		}

		[Fact]
		public void BomberCloaksBombsComesHomeAndFliesAgain()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.STEALTHBOMBER, SuperWeaponTypes.COBALT);
			HoldComputer();
			Ready(SuperWeaponTypes.STEALTHBOMBER);
			Vector3 emblem = player.Alliance.GetEmblemTransform().position;
			foreach (NationModel target in Enemy.Nations.Take(2).ToList())
			{
				Fire(target.Position);
				StealthBomber bomber = UnityEngine.Object.FindObjectOfType<StealthBomber>();
				float fromEmblem = float.MaxValue, heading = 0f;
				bool hidden = false, seen = false;
				while (bomber)
				{
					if (bomber.distance > 0)
					{
						fromEmblem = Mathf.Min(fromEmblem, (bomber.thebomber.position - emblem).magnitude);
					}
					// Near the target the nation sees it only while it is not cloaked.
					if ((bomber.thebomber.position - target.Position).magnitude < 40f)
					{
						bool visible = target.GetAircrafts(target.Position).Count > 0;
						Assert.NotEqual(bomber.cloacked, visible);
						hidden |= !visible;
						seen |= visible;
					}
					StepFlight(bomber.thebomber, ref heading);
				}
				Assert.True(hidden && seen);
				// It flies home facing ahead.
				Assert.InRange(heading, 0.5f, 1f);
				Assert.InRange(fromEmblem, 0f, 6f);
				Assert.Equal(0, target.Health);
				// Home again: still ready, and the HUD button is back.
				Assert.Equal(States.CanUse, State(SuperWeaponTypes.STEALTHBOMBER));
				Assert.True(HudEnabled);
			}
		}

		[Fact]
		public void CobaltStopsTheWorkOfTheNationsHitForItsDuration()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.COBALT, SuperWeaponTypes.TSAR);
			HoldComputer();
			Ready(SuperWeaponTypes.COBALT);
			// Aimed at a nation that has just started a research.
			NationModel target = Enemy.Nations.First(n => n.CurrentState == NationState.States.active);
			target.Research(null, TechTree.Branches.MISSILE);
			Fire(target.Position);
			Assert.Equal(States.CanBuild, State(SuperWeaponTypes.COBALT));
			RunUntil(() => target.CurrentState == NationState.States.cobalt, 15f);
			float hit = Time.time;
			player.Step();
			Assert.Equal(NationState.States.cobalt, target.CurrentState);
			RunUntil(() => target.CurrentState != NationState.States.cobalt, 50f);
			Assert.InRange(Time.time - hit, 44f, 46f);
			// The research was aborted: the nation is free again, not left in its old work.
			Assert.Equal(NationState.States.active, target.CurrentState);
			Assert.Equal(12, target.Health);
		}

		[Fact]
		public void IronDomeInterceptsRocketsInItsRadiusThenExpires()
		{
			AllianceName near = ByDistance.First();
			Start(near, true, SuperWeaponTypes.IRONDOME, SuperWeaponTypes.COBALT);
			Ready(SuperWeaponTypes.IRONDOME);
			NationModel mine = player.Alliance.Nations[0];
			Fire(mine.Position);
			IronDome dome = UnityEngine.Object.FindObjectOfType<IronDome>();
			Assert.True((dome.transform.position - mine.Position).magnitude < 1f);
			Assert.Equal(States.CanBuild, State(SuperWeaponTypes.IRONDOME));
			float raised = Time.time;
			// An enemy rocket at the nation under the dome.
			NationModel from = Enemy.Nations.First(n => n.CheckAttackPossibility(mine.Position));
			Assert.True(from.RequestRocketLaunch(null, mine.Position, mine));
			NRocket rocket = null;
			RunUntil(() => (rocket = RocketMap.Instance.Map.Select(e => e.ReturnRocket).FirstOrDefault(r => r && r.firingNation == from)) != null, 2f);
			RunUntil(() => !rocket, 30f);
			Assert.True(rocket.IsFlaggedForInterception);
			Assert.Equal(12, mine.Health);
			RunUntil(() => !dome, 46f);
			Assert.InRange(Time.time - raised, 44f, 46f);
		}

		[Fact]
		public void DefensiveIronDomeStandsOnTheMiddleOfTheAlliance()
		{
			// The computer's call when it sees a heavy weapon coming, here for the player's alliance.
			Start(ByDistance.Last(), false, SuperWeaponTypes.IRONDOME, SuperWeaponTypes.COBALT);
			Ready(SuperWeaponTypes.IRONDOME);
			SuperWeaponBaseBuilder.Instance.RequestDefensiveSuperWeapon(player.Alliance);
			IronDome dome = UnityEngine.Object.FindObjectOfType<IronDome>();
			Vector3 middle = player.Alliance.Nations.Aggregate(Vector3.zero, (sum, n) => sum + n.Position) / player.Alliance.Nations.Count;
			Assert.InRange(dome.transform.position.magnitude, Scene.Radius - 0.5f, Scene.Radius + 0.5f);
			Assert.InRange(Vector3.Angle(dome.transform.position, middle), 0f, 1f);
		}

		[Fact]
		public void InfiltratorsConquerTheTargetForTheAlliance()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.INFILTRATORS, SuperWeaponTypes.COBALT);
			HoldComputer();
			Ready(SuperWeaponTypes.INFILTRATORS);
			foreach (bool firingNationLost in new[] { false, true })
			{
				NationModel target = Enemy.Nations[0];
				Fire(target.Position);
				Paratrooper para = UnityEngine.Object.FindObjectOfType<Paratrooper>();
				// The nation it was launched from may be lost before it takes off: it flies for the alliance all the same.
				if (firingNationLost)
				{
					while (para.firingNation.Health > 0) para.firingNation.ReceiveDamage();
				}
				float heading = 0f;
				for (float end = Time.time + 60f; para && Time.time < end; )
				{
					StepFlight(para.thebomber, ref heading);
				}
				Assert.True(!para);
				Assert.InRange(heading, 0.5f, 1f);
				Assert.Same(player.Alliance, target.Alliance);
				Assert.Equal(NationState.States.active, target.CurrentState);
				Assert.Equal(States.CanUse, State(SuperWeaponTypes.INFILTRATORS));
				Assert.True(HudEnabled);
			}
		}

		[Fact]
		public void SatelliteOrbitsFiresRechargesAndFiresAgain()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.SATELLITE, SuperWeaponTypes.COBALT);
			HoldComputer();
			Ready(SuperWeaponTypes.SATELLITE);
			Fire(Enemy.Nations[0].Position);
			Satellite sat = UnityEngine.Object.FindObjectOfType<Satellite>();
			Assert.Same(sat, Satellite.SatelliteList[AllianceName.USA]);
			RunUntil(() => HudEnabled, 5f);
			// It fires at what lies beneath it on its orbit.
			NationModel beneath = null;
			RunUntil(() => (beneath = scene.Player.colorLook.MakeRocketColorCast(sat.theSatelite.transform.position)) != null && beneath.Alliance != player.Alliance, 60f);
			int health = beneath.Health;
			Assert.True(player.Click("Do_NewSuperWeapon_"));
			float fired = Time.time;
			Assert.Equal(health - 1, beneath.Health);
			// Ten shots a second apart, then 30 s to recharge.
			Assert.False(HudEnabled);
			RunUntil(() => HudEnabled, 45f);
			Assert.InRange(Time.time - fired, 39f, 41f);
			// Recharged: the same satellite fires again.
			Assert.True(player.Click("Do_NewSuperWeapon_"));
			Assert.False(HudEnabled);
			Assert.Same(sat, UnityEngine.Object.FindObjectsOfType<Satellite>().Single());
		}

		[Fact]
		public void HypersonicIsMissedByInterceptorsAndDamagesOnImpact()
		{
			Start(ByDistance.First(), true, SuperWeaponTypes.HYPERSONIC, SuperWeaponTypes.COBALT);
			HoldComputer();
			Ready(SuperWeaponTypes.HYPERSONIC);
			NationModel target = Enemy.Nations[0];
			Fire(target.Position);
			HyperSonic hyper = UnityEngine.Object.FindObjectOfType<HyperSonic>();
			// The target defends as soon as it is in reach (unless its computer player did already).
			RunUntil(() => hyper.IsFlaggedForInterception || target.CheckForEnemyRocket(), 20f);
			target.RequestQuickDefend();
			Assert.True(hyper.IsFlaggedForInterception);
			Assert.Equal(0, target.Arsenal.NumWeaponsOfType(Weapon.WeaponType.Cruise));
			RunUntil(() => !hyper, 20f);
			Assert.Equal(0, target.Health);
		}

		static string Text(string key)
		{
			return Localization.LocalizationManager.getLocalizedString(key, "---");
		}

		[Fact]
		public void HudButtonFollowsTheWeaponStatesBehindTheAdGate()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.TSAR, SuperWeaponTypes.COBALT);
			HoldComputer();
			Assert.False(HudEnabled);
			Assert.Equal(new[] { "Superweapon_Idle", Text("14_locked") }, new[] { HudSprite, HudLabel });
			Research(SuperWeaponTypes.TSAR);
			Assert.Equal(Text("14_researching"), HudLabel);
			Assert.Equal(SuperWeaponTypes.TSAR, PlayerSelection.Instance.ResearchedSuperWeapon);
			RunUntil(() => State(SuperWeaponTypes.TSAR) == States.CanBuild, 125f);
			Assert.True(HudEnabled);
			Assert.Equal(new[] { "TSAR_CanBuild", Text("14_SW_ReadyBuild") }, new[] { HudSprite, HudLabel });
			Assert.Equal(States.Idle, State(SuperWeaponTypes.COBALT));

			// With an ad ready, the click opens the unlock overlay; the build starts once the ad is watched.
			Driver.SetAd(true, ShowResult.Finished);
			Assert.True(player.Click("Do_NewSuperWeapon_"));
			Evdarel.Billing.IAPOverlay overlay = UnityEngine.Object.FindObjectOfType<Evdarel.Billing.IAPUser>().overlay;
			Assert.True(overlay.gameObject.activeInHierarchy);
			Assert.Equal(Text("14_SW_ReadyBuild"), HudLabel);
			Assert.True(overlay.btnWatchAd.SimulateClick());
			player.Step();
			Assert.False(overlay.gameObject.activeInHierarchy);
			Assert.Equal(Text("14_building"), HudLabel);
			Assert.False(HudEnabled);
			float built = Time.time;
			RunUntil(() => State(SuperWeaponTypes.TSAR) == States.CanUse, 50f);
			Assert.InRange(Time.time - built, 44f, 46f);
			Assert.True(HudEnabled);
			Assert.Equal(new[] { "TSAR_CanUse", Text("14_ready") }, new[] { HudSprite, HudLabel });

			// Armed, then a tap on an own nation: the use is aborted and the weapon stays ready.
			Assert.True(player.Click("Do_NewSuperWeapon_"));
			Assert.Equal(PlayerView.Command.readysuperweapon, scene.Player.selectedcommand);
			Assert.False(HudEnabled);
			Aim(player.Alliance.Nations[0].Position);
			Assert.Equal(PlayerView.Command.none, scene.Player.selectedcommand);
			Assert.True(HudEnabled);
			Assert.Equal(States.CanUse, State(SuperWeaponTypes.TSAR));
			Assert.Null(UnityEngine.Object.FindObjectOfType<TSAR>());
		}

		[Fact]
		public void HighlightFromReconTwoShowsEveryAllianceThenCoolsDown()
		{
			Start(ByDistance.First(), false, SuperWeaponTypes.TSAR, SuperWeaponTypes.COBALT);
			tk2dUIItem button = scene.Buttons["Do_NewHighlight_"];
			tk2dTextMesh label = button.transform.Find("Status").GetComponent<tk2dTextMesh>();
			Assert.False(button.GetComponent<Collider>().enabled);
			Assert.Equal(Text("14_locked"), label.text);
			TechTree tree = player.Alliance.GetTechTree();
			for (int level = 1; level <= 2; level++)
			{
				Assert.True(player.Research(player.Alliance.Nations[0], (int)TechTree.Branches.RECON));
				RunUntil(() => tree.GetLevel(TechTree.Branches.RECON) == level, 25f);
				Assert.Equal(level == 2, button.GetComponent<Collider>().enabled);
			}
			Assert.Equal(Text("14_ready"), label.text);

			Assert.True(player.Click("Do_NewHighlight_"));
			float clicked = Time.time;
			Assert.Equal(Text("14_cooldown"), label.text);
			Assert.False(button.GetComponent<Collider>().enabled);
			var outlines = player.Game.GetAlliancesList().SelectMany(a => a.Nations)
				.Select(n => GameView.GetAllNationViews().First(v => v.GetModel() == n)).Select(v => v.transform.Find(v.name + "_OL").GetComponent<Renderer>()).ToList();
			player.Run(2f);
			Assert.All(outlines, r => Assert.True(r.enabled));
			Assert.All(player.Game.GetAlliancesList(), a => Assert.Equal(1f, a.HighlightingMaterial.color.a));
			RunUntil(() => outlines.All(r => !r.enabled), 20f);
			Assert.All(player.Game.GetAlliancesList(), a => Assert.InRange(a.HighlightingMaterial.color.a, 0f, 0.05f));
			RunUntil(() => button.GetComponent<Collider>().enabled, 60f);
			Assert.InRange(Time.time - clicked, 59f, 61f);
			Assert.Equal(Text("14_ready"), label.text);
		}

		[Fact]
		public void ComputerResearchesBuildsAndUsesItsSuperWeapon()
		{
			// Six computer alliances against a player who only keeps up its interceptors; a match
			// the player loses first is played again.
			UnityEngine.Object.FindObjectsOfType<AllianceView>().First(a => a.assignedAllianceName == AllianceName.USA).legacyTechTreeStart = new[] { 1, 0, 2, 0 };
			scene.Nations.Where(n => n.legacyAllianceName == AllianceName.USA).ToList().ForEach(n => n.legacyNumWeaponsOfType = new[] { 4, 0, 0 });
			var steps = new Dictionary<AllianceModel, List<States>>();
			Func<AllianceModel, bool> used = a => steps[a].SkipWhile(s => s != States.CanUse).Count() > 1;
			AllianceModel user = null;
			for (int match = 0; match < 5 && user == null; match++)
			{
				if (match == 0)
				{
					player.StartMatch(AllianceName.USA, 6, false, new[] { SuperWeaponTypes.TSAR, SuperWeaponTypes.COBALT });
				}
				else
				{
					scene.Menus.Do_StartGame(true);
				}
				// The views keep their models over a restart: each is followed once.
				foreach (AllianceModel a in player.Game.GetAlliancesList().Where(a => a.IsAI && !steps.ContainsKey(a)))
				{
					steps[a] = new List<States>();
					a.GetTechTree().SuperWeaponUpdateEvent += (o, e) => steps[((TechTree)o).GetAlliance()].Add(e.WeaponState);
				}
				steps.Values.ToList().ForEach(l => l.Clear());
				float start = Time.time;
				player.Run(1f);
				Assert.True(player.Build(player.Alliance.Nations[0], 1));
				while (!player.MatchOver && user == null && Time.time < start + 900f)
				{
					NationModel free = player.Alliance.Nations.FirstOrDefault(n => n.CurrentState == NationState.States.active && n.CanBuildRockets);
					if (free != null)
					{
						player.Build(free, 1);
					}
					player.Run(3f);
					user = player.Game.GetAlliancesList().FirstOrDefault(a => a.IsAI && used(a));
				}
			}
			Assert.NotNull(user);
			// Of its two weapons one was researched (the other went idle), built, then used.
			TechTree tree = user.GetTechTree();
			Assert.Equal(new[] { States.Idle, States.CanBuild, States.CanUse }, steps[user].Take(3));
			Assert.Equal(States.Idle, tree.SuperWeapons.Values.Single(w => w.Type != tree.ChosenSuperWeapon).State);
		}

		[Fact]
		public void ShotDownBomberHasToBeBuiltAgain()
		{
			Start(ByDistance.First(), true, SuperWeaponTypes.STEALTHBOMBER, SuperWeaponTypes.COBALT);
			Ready(SuperWeaponTypes.STEALTHBOMBER);
			NationModel target = Enemy.Nations[0];
			Fire(target.Position);
			StealthBomber bomber = UnityEngine.Object.FindObjectOfType<StealthBomber>();
			// Seen by the target once it decloaks, and shot down.
			RunUntil(() => !bomber || target.GetAircrafts(target.Position).Count > 0, 30f);
			target.RequestQuickDefend();
			RunUntil(() => !bomber, 10f);
			Assert.Equal(12, target.Health);
			Assert.Equal(States.CanBuild, State(SuperWeaponTypes.STEALTHBOMBER));
			Assert.True(HudEnabled);
			Assert.Equal("STEALTHBOMBER_CanBuild", HudSprite);
		}

		[Fact]
		public void ManagerTakesOneWeaponAndNoStepBeforeResearch()
		{
			Start(ByDistance.Last(), false, SuperWeaponTypes.TSAR, SuperWeaponTypes.COBALT);
			SuperWeaponManagerModel manager = player.Alliance.SuperWeaponManager;
			// Nothing assigned yet: a click does nothing, a finished step cannot be.
			manager.OnSuperWeaponControllerClicked();
			Assert.Throws<Exception>(() => manager.OnProgressDone());
			manager.ResearchSuperWeapon(SuperWeaponTypes.TSAR);
			Assert.Throws<Exception>(() => manager.ResearchSuperWeapon(SuperWeaponTypes.COBALT));
			RunUntil(() => State(SuperWeaponTypes.TSAR) == States.CanBuild, 125f);
			Assert.Equal(SuperWeaponTypes.TSAR, player.Alliance.GetTechTree().ChosenSuperWeapon);
		}
	}
}
