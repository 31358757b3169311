// Stand-in for Unity's Debug, Time, Application, Screen, SystemInfo and PlayerPrefs, and the script attributes.
// The device is an Android phone on Wi-Fi (the game's servers are their stand-ins, see WWW); its data folder
// (persistentDataPath) is set by the frame driver.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); Application.Logged(message, LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); Application.Logged(message, LogType.Warning); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); Application.Logged(message, LogType.Error); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); Application.Logged(exception, LogType.Exception); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Player.deltaTime; } }
		public static float time { get { return Player.time; } }
		public static float realtimeSinceStartup { get { return Player.time; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ApplicationSandboxType { Unknown, NotSandboxed, Sandboxed, SandboxBroken }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public enum UserAuthorization { WebCam = 1, Microphone = 2 }

	public static class Application
	{
		static string s_dataPath;

		internal static void SetDataPath(string path) {
			s_dataPath = Path.GetFullPath(path);
			Directory.CreateDirectory(s_dataPath);
			PlayerPrefs.Load();
		}
		static string DataFolder { get { if (s_dataPath == null) SetDataPath("data"); return s_dataPath; } }

		/// <summary>The device's user has granted the camera and microphone the game asks for.</summary>
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
		public static string persistentDataPath { get { return DataFolder; } }
		public static string temporaryCachePath { get { string p = Path.Combine(DataFolder, "cache"); Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>The app's version as built.</summary>
		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get { return "com.example.hospital"; } }
		public static ApplicationSandboxType sandboxType { get { return ApplicationSandboxType.Unknown; } }
		/// <summary>The device is on Wi-Fi (a fresh device is) unless a test says otherwise.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { Player.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Logged(object message, LogType type) { logMessageReceived?.Invoke(message?.ToString(), "", type); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		/// <summary>This device's id: made once and kept in the data folder.</summary>
		public static string deviceUniqueIdentifier {
			get {
				string file = Path.Combine(Application.persistentDataPath, "DeviceId.txt");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file);
			}
		}
	}

	/// <summary>PlayerPrefs, kept in PlayerPrefs.json in the data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load() {
			s_values = File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
				: new Dictionary<string, object>();
		}
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_values)); DeviceClock.Save(); }

		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }
		public static void SetInt(string key, int value) { s_values[key] = (long)value; }
		public static void SetFloat(string key, float value) { s_values[key] = (double)value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return s_values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return s_values.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
	/// <summary>host/ runs these methods at start, BeforeSceneLoad ones first.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethod : Attribute
	{
		public RuntimeInitializeLoadType loadType { get; }
		public RuntimeInitializeOnLoadMethod() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
		public RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
	}
}
