/*
 * Tests the app's boot and whole matches through Start, which wraps the player helper's
 * StartMatch. Booting builds every alliance's nation views without starting a match, and a second
 * Shell removes itself. The tests cover a match start, a restart with the same enemies, pause,
 * resume, stop and reset, and the computer's action delay following the spacing of the player's
 * taps. They also cover the true ending, the computer's building, researching and expanding, and a
 * match played to its end with the results saved in player prefs.
 */
using System;
using System.Linq;
using CydaNix;
using FirstStrike.Player;
using Models;
using UnityEngine;
using Xunit;
using static Models.UsedAlliances;

namespace Game.Tests
{
	/// <summary>The start and the match, through Shell, the scene builder and the player's input.</summary>
	public class MatchTests : MatchScene
	{
		/// <summary>
		/// The fourth StartMatch argument is always null here. With no enemies named, the game
		/// picks them itself.
		/// </summary>
		GameModel Start(AllianceName alliance, int enemies, bool hardcore, params AllianceName[] chosenEnemies)
		{
			return player.StartMatch(alliance, enemies, hardcore, null, chosenEnemies);
		}

		// The other alliances, nearest first.
		System.Collections.Generic.IEnumerable<AllianceName> Nearest(AllianceName to)
		{
			// Squared distances between alliance centres keep the same order as true distances.
			return scene.Centres.Keys.Where(a => a != to).OrderBy(a => (scene.Centres[a] - scene.Centres[to]).sqrMagnitude);
		}

		NationModel Mine()
		{
			// First throws once no nation of the player is active.
			return player.Alliance.Nations.First(n => n.CurrentState == NationState.States.active);
		}

		[Fact]
		public void AppBootsAndHarvestsAlliancesAndNations()
		{
			Assert.NotNull(Shell.Instance.Game);
			Assert.Same(scene.Menus, Shell.Instance.Menuswitcher);
			Assert.Same(GameObject.Find("UICamera"), Shell.Instance.UiCam);
			// Twelve alliances' worth of nation views exist before any match starts, and the
			// alliance list is still empty.
			Assert.Equal(12 * Scene.NationsPerAlliance, GameView.GetAllNationViews().Count);
			GameView view = UnityEngine.Object.FindObjectOfType<GameView>();
			foreach (AllianceName name in Enum.GetValues(typeof(AllianceName)).Cast<AllianceName>().Where(a => a != AllianceName.NOTSET))
			{
				Assert.Equal(name, view.GetAlliance(name).Name);
			}
			Assert.Empty(Shell.Instance.Game.GetAlliancesList());

			// The scene loaded again brings a second Shell: it goes, and the first keeps its game.
			GameModel game = Shell.Instance.Game;
			int setUps = 0;
			Action counted = () => setUps++;
			Shell.GameIsSetUp += counted;
			// Cloning the Shell's object imitates a second load of the scene. The clone is
			// destroyed during the step, so it compares equal to null in Unity, and GameIsSetUp is
			// not raised.
			GameObject copy = UnityEngine.Object.Instantiate(Shell.Instance.gameObject);
			player.Step();
			Shell.GameIsSetUp -= counted;
			Assert.True(copy == null);
			Assert.Same(game, Shell.Instance.Game);
			Assert.Equal(0, setUps);

		}

		[Fact]
		public void MatchStartsWithPlayerAndEnemiesAndRestartsWithSameEnemies()
		{
			GameModel game = Start(AllianceName.USA, 2, false);
			Assert.Equal(GameModel.State.Started, game.GetGameState());
			Assert.Equal(3, game.GetAlliancesList().Count);
			Assert.Equal(AllianceName.USA, game.GetPlayerAlliance().Name);
			Assert.True(game.GetPlayerAlliance().IsHuman);
			// Each alliance starts with three active nations.
			Assert.All(game.GetAlliancesList(), a => Assert.Equal(3, a.Nations.Count(n => n.CurrentState == NationState.States.active)));
			var enemies = game.GetAlliancesList().Where(a => a.IsAI).Select(a => a.Name).OrderBy(n => n).ToList();
			Assert.Equal(enemies, PlayerSelection.Instance.EnemyAllianceNameList.OrderBy(n => n));

			player.Run(2f);
			game.PauseGame();
			// Do_StartGame(true) restarts with the same enemy names, and each alliance is back to
			// three nations.
			scene.Menus.Do_StartGame(true);
			Assert.Equal(GameModel.State.Started, game.GetGameState());
			Assert.Equal(enemies, game.GetAlliancesList().Where(a => a.IsAI).Select(a => a.Name).OrderBy(n => n));
			Assert.All(game.GetAlliancesList(), a => Assert.Equal(3, a.Nations.Count));
		}

		[Fact]
		public void GameIsPausedResumedStoppedAndReset()
		{
			GameModel game = Start(AllianceName.WesternEurope, 1, false);
			var alliances = game.GetAlliancesList().ToList();
			game.PauseGame();
			Assert.All(alliances, a => Assert.False(a.Running));
			game.ResumeGame();
			Assert.All(alliances, a => Assert.True(a.Running));
			game.StopGame();
			Assert.Equal(GameModel.State.Stopped, game.GetGameState());
			Assert.All(alliances, a => Assert.False(a.Running));
			game.ResetGame();
			Assert.Equal(GameModel.State.Reset, game.GetGameState());
			// A reset clears the player alliance and the owner of every nation.
			Assert.Null(game.GetPlayerAlliance());
			Assert.All(GameView.GetAllNationViews(), nv => Assert.Null(nv.GetModel().Alliance));
		}

		// Taps one of the player's nations count times, each after apart seconds.
		void Taps(int count, float apart)
		{
			// Only successful selections count toward count. Each attempt waits apart seconds of
			// game time and is then cancelled, so the menu closes between taps.
			for (int taps = 0; taps < count;)
			{
				float last = Time.time;
				while (Time.time < last + apart)
				{
					player.Step();
				}
				if (player.Select(Mine()))
				{
					taps++;
				}
				player.Cancel();
			}
		}

		[Fact]
		public void ComputerPaceFollowsThePlayersTaps()
		{
			GameModel game = Start(AllianceName.USA, 1, false);
			Taps(6, 2.2f);
			// Taps 2.2 s apart make the pace 2.2 s, varied by a quarter (the normal default is 3.25 s).
			for (int i = 0; i < 100; i++)
			{
				// The delay is random on each call, so it is sampled 100 times.
				Assert.InRange(game.GetActionDelay(), 1.5f, 2.9f);
			}
		}

		[Fact]
		public void ComputerPaceSpeedsUpAgainAfterSlowPlay()
		{
			GameModel game = Start(AllianceName.USA, 1, false);
			// Five slow taps are followed by five quick ones.
			Taps(5, 4f);
			Taps(5, 0.5f);
			// The last five taps are quick: the pace is the normal minimum of 2 s, varied by a quarter.
			for (int i = 0; i < 100; i++)
			{
				Assert.InRange(game.GetActionDelay(), 1.5f, 2.5f);
			}
		}

		[Fact]
		public void MatchesWithNoRocketsLeftReachTheTrueEndingEachTime()
		{
			for (int match = 0; match < 2; match++)
			{
				GameModel game = Start(AllianceName.USA, 1, false);
				// The number of earlier hits is stored, so only the hits sent during this match
				// are searched.
				int hits = Analytics.gua.hits.Count;
				foreach (NationModel n in game.GetAlliancesList().SelectMany(a => a.Nations))
				{
					// With every arsenal empty, the true-ending check stops the match. The second
					// pass shows that it does so again in a new match.
					n.Arsenal.Clear();
				}
				game.CheckForTrueEnding();
				Assert.Equal(GameModel.State.Stopped, game.GetGameState());
				Assert.True(scene.TrueEnding.activeSelf);
				Assert.Contains("t=event&ec=Game&ea=GameOver&el=TrueEnding", Analytics.gua.hits.Skip(hits));
				Assert.Equal(1, PlayerPrefsCommon.GetInt("foundTrueEnding", 0));
			}
		}

		[Fact]
		public void ComputerAllianceBuildsResearchesAndExpands()
		{
			// The farthest alliance cannot reach the player at first, so it arms instead of firing.
			AllianceName enemy = Nearest(AllianceName.USA).Last();
			GameModel game = Start(AllianceName.USA, 1, true, enemy);
			AllianceModel ai = game.GetAlliancesList().First(a => a.IsAI);
			bool built = false, researched = false, expanded = false, hostile = false;
			// Runs at most 3600 frames, stopping once all three activities have been seen.
			for (int i = 0; i < 30 * 120 && !(built && researched && expanded); i++)
			{
				// Stand-by researches and expands; the player's first build wakes the computer up.
				if (!hostile && Time.time > 20f)
				{
					// The player builds after 20 s of game time. Until a build succeeds, hostile
					// stays false and the build is retried.
					hostile = player.Build(Mine(), 1);
				}
				player.Step();
				// The |= keeps each flag true once it has been seen, even after the state changes.
				built |= ai.Nations.Any(n => n.CurrentState == NationState.States.building);
				researched |= ai.Nations.Any(n => n.CurrentState == NationState.States.researching);
				expanded |= ai.Nations.Any(n => n.CurrentState == NationState.States.aquiring);
			}
			Assert.True(built && researched && expanded, "built " + built + ", researched " + researched + ", expanded " + expanded);
		}

		[Fact]
		public void RocketDamagesANationAndADestroyedAllianceEndsTheMatch()
		{
			AllianceName enemy = Nearest(AllianceName.USA).First();
			GameModel game = Start(AllianceName.USA, 1, true, enemy);
			AllianceModel ai = game.GetAlliancesList().First(a => a.IsAI);
			NationModel target = null;
			// At most five tries. A health of 12 is full, so the loop stops once the target has
			// lost health.
			for (int tries = 0; tries < 5 && (target == null || target.Health == 12); tries++)
			{
				// Takes the first pair of an armed player nation and an AI nation it can reach;
				// First throws if there is none.
				var shot = player.Alliance.Nations.Where(n => n.TotalRockets > 0)
					.SelectMany(n => ai.Nations.Where(t => n.CheckAttackPossibility(t.Position)).Select(t => new { n, t })).First();
				if (player.Attack(shot.n, shot.t))
				{
					target = shot.t;
				}
				player.Run(8f);
			}
			Assert.InRange(target.Health, 0, 11);

			// Program.Turn plays a turn for the player every 3 s until the match is over or 1200 s
			// of game time have passed.
			while (!player.MatchOver && Time.time < 1200f)
			{
				Program.Turn(player);
				player.Run(3f);
			}
			Assert.True(player.MatchOver);
			// The player won if its alliance is still in the list of alliances.
			bool won = game.GetAlliancesList().Contains(game.GetPlayerAlliance());
			Assert.Equal(won, scene.Won.activeSelf);
			Assert.Equal(!won, scene.Lost.activeSelf);
			// One game is recorded, and the won and lost counts follow the outcome.
			Assert.Equal(1, PlayerPrefsCommon.GetInt("gamesPlayed", 0));
			Assert.Equal(won ? 1 : 0, PlayerPrefsCommon.GetInt("gamesWon", 0));
			Assert.Equal(won ? 0 : 1, PlayerPrefsCommon.GetInt("gamesLost", 0));
		}
	}
}
