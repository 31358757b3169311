using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh device for each test: no objects, the clock at zero, an empty data folder.</summary>
public abstract class Device : IDisposable
{
	/// <summary>
	/// Each test object gets its own folder under the temp path, so one test's saved data can't
	/// leak into another.
	/// </summary>
	protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "hospital-tests", Guid.NewGuid().ToString("N"));

	protected Device() {
		Player.Reset(m_dataPath);
		// Seeding the engine's random generator with 1 makes every test's draws repeat from run to
		// run.
		UnityEngine.Random.InitState(1);
	}

	public virtual void Dispose() {
		Player.Reset(m_dataPath);
		Directory.Delete(m_dataPath, true);
	}
}
