using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PureMVC.Interfaces;
using UnityEngine;

/// <summary>
/// The game started as host/ starts it, on a fresh device (empty data folder); every exception or error the game
/// logs is collected in Errors; the notifications of the names a test watches are collected in m_seen.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new folder per test, so tests never share saved data.
	/// </summary>
	protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "hospital-tests", Guid.NewGuid().ToString("N"));
	protected readonly List<string> Errors = new List<string>();
	protected GameFacade Game;
	protected readonly List<INotification> m_seen = new List<INotification>();
	protected readonly List<string> m_watched = new List<string>();
	/// <summary>The data folder of the device the game runs on now.</summary>
	protected string m_device;
	readonly List<string> m_otherDevices = new List<string>();

	protected GameTest() {
		Application.logMessageReceived += onLog;
		// A fixed seed makes the game's random draws repeat from run to run.
		UnityEngine.Random.InitState(1);
		m_device = m_dataPath;
		Start();
	}

	protected void Start() {
		Game = Host.GameScene.Start(m_device);
		// Half a second for the game to start.
		Player.Run(0.5f);
	}

	/// <summary>
	/// Another device on the same servers: this device stops, the other starts on its own data folder, its CDN serving
	/// the channel's remote config with the remoteConfig line if given; returningPlayer: its first tutorial is done.
	/// </summary>
	protected void StartOtherDevice(string remoteConfig = null, bool returningPlayer = false) {
		// Read from the old device before m_device moves to the new one.
		string servers = Path.Combine(m_device, "servers");
		m_device = Path.Combine(Path.GetTempPath(), "hospital-tests", Guid.NewGuid().ToString("N"));
		m_otherDevices.Add(m_device);
		Quit();
		Game.DestroyGame();
		// The old device's server files are copied over as they are at this moment.
		foreach (string file in Directory.GetFiles(servers, "*", SearchOption.AllDirectories)) {
			string copy = Path.Combine(m_device, "servers", Path.GetRelativePath(servers, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			// The new folder is new, so no copy already exists.
			File.Copy(file, copy);
		}
		if (remoteConfig != null) WriteRemoteConfig(remoteConfig);
		Start();
		// Done after Start, since TutorialDone restarts the running game.
		if (returningPlayer) TutorialDone();
	}

	/// <summary>The CDN stand-in of this device serves the channel's remote config as shipped, with these lines after
	/// (a line's field replaces the shipped one).</summary>
	protected void WriteRemoteConfig(params string[] lines) {
		string path = GameChannelMgr.SharedInstance.RemoteConfigPath, cfg = Path.Combine(m_device, "servers", "cdn", path);
		Directory.CreateDirectory(Path.GetDirectoryName(cfg));
		// The first added line directly follows the shipped text; the added lines are joined with
		// CRLF.
		File.WriteAllText(cfg, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Servers", "cdn", path)) + string.Join("\r\n", lines));
	}

	/// <summary>The game fetches the remote config that the CDN serves.</summary>
	protected void ServeRemoteConfig(params string[] lines) {
		WriteRemoteConfig(lines);
		Proxy<RemoteConfigProxy>("proxy_remote_config").Fetch();
		Player.Step();
	}

	/// <summary>A returning player: the first tutorial was finished in an earlier session, and the announcement read unless
	/// readAnnouncement is false; the mission guidance that the start pops (its mask covers the map) is closed unless
	/// closeGuidance is false.</summary>
	protected void TutorialDone(bool readAnnouncement = true, bool closeGuidance = true) {
		// 100 in slot 1 marks the first tutorial finished.
		Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_tutorialSetFinish[1] = 100;
		if (readAnnouncement)
			Proxy<SaveDataProxy>("proxy_save_data").m_allSavedata.m_newstAnnoucementNum = Proxy<BillboardProxy>("proxy_billboard").CUR_ANNOUNCEMENT.m_num;
		// Restarted so the game starts as a returning player.
		Quit();
		Game.DestroyGame();
		Start();
		if (!closeGuidance) return;
		// The start's guidance comes 2 s after the map.
		Player.Run(2f);
		if (Ui("MissionBarUI/Panel") != null) Tap("MissionBarUI/Panel/btnClose");
	}

	/// <summary>The app goes to the background and stops, as host/'s quit does.</summary>
	protected void Quit() { Host.Program.Quit(); }

	/// <summary>
	/// Null if no proxy has that name or it is not a T.
	/// </summary>
	protected T Proxy<T>(string name) where T : class { return Game.RetrieveProxy(name) as T; }

	/// <summary>Every notification of these names sent from now on goes to m_seen.</summary>
	protected void Watch(params string[] names) {
		foreach (string name in names) {
			// Registered with this test as context, so Dispose can remove exactly these observers.
			PureMVC.Core.View.Instance.RegisterObserver(name, new PureMVC.Patterns.Observer(n => m_seen.Add(n), this));
			m_watched.Add(name);
		}
	}

	/// <summary>The active UI object at that path below the UI camera, or null.</summary>
	protected static GameObject Ui(string path) { return GameObject.Find("UI Root/Camera/" + path); }

	/// <summary>A tap on that UI object, then a frame.</summary>
	protected static void Tap(string path) { UICamera.Tap(Ui(path)); Player.Step(); }

	protected static string Text(string path) { return Ui(path).GetComponent<UILabel>().text; }

	/// <summary>A frame later (the box is on screen), a tap on the message box's button (btnOK or btnCancel).</summary>
	protected static void TapBox(string button = "btnOK") {
		// A frame first, so the message box is on screen.
		Player.Step();
		UICamera.Tap(GameObject.Find("UI Root/Camera/MessageBoxUI/" + button));
	}

	protected List<INotification> Seen(string name) { return m_seen.Where(n => n.Name == name).ToList(); }

	/// <summary>A PNG file of that picture held before the device camera (host/'s camera), or put where the gallery's user
	/// picks it (gallery).</summary>
	protected void ShowPicture(Color32[] pixels, int width, int height, string to = "camera") {
		BigGustave.PngBuilder png = BigGustave.PngBuilder.Create(width, height, true);
		for (int i = 0; i < pixels.Length; i++)
			png.SetPixel(new BigGustave.Pixel(pixels[i].r, pixels[i].g, pixels[i].b, pixels[i].a, false), i % width, height - 1 - i / width);
		string file = Path.Combine(m_device, "picture.png");
		File.WriteAllBytes(file, png.Save());
		Host.Program.Do(to + " " + file);
	}

	/// <summary>Shio's lantern climb played from the host's screen: on the ground (where she first stands) she jumps when
	/// a lantern of the lowest row (180 pixels above her) is near the middle; in the air, from a lantern in reach
	/// (tinted) that she is not below. It goes on till her game ends (ShioUI closes) or its 3 minutes have passed.</summary>
	protected static void ClimbShio() {
		const string Back = @"image  UI Root/Camera/ShioUI/Game/Back/";
		// 1900 passes of about 0.1 s each is about 190 s, over her 3-minute game.
		for (int i = 0, ground = -1; i < 1900 && Ui("ShioUI") != null; i++) {
			string screen = Host.Screenshot.Text();
			Match shio = Regex.Match(screen, Back + @"Shio at (\d+),(-?\d+)");
			int y = int.Parse(shio.Groups[2].Value);
			// The first reading of her height is the ground.
			if (ground < 0) ground = y;
			bool jump = Regex.Matches(screen, Back + @"Lantern\d+/lantern at (\d+),(-?\d+)( tinted)?").Any(l =>
				l.Groups[3].Success ? int.Parse(l.Groups[2].Value) <= y + 10 : y <= ground && int.Parse(l.Groups[2].Value) == y + 180 && Math.Abs(int.Parse(l.Groups[1].Value) - 640) < 225);
			Host.Program.Do(jump ? "tap UI Root/Camera/ShioUI/Panel/btnJump" : "wait 0.1");
		}
	}

	void onLog(string condition, string stackTrace, LogType type) {
		// Warnings and plain logs are not counted as errors.
		if (type == LogType.Error || type == LogType.Exception) Errors.Add(condition);
	}

	public virtual void Dispose() {
		foreach (string name in m_watched) PureMVC.Core.View.Instance.RemoveObserver(name, this);
		Application.logMessageReceived -= onLog;
		// Blank 640x480 frame.
		WebCamTexture.ShowToCamera(new Color32[640 * 480], 640, 480);       // nothing before the camera, nothing to pick
		AndroidCamera.Picked = null;
		Game.DestroyGame();
		Player.Reset(m_dataPath);
		// Only after Reset does the data folder get deleted.
		Directory.Delete(m_dataPath, true);
		foreach (string other in m_otherDevices) if (Directory.Exists(other)) Directory.Delete(other, true);
	}
}
