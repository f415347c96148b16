/*
 * Unit tests of the game rules: tech tree levels and research, super weapon states, the order
 * queue, the decision map's choice of enemy and its tit-for-tat stacks, arsenal capacity under
 * damage, and attack range. The constructor resets the shared alliance registry, points the
 * DecisionMap singleton at a FakeGame and sets the game to Init. After that, tests build alliances
 * with Alliance and then nations with Nation, which adds each nation to its alliance. Alliances
 * made by Alliance are collected so that Dispose can tear them down. Those made directly with new
 * are never registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI;
using FirstStrike.Player;
using Models;
using UnityEngine;
using Xunit;
using static Models.UsedAlliances;
using WT = Weapon.WeaponType;

namespace Game.Tests
{
	public class RulesTests : TestScene, IDisposable
	{
		/// <summary>
		/// Its Set raises GameStateChangedEvent, so tests move every alliance set up with it
		/// through game states by calling Set.
		/// </summary>
		readonly FakeGame game = new FakeGame();
		/// <summary>
		/// Every alliance made by the Alliance helper, for Dispose.
		/// </summary>
		readonly List<AllianceModel> alliances = new List<AllianceModel>();
		/// <summary>
		/// A shared singleton; tests reach it directly, and the constructor ties it to the fake
		/// game.
		/// </summary>
		readonly DecisionMap dm = DecisionMap.Instance;
		/// <summary>
		/// Numbers the nation objects so that each nation's name, and the child names derived from
		/// it, stay unique within a test.
		/// </summary>
		int nations;

		public RulesTests()
		{
			UsedAlliances.GetInstance().Reset();
			dm.SetupGameModel(game);
			game.Set(GameModel.State.Init);
			new GameObject("SuperWeaponBaseBuilder");
			new GameObject("Do_NewSuperWeapon_");
			var graphics = new GameObject("Graphics").AddComponent<GraphicsManager>();
			// One array of 13 empty slots serves as both the neutral and the busy materials.
			graphics.neutralMaterials = graphics.busyMaterials = new Material[13];
		}

		// Unhooks the AI players from the static events and the decision map.
		public void Dispose()
		{
			foreach (AllianceModel a in alliances) a.TearDown();
		}

		[Fact]
		public void TechLevelsUnlockRocketsCapacityAndFeatures()
		{
			AllianceModel a = Alliance(AllianceName.USA);
			NationModel n = Nation(a, Vector3.zero);
			TechTree t = a.GetTechTree();
			var events = new List<TechTreeUpdateArgs.UpdateTypes>();
			t.TechTreeUpdateEvent += (s, e) => events.Add(e.Type);
			// Buildability in the order Cruise, IRBM, ICBM.
			Func<bool[]> buildable = () => new[] { WT.Cruise, WT.IRBM, WT.ICBM }.Select(n.CanBuildRocketOfType).ToArray();

			Assert.Equal(new[] { true, false, false }, buildable());
			// One MISSILE step adds IRBM.
			t.UpdateResearch(TechTree.Branches.MISSILE);
			Assert.Equal(new[] { true, true, false }, buildable());
			// Levels are given as MISSILE, RECON, DEFENSE, LOGISTICS, matching the indices checked
			// in the next test.
			t.FastForwardLevelsTo(new[] { 2, 2, 1, 2 });
			Assert.Equal(new[] { true, true, true }, buildable());
			Assert.Equal(6, n.Arsenal.MaxRocketCapacity);
			Assert.Equal(new[] { true, false, false, false, false }, new[] { t.AttackWarningsEnabled, t.Drawtargetlines,
				t.AutoDefenseEnabled, t.Dualcruisebuild, t.GetWeaponUpgrade(WT.Cruise) });

			t.FastForwardLevelsTo(new[] { 5, 3, 2, 3 });
			Assert.Equal(7, n.Arsenal.MaxRocketCapacity);
			Assert.True(t.Drawtargetlines && t.AutoDefenseEnabled && t.Dualcruisebuild);
			Assert.True(new[] { WT.Cruise, WT.IRBM, WT.ICBM }.All(t.GetWeaponUpgrade));
			Assert.Equal(new[] { 7f, 14f, 7f, 14f, 0.35f }, new[] { t.GetTimeToBuildRocket(WT.Cruise),
				t.GetTimeToBuildRocket(WT.ICBM), t.TimeToDestroy, t.TimeToResearch, t.TimeScaleInMenu }, new FloatEq());
			// Counted over both fast forwards: the highlight is announced once, the weapon bar
			// recalculated twice.
			Assert.Equal(1, events.Count(e => e == TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable));
			Assert.Equal(2, events.Count(e => e == TechTreeUpdateArgs.UpdateTypes.RecalculateWeaponBarCapacity));

			// Levels are not lowered by a fast forward to zeros, and a MISSILE research at level 5
			// leaves it at 5.
			t.FastForwardLevelsTo(new[] { 0, 0, 0, 0 });
			t.UpdateResearch(TechTree.Branches.MISSILE);
			Assert.Equal(new[] { 5, 3, 2, 3 }, Enumerable.Range(0, 4).Select(i => t.GetLevel(TechTree.GetBranchEnumByInt(i))));
		}

		[Fact]
		public void ResearchLocksItsBranchUntilDoneThenRaisesTheLevel()
		{
			AllianceModel a = Alliance(AllianceName.USA);
			NationModel n = Nation(a, Vector3.zero);
			TechTree t = a.GetTechTree();
			// Indices 0 to 3 are the four branches; index 4 gives NOT_SET.
			Assert.Equal(new[] { TechTree.Branches.MISSILE, TechTree.Branches.RECON, TechTree.Branches.DEFENSE,
				TechTree.Branches.LOGISTICS, TechTree.Branches.NOT_SET }, Enumerable.Range(0, 5).Select(TechTree.GetBranchEnumByInt));
			t.FastForwardLevelsTo(new[] { 5, 5, 5, 4 });
			Assert.False(t.IsFull);

			n.Research(null, TechTree.Branches.LOGISTICS);
			// A research under way already counts as full, while the level is still 4 until the
			// time has run.
			Assert.True(t.IsFull);
			Assert.Equal(4, t.GetLevel(TechTree.Branches.LOGISTICS));
			// TimeToResearch plus a one-second margin, run in half-second steps.
			Driver.RunSeconds(t.TimeToResearch + 1f, 0.5f);
			Assert.Equal(5, t.GetLevel(TechTree.Branches.LOGISTICS));
			Assert.Equal(NationState.States.active, n.CurrentState);
		}

		[Fact]
		public void MatchStartAppliesStartLevelsAndSuperWeaponsStepThroughTheirStates()
		{
			// The start levels are stored on the view and applied only when the game moves to
			// Started.
			AllianceModel a = Alliance(AllianceName.Russia, new[] { 1, 2, 0, 0 });
			TechTree t = a.GetTechTree();
			var steps = new List<string>();
			t.SuperWeaponUpdateEvent += (s, e) => steps.Add(e.WeaponType + ":" + e.WeaponState);

			game.Set(GameModel.State.Started);
			Assert.Equal(new[] { 1, 2 }, new[] { t.GetLevel(TechTree.Branches.MISSILE), t.GetLevel(TechTree.Branches.RECON) });
			// Two distinct super weapons, neither NONE, and each was reported as CanResearch.
			SuperWeaponTypes[] two = t.SuperWeapons.Keys.ToArray();
			Assert.Equal(2, two.Distinct().Count());
			Assert.DoesNotContain(SuperWeaponTypes.NONE, two);
			Assert.Equal(two.Select(w => w + ":CanResearch"), steps);

			steps.Clear();
			Driver.RunSeconds(1f);
			a.SuperWeaponManager.ResearchSuperWeapon(two[0]);
			Driver.RunSeconds(AISettings.TIME_TO_RESEARCH_SUPERWEAPON[two[0]] + 1f, 1f);
			Assert.Equal(two[0], t.ChosenSuperWeapon);
			a.SuperWeaponManager.BuildSuperWeapon();
			Driver.RunSeconds(AISettings.TIME_TO_BUILD_SUPERWEAPON[two[0]] + 1f, 1f);
			// One of the two confirmations applies, by weapon type.
			a.SuperWeaponManager.ConfirmSuperWeaponUse();
			a.SuperWeaponManager.ConfirmReuseableDestroyed();
			// Researching the first puts the second to Idle; the first then goes CanBuild, CanUse
			// once built, and CanBuild again after the confirmation.
			Assert.Equal(new[] { two[1] + ":Idle", two[0] + ":CanBuild", two[0] + ":CanUse", two[0] + ":CanBuild" }, steps);
			Assert.Equal(TechTreeSuperWeapon.WeaponStates.Idle, t.GetSuperWeaponState(two[1]));
		}

		[Fact]
		public void OrderQueueServesNewestFirstByPriorityAndKeepsThree()
		{
			var q = new OrderQueue();
			Order[] low = Orders(Order.OrderPrio.Low), high = Orders(Order.OrderPrio.High);
			var medium = new Order(Order.OrderType.Research);
			// Inserted as four Low orders, the first High, the Medium, then the other three High.
			foreach (Order o in low.Concat(new[] { high[0], medium }).Concat(high.Skip(1))) q.InsertOrder(o);

			// Within a priority the newest comes first, and only three are kept per priority, so
			// high[0] and low[0], the oldest, are never served.
			Assert.Equal(new[] { high[3], high[2], high[1], medium, low[3], low[2], low[1] },
				Enumerable.Range(0, 7).Select(i => q.GetNextOrder()));
			// An empty queue gives an order of type None rather than null.
			Assert.Equal(Order.OrderType.None, q.GetNextOrder().Type);
			q.InsertOrder(high[0]);
			q.Clear();
			Assert.Equal(Order.OrderType.None, q.GetNextOrder().Type);
		}

		[Fact]
		public void DecisionMapChoosesTheEnemyFromTheEntriesFigures()
		{
			AllianceModel usa = Alliance(AllianceName.USA), rus = Alliance(AllianceName.Russia);
			// USA holds five rockets; Russia's single nation holds one Cruise and is damaged once.
			Nation(usa, Vector3.zero, 2, 2, 1);
			NationModel r = Nation(rus, Vector3.one, 1, 0, 0);
			r.ReceiveDamage();
			// Russia is the only enemy with a nation, so it is the answer every time.
			for (int i = 0; i < 20; i++) Assert.Same(r, dm.GetEnemyNationToAttack(usa));

			AllianceModel chn = Alliance(AllianceName.China);
			// China holds three IRBMs on one nation; its second nation has no rockets and takes
			// four hits.
			NationModel[] c = { Nation(chn, Vector3.one, 0, 3, 0), Nation(chn, Vector3.one) };
			for (int i = 0; i < 4; i++) c[1].ReceiveDamage();
			// Rockets: China 3 against Russia 1. Nations: China 2 against Russia 1.
			Assert.Equal(new[] { chn, rus, rus, chn, chn, rus }, new[] { dm.GetMostRocketPossessingEnemy(usa),
				dm.GetLeastRocketPossessingEnemy(usa), dm.GetHealthiestEnemy(usa), dm.GetUnhealthiestEnemy(usa),
				dm.GetMostNationPossessingEnemy(usa), dm.GetLeastNationPossessingEnemy(usa) });
			Assert.Contains(dm.GetEnemyNationToAttack(usa, chn), c);
			// Alliances without nations give no target.
			Assert.Null(dm.GetEnemyNationToAttack(Alliance(AllianceName.Iran), Alliance(AllianceName.Israel)));
		}

		[Fact]
		public void TitForTatStackFollowsTheTriggersAndParole()
		{
			// Made without the helper, so Dispose does not tear these down.
			AllianceModel usa = new AllianceModel(AllianceName.USA), rus = new AllianceModel(AllianceName.Russia);
			foreach (var draw in new[] { DecisionMap.DrawType.BuildRocket, DecisionMap.DrawType.Expand }) dm.ReportDraw(draw, rus);
			foreach (var draw in new[] { DecisionMap.DrawType.CounterStrike, DecisionMap.DrawType.Defend }) dm.ReportDraw(draw, rus, usa);
			// Draws without USA as their target, and counter-strikes or defences against USA,
			// create no entry for USA.
			Assert.Null(dm.GetTitForTatEntries(usa));

			var stacks = new List<int>();
			DecisionMap.DrawType attack = DecisionMap.DrawType.Attack, research = DecisionMap.DrawType.Research;
			// Each pair is a number of draws followed by one recalculation; research draws name no
			// target.
			foreach (var (count, type) in new[] { (1, attack), (1, attack), (1, attack), (16, attack), (1, attack), (80, attack), (12, research), (20, research) })
			{
				for (int i = 0; i < count; i++) dm.ReportDraw(type, rus, type == research ? null : usa);
				dm.Recalculate();
				stacks.Add(dm.GetTitForTatEntries(usa).CummulatedStack);
			}
			// Cumulative attacks 1, 2, 3, 19, 20 and 100 give stacks 1, 1, 2, 2, 5 and 12; then 12
			// research draws lower it to 5, and 20 more to 0.
			Assert.Equal(new[] { 1, 1, 2, 2, 5, 12, 5, 0 }, stacks);
		}

		[Fact]
		public void TitForTatNamesOffendersAndForgetsCleanedAlliances()
		{
			AllianceModel usa = new AllianceModel(AllianceName.USA), rus = new AllianceModel(AllianceName.Russia),
				chn = new AllianceModel(AllianceName.China);
			for (int i = 0; i < 4; i++) dm.ReportDraw(DecisionMap.DrawType.FirstStrike, rus, usa);
			dm.ReportDraw(DecisionMap.DrawType.TSARUse, chn, usa);
			dm.Recalculate();
			TitForTat tft = dm.GetTitForTatEntries(usa);
			// Four first strikes by Russia and one TSAR use by China give a stack of 3, with
			// Russia the worst.
			Assert.Equal(3, tft.CummulatedStack);
			Assert.Same(rus, tft.GetMostEvilAlliance());
			// Sixty random picks return both offenders and nothing else.
			Assert.True(Enumerable.Range(0, 60).Select(i => tft.GetRandomAlliance()).ToHashSet().SetEquals(new[] { chn, rus }));

			dm.CleanAIFromMap(rus);
			Assert.Equal(1, tft.CummulatedStack);
			Assert.Same(chn, tft.GetMostEvilAlliance());
			dm.CleanAIFromMap(chn);
			Assert.Null(tft.GetMostEvilAlliance());
			Assert.Null(tft.GetRandomAlliance());
			// Cleaning the target itself removes its whole entry.
			dm.CleanAIFromMap(usa);
			Assert.Null(dm.GetTitForTatEntries(usa));
		}

		[Fact]
		public void ArsenalCapacityFallsWithHealthDroppingCostliestRocketsFirst()
		{
			Assert.Equal(0, new NationModel().NumWeaponsOfType(WT.NONE));
			AllianceModel a = Alliance(AllianceName.USA);
			Nation(a, Vector3.one);
			NationModel n = Nation(a, Vector3.zero, 2, 1, 2);
			// At capacity 5 the nation already holds five rockets, so this Cruise is not added and
			// the first row still reads 2,1,2.
			n.Arsenal.AddWeapon(WT.Cruise);
			var seen = new List<string>();
			foreach (int hits in new[] { 0, 3, 3, 3, 2, 1 })
			{
				for (int i = 0; i < hits; i++) n.ReceiveDamage();
				seen.Add(n.Health + ":" + n.Arsenal.MaxRocketCapacity + ":" + string.Join(",", new[] { WT.Cruise, WT.IRBM, WT.ICBM }.Select(n.NumWeaponsOfType)));
			}
			// Rows read health:capacity:Cruise,IRBM,ICBM. Each three hits cost three health and
			// one slot. Rockets over capacity go ICBM first, then IRBM, then Cruise. At zero
			// health the nation is destroyed and leaves its alliance.
			Assert.Equal(new[] { "12:5:2,1,2", "9:4:2,1,1", "6:3:2,1,0", "3:2:2,0,0", "1:1:1,0,0", "0:0:0,0,0" }, seen);
			Assert.Equal(NationState.States.destroyed, n.CurrentState);
			Assert.DoesNotContain(n, a.Nations);
		}

		[Fact]
		public void AttackRangeDependsOnTheRocketTypesHeld()
		{
			AllianceModel a = Alliance(AllianceName.USA);
			// Three nations at the origin, each holding one rocket of one type.
			NationModel[] held = { Nation(a, Vector3.zero, 1, 0, 0), Nation(a, Vector3.zero, 0, 1, 0), Nation(a, Vector3.zero, 0, 0, 1) };
			float[] distances = { 5, 30, 45, 70, 90, 97 };
			Func<NationModel, string> ranges = n =>
				string.Concat(distances.Select(d => n.CheckAttackPossibility(new Vector3(d, 0, 0)) ? "A" : "-")) + " " +
				string.Concat(distances.Select(d => n.CanReachLocation(new Vector3(d, 0, 0)) ? "R" : "-"));

			// A marks an attack possible at that x distance, R a reachable location; 5 is
			// reachable but never attackable, and range grows from Cruise through IRBM to ICBM.
			Assert.Equal(new[] { "-A---- RR----", "-AA--- RRR---", "-AAA-- RRRR--" }, held.Select(ranges));
			// A single level raises MISSILE alone to 5; the ICBM holder then attacks to 90 and
			// reaches 97, while the Cruise holder is unchanged.
			a.GetTechTree().FastForwardLevelsTo(new[] { 5 });
			Assert.Equal("-AAAA- RRRRRR", ranges(held[2]));
			Assert.Equal("-A---- RR----", ranges(held[0]));
		}

		static Order[] Orders(Order.OrderPrio prio)
		{
			// Four separate Attack orders of one priority, so tests can tell them apart by
			// reference.
			return Enumerable.Range(0, 4).Select(i => new Order(Order.OrderType.Attack, prio)).ToArray();
		}

		AllianceModel Alliance(AllianceName name, int[] start = null)
		{
			var go = new GameObject(name.ToString());
			// Unity defers a component's Awake on an inactive object, so the view reads these
			// fields only when the object is activated.
			go.SetActive(false);
			var view = go.AddComponent<AllianceView>();
			view.assignedAllianceName = name;
			view.legacyTechTreeStart = start;
			go.SetActive(true);
			AllianceModel a = view.GetModel();
			// The AI player is set on the alliance before SetUp ties the alliance to the fake
			// game, whose infinite delays keep it from acting.
			var player = new AIPlayer();
			player.InitWithAlliance(a);
			a.SetPlayer(player);
			a.SetUp(game);
			alliances.Add(a);
			return a;
		}

		// A nation view with the children and progress bar it looks up, joined to the alliance as GameView does.
		NationModel Nation(AllianceModel a, Vector3 position, params int[] weapons)
		{
			// Inactive for the same reason as in Alliance, until the view's fields are filled.
			var go = new GameObject("Nation" + nations++);
			go.SetActive(false);
			go.transform.position = position;
			foreach (string part in new[] { "Rocketbase", go.name + "_NV", go.name + "_HL", go.name + "_OL" }) Child(go, part);
			var bar = Child(go, "Bar").AddComponent<Progressbar>();
			// Back and front are one sprite.
			bar.back = bar.front = Child(go, "Back").AddComponent<tk2dSlicedSprite>();
			bar.bonusicon = Child(go, "Icon").AddComponent<tk2dSprite>();
			bar.rockets = Enumerable.Range(0, 10).Select(i => Child(go, "Slot" + i).AddComponent<tk2dSprite>()).ToArray();
			var view = go.AddComponent<NationView>();
			view.buildprogress = bar;
			// No neighbours and no sea bridges; both fields share one empty array.
			view.legacyNeighborNations = view.legacySeabridgeNations = new NationView[0];
			view.legacyAllianceName = a.Name;
			// Counts are taken only as exactly three values, Cruise, IRBM and ICBM; any other
			// length leaves the nation empty.
			view.legacyNumWeaponsOfType = weapons.Length == 3 ? weapons : new int[3];
			go.SetActive(true);
			// Added to the alliance only after activation, once the model exists.
			a.AddNation(view.GetModel());
			return view.GetModel();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			// Each child gets a Renderer.
			go.AddComponent<Renderer>();
			go.transform.parent = parent.transform;
			return go;
		}

		sealed class FloatEq : IEqualityComparer<float>
		{
			/// <summary>
			/// Floats within 1e-4 count as equal.
			/// </summary>
			public bool Equals(float x, float y) { return Math.Abs(x - y) < 1e-4f; }
			/// <summary>
			/// A constant hash sends every comparison to Equals, which is what the sequence
			/// assertions use.
			/// </summary>
			public int GetHashCode(float f) { return 0; }
		}

		// The game model seen through its interface; the alliances never act (infinite delay).
		sealed class FakeGame : IGameModel, IMenuSwitcherRelay
		{
			GameModel.State state;
			public event EventHandler GameStateChangedEvent, GlobalStandardCommandModeEvent, GlobalTowardsTrueEndingCommandModeEvent;
			/// <summary>
			/// Raises the event directly, so each alliance set up with this game sees the new state
			/// at once.
			/// </summary>
			public void Set(GameModel.State s) { state = s; GameStateChangedEvent(this, EventArgs.Empty); }
			public float GetActionDelay() { return float.PositiveInfinity; }
			public float GetInitalActionDelay() { return float.PositiveInfinity; }
			public GameModel.State GetGameState() { return state; }
			/// <summary>
			/// A new empty list on each call.
			/// </summary>
			public List<AllianceModel> GetAlliancesList() { return new List<AllianceModel>(); }
			public AllianceModel GetPlayerAlliance() { return null; }
			public bool StandByAtBeginning { get { return true; } }
			public bool TowardsTrueEnding { get { return false; } }
			public void CheckForTrueEnding() { }
			public void GlobalUnlockWeaponDisplay() { }
			public void StopGame() { }
			public IMenuSwitcherRelay GetMenuSwitcherRelay() { return this; }
			public void AddTotalDamage() { }
			public float TotalDamage { get { return 0f; } }
			public void RegisterSender(IMenuSwitcherRelaySender sender) { }
			public void UnregisterSender(IMenuSwitcherRelaySender sender) { }
		}
	}
}
