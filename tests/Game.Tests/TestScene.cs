using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in engine is one process-wide scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh, empty scene and a fresh PlayerPrefs file for each test.</summary>
	public abstract class TestScene
	{
		protected readonly string PrefsPath;

		protected TestScene()
		{
			PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid().ToString("N") + ".txt");
			NewScene();
		}

		/// <summary>An empty scene, as a new start of the app finds it.</summary>
		protected void NewScene()
		{
			Driver.NewScene(PrefsPath);
			// What Unity's domain reload does between play sessions: static lists and events of the last scene go.
			const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			typeof(GameView).GetField("legacyAllianceCollection", Static).SetValue(null, null);
			typeof(GameView).GetField("legacyNationCollection", Static).SetValue(null, null);
			typeof(AI.Subcommandante).GetField("JumpOnFirstStrikeBandwagonEvent", Static).SetValue(null, null);
			typeof(HighlightController).GetField("HighlightEvent", Static).SetValue(null, null);
			typeof(Satellite).GetProperty("SatelliteList", Static).SetValue(null, null);
			Models.UsedAlliances.GetInstance().Reset();
			Fresh();
		}

		/// <summary>What the engine prints to standard error (warnings, errors, exceptions) while act runs.</summary>
		protected static string Errors(Action act)
		{
			TextWriter was = Console.Error;
			var errors = new StringWriter();
			Console.SetError(errors);
			try
			{
				act();
			}
			finally
			{
				Console.SetError(was);
			}
			return errors.ToString();
		}

		// What a new run of the app starts from: no unlock progress in memory, unseen tutorials, no recording.
		protected static void Fresh()
		{
			object fresh = Activator.CreateInstance(typeof(UnlockManager), true);
			foreach (FieldInfo f in typeof(UnlockManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				f.SetValue(UnlockManager.Instance, f.GetValue(fresh));
			}
			Tutorial.Instance.InitPlayerPrefsCommon();
			Everyplay.StopRecording();
		}
	}

	/// <summary>The scene as the start builds it, with the player at the screen; Shell has started.</summary>
	public abstract class MatchScene : TestScene
	{
		protected readonly Scene.Objects scene;
		protected readonly Player player;

		protected MatchScene()
		{
			scene = Scene.Build();
			player = new Player(scene);
			player.Step();
		}
	}
}
