using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game started as host/ starts it, on a fresh device (empty data folder); every exception or error the game
/// logs is collected in Errors.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "hospital-tests", Guid.NewGuid().ToString("N"));
	protected readonly List<string> Errors = new List<string>();
	protected GameFacade Game;

	protected GameTest() {
		Application.logMessageReceived += onLog;
		UnityEngine.Random.InitState(1);
		Start();
	}

	protected void Start() {
		Game = Host.GameScene.Start(m_dataPath);
		Player.Run(0.5f);
	}

	/// <summary>The app goes to the background and stops, as host/'s quit does.</summary>
	protected void Quit() { Host.Program.Quit(); }

	protected T Proxy<T>(string name) where T : class { return Game.RetrieveProxy(name) as T; }

	void onLog(string condition, string stackTrace, LogType type) {
		if (type == LogType.Error || type == LogType.Exception) Errors.Add(condition);
	}

	public virtual void Dispose() {
		Application.logMessageReceived -= onLog;
		Game.DestroyGame();
		Player.Reset(m_dataPath);
		Directory.Delete(m_dataPath, true);
	}
}
