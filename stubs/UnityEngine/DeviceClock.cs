// Stand-in for the device's clock (not a Unity API). The game's scripts read the date and time from System.DateTime
// (Now, UtcNow) for their day and their timers; on a device that clock moves on as the game runs. Here the frames
// (Player) are the passing time, so the clock moves on with them, not with this machine's clock: a `wait` of an hour
// is an hour on the device. It is the world's time, kept with the server stand-ins' data (servers/ in the data folder),
// so a device that starts again, or another device on a copy of those servers, goes on from it (or from this machine's
// time, if that is later). Harmony patches DateTime's two getters to read it.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using HarmonyLib;

namespace UnityEngine
{
	static class DeviceClock
	{
		static readonly DateTime s_machineStart = DateTime.UtcNow;     // read before the getters are patched
		static readonly Stopwatch s_machineClock = Stopwatch.StartNew();
		static DateTime s_utc = s_machineStart;
		static string s_file;
		static bool s_patched;

		/// <summary>A device starts with its data folder: its clock goes on from the world's time kept there.</summary>
		internal static void Start(string dataFolder) {
			if (!s_patched) {
				Harmony harmony = new Harmony("device-clock");
				harmony.Patch(AccessTools.PropertyGetter(typeof(DateTime), "UtcNow"), new HarmonyMethod(typeof(DeviceClock), nameof(UtcNow)));
				harmony.Patch(AccessTools.PropertyGetter(typeof(DateTime), "Now"), new HarmonyMethod(typeof(DeviceClock), nameof(Now)));
				s_patched = true;
			}
			s_file = Path.Combine(dataFolder, "servers", "clock.txt");
			DateTime machine = s_machineStart + s_machineClock.Elapsed;
			s_utc = File.Exists(s_file) ? DateTime.Parse(File.ReadAllText(s_file), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : machine;
			if (s_utc < machine) s_utc = machine;
		}

		internal static void Advance(float seconds) { s_utc = s_utc.AddSeconds(seconds); }

		/// <summary>Kept with the servers' data when the device saves.</summary>
		internal static void Save() {
			if (s_file == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(s_file));
			File.WriteAllText(s_file, s_utc.ToString("o", CultureInfo.InvariantCulture));
		}

		static bool UtcNow(ref DateTime __result) { __result = s_utc; return false; }
		static bool Now(ref DateTime __result) { __result = s_utc.ToLocalTime(); return false; }
	}
}
