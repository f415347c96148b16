using System.IO;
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
			Driver.NewScene(PrefsPath);
		}
	}
}
