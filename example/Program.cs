using System;
using System.IO;
using System.Linq;
using CydaNix;
using FirstStrike.Player;
using Models;
using UnityEngine;
using static Models.UsedAlliances;

/// <summary>
/// The start: builds the scene, lets Shell start the app, then plays one match from the start
/// button to its end as a human player would, printing what happens.
/// Arguments: [alliance] [number of computer enemies] [hardcore on|off], default USA 3 off.
/// </summary>
public static class Program {
	const int MaxEnemies = 11, FrameLimit = 30 * 60 * 30; // the frame limit is 30 minutes at 30 frames a second

	public static int Main(string[] args) {
		AllianceName[] names = Enum.GetValues(typeof(AllianceName)).Cast<AllianceName>().Where(a => a != AllianceName.NOTSET).ToArray();
		AllianceName alliance = AllianceName.USA;
		int enemies = 3;
		if (args.Length > 0 && (alliance = names.FirstOrDefault(a => a.ToString().Equals(args[0], StringComparison.OrdinalIgnoreCase))) == AllianceName.NOTSET) {
			Console.Error.WriteLine("Unknown alliance '" + args[0] + "'. Allowed: " + string.Join(", ", names) + ".");
			return 2;
		}
		if (args.Length > 1 && (!int.TryParse(args[1], out enemies) || enemies < 1 || enemies > MaxEnemies)) {
			Console.Error.WriteLine("Number of enemies '" + args[1] + "' is out of range. Allowed: 1 to " + MaxEnemies + ".");
			return 2;
		}
		string mode = args.Length > 2 ? args[2].ToLowerInvariant() : "off";
		if (mode != "on" && mode != "off" && mode != "hardcore" && mode != "normal") {
			Console.Error.WriteLine("Unknown hardcore setting '" + args[2] + "'. Allowed: on (or hardcore), off (or normal).");
			return 2;
		}
		bool hardcore = mode == "on" || mode == "hardcore";
		TextWriter report = Console.Out;
		Console.SetOut(TextWriter.Null); // the engine's Debug.Log lines
		Action<string> print = line => report.WriteLine("[" + Time.time.ToString("0") + "s] " + line);

		Driver.NewScene();
		Scene.Objects scene = Scene.Build();
		var player = new Player(scene) { AlertDelay = 30 };
		player.Step();
		GameModel game = player.StartMatch(alliance, enemies, hardcore, null);
		if (game == null) {
			Console.Error.WriteLine("Alliance '" + alliance + "' is locked. Unlocked: " + string.Join(", ", names.Where(UnlockManager.Instance.IsAllianceUnlocked)) + ".");
			return 2;
		}
		var inPlay = game.GetAlliancesList().ToList();
		print("Match: " + alliance + " against " + (inPlay.Count - 1) + " computer alliances" + (hardcore ? ", hardcore" : ""));
		foreach (AllianceModel a in inPlay) {
			print("  " + a.Name + (a.IsHuman ? " (you)" : "") + ": " + string.Join(", ", a.Nations.Select(n => n.NationName)));
		}
		player.OnAlert = (headline, text) => print("Alert: " + headline + " - " + text.Replace("\n", " "));
		float next = 0f;
		while (!player.MatchOver && player.Frames < FrameLimit) {
			if (Time.time >= next) {
				Turn(player);
				next = Time.time + 3f;
			}
			player.Step();
			foreach (AllianceModel a in inPlay.Where(a => !game.GetAlliancesList().Contains(a)).ToList()) {
				inPlay.Remove(a);
				bool surrendered = a.GetPlayer().GetCommandMode() == AI.Subcommandante.CommandMode.Surrender;
				print(a.Name + (surrendered ? " surrendered" : " was destroyed"));
			}
		}
		string ending = scene.Won.activeSelf ? "won" : scene.Lost.activeSelf ? "lost" : scene.TrueEnding.activeSelf ? "reached the true ending" : null;
		print(ending != null ? "The match is over: you " + ending + "." : "Frame limit reached before the match ended.");
		print("Statistics: games played " + PlayerPrefsCommon.GetInt("gamesPlayed", 0) + ", won " + PlayerPrefsCommon.GetInt("gamesWon", 0)
			+ ", lost " + PlayerPrefsCommon.GetInt("gamesLost", 0));
		return ending != null ? 0 : 1;
	}

	// The player's plan: fire at the nearest enemy nation in reach, else build the longest-range
	// rocket; with full arsenals and nothing in reach, research missiles, then trade short-range
	// rockets for long-range ones.
	public static void Turn(Player player) {
		if (player.Busy) {
			player.Cancel();
			return;
		}
		var mine = player.Alliance.Nations.Where(n => n.CurrentState == NationState.States.active).ToList();
		var targets = player.Game.GetAlliancesList().Where(a => a != player.Alliance).SelectMany(a => a.Nations)
			.Where(n => n.CurrentState != NationState.States.destroyed).ToList();
		foreach (NationModel from in mine.Where(n => n.TotalRockets > 0)) {
			NationModel target = targets.Where(t => from.CheckAttackPossibility(t.Position)).OrderBy(t => (t.Position - from.Position).sqrMagnitude).FirstOrDefault();
			if (target != null) {
				player.Attack(from, target);
				return;
			}
		}
		AI.TechTree tree = player.Alliance.GetTechTree();
		int best = tree.Icbmunlock ? 3 : tree.Irbmunlock ? 2 : 1;
		NationModel builder = mine.FirstOrDefault(n => n.CanBuildRockets);
		if (builder != null) {
			player.Build(builder, best);
		} else if (mine.Count > 0 && tree.GetLevel(AI.TechTree.Branches.MISSILE) < 5
			&& !player.Alliance.Nations.Any(n => n.CurrentState == NationState.States.researching)) {
			player.Research(mine[0], (int)AI.TechTree.Branches.MISSILE);
		} else {
			NationModel spare = mine.FirstOrDefault(n => Enumerable.Range(0, best - 1).Any(t => n.HasWeaponOfType((Weapon.WeaponType)t)));
			if (spare != null) {
				player.Disarm(spare, spare.HasWeaponOfType(Weapon.WeaponType.Cruise) ? 1 : 2);
			}
		}
	}
}

/// <summary>
/// The human at the screen: turns the globe to a point and taps it, clicks buttons, and reads and
/// closes each alert after AlertDelay frames. Every frame goes through Step.
/// </summary>
public class Player {
	public const float FrameStep = 1f / 30f;
	readonly Scene.Objects scene;
	AlertView seen, closed;
	int alertFrames;
	public int Frames, AlertDelay;
	public Action<string, string> OnAlert;

	public Player(Scene.Objects scene) {
		this.scene = scene;
	}

	public GameModel Game { get { return Shell.Instance.Game; } }
	public AllianceModel Alliance { get { return Game.GetPlayerAlliance(); } }
	public bool MatchOver { get { return scene.Menus.currentMenu == Menuswitcher.MainMenus.Results_3a; } }
	// A menu or an aim is open, or input waits for a tutorial or an alert.
	public bool Busy { get { return scene.Player.selectedcommand != PlayerView.Command.none || scene.Player.GetPause() || seen != null; } }

	public void Step() {
		Driver.Frame(FrameStep);
		Frames++;
		AlertView alert = UnityEngine.Object.FindObjectOfType<AlertView>();
		if (alert != seen) {
			seen = alert;
			alertFrames = 0;
		}
		if (alert != null && alert != closed && ++alertFrames > AlertDelay) {
			closed = alert;
			if (OnAlert != null) {
				OnAlert(alert.headline.text, alert.text.text);
			}
			alert.btn.SimulateClick();
		}
	}

	// Waits while the splash shows (it switches to the title when it ends).
	public void PassSplash() {
		while (Frames < 300 && UnityEngine.Object.FindObjectOfType<LoadingScreen>() != null) {
			Step();
		}
	}

	public void Run(float seconds) {
		for (int i = 0; i < seconds / FrameStep; i++) {
			Step();
		}
	}

	// Turns the globe so the point faces the camera, then presses and releases on it; while an aim
	// clip plays the button is held, up to hold frames.
	public void Tap(Vector3 point, int hold = 0) {
		Transform cam = scene.Camera.transform;
		cam.position = point.normalized * 3.5f * Scene.Radius;
		cam.LookAt(Vector3.zero);
		Driver.SetMousePosition(scene.Camera.WorldToScreenPoint(point));
		Driver.SetMouseButton(0, true);
		Step();
		for (int i = 0; i < hold && scene.Player.fingeranimation.isPlaying; i++) {
			Step();
		}
		Driver.SetMouseButton(0, false);
		Step();
	}

	public bool Click(string button) {
		bool clicked = scene.Buttons[button].SimulateClick();
		Step();
		return clicked;
	}

	public bool Select(NationModel nation) {
		Tap(nation.Position);
		return scene.Player.selectedcommand == PlayerView.Command.selected && scene.Player.selectednation == nation;
	}

	// Closes an open menu or aim: research has its own button, else a tap on the selected nation.
	public void Cancel() {
		if (scene.Player.selectedcommand == PlayerView.Command.readyresearch) {
			Click("AbortResearch_");
		} else if (scene.Player.selectednation != null) {
			Tap(scene.Player.selectednation.Position);
		}
	}

	// Past the splash, the selection menu's choices (swipes to the alliance, the enemy and hardcore
	// buttons), then the start button: again against the given enemies when there are some. A
	// locked alliance cannot be chosen: null.
	public GameModel StartMatch(AllianceName alliance, int enemies, bool hardcore, SuperWeaponTypes[] weapons, params AllianceName[] chosenEnemies) {
		PassSplash();
		scene.Menus.Do_ToMenu((int)Menuswitcher.MainMenus.Select_1d);
		// The selection shows until the title's last dummy rocket has landed.
		do {
			Step();
		} while (UnityEngine.Object.FindObjectOfType<RocketDummy>() != null);
		PlayerSelection ps = PlayerSelection.Instance;
		for (int i = 0; i < scene.Menus.selectableAlliances.Length && ps.AllianceName != alliance; i++) {
			scene.Menus.Do_SwipeR();
		}
		if (ps.AllianceName != alliance) {
			return null;
		}
		scene.Buttons["Enemies" + enemies].SimulateClick();
		if (hardcore) {
			scene.Buttons["Hardcore"].SimulateClick();
		}
		if (weapons != null) {
			ps.ChosenWeapons = weapons;
		}
		Array.ForEach(chosenEnemies, ps.AddEnemyAllianceName);
		scene.Menus.Do_StartGame(chosenEnemies.Length > 0);
		return Game;
	}

	public bool Build(NationModel nation, int level) {
		return Done(Select(nation) && Click("SelectBuild_") && Click("BuildRequest" + level));
	}

	public bool Research(NationModel nation, int branch) {
		return Done(Select(nation) && Click("SelectResearch_") && Click("ResearchRequest" + branch));
	}

	public bool Disarm(NationModel nation, int level) {
		return Done(Select(nation) && Click("SelectDestroy_") && Click("DestroyRequest" + level));
	}

	public bool Attack(NationModel nation, NationModel target) {
		if (!Done(Select(nation) && Click("SelectAttack_"))) {
			return false;
		}
		Tap(target.Position, 60);
		return scene.Player.selectedcommand == PlayerView.Command.none;
	}

	bool Done(bool ok) {
		if (!ok) {
			Cancel();
		}
		return ok;
	}
}
