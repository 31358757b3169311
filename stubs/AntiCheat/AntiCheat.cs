// Stand-in for CodeStage Anti-Cheat Toolkit: the Obscured* types are plain values with the conversions and
// operators the game uses (no memory encryption); ObscuredPrefs store through PlayerPrefs; the detectors report only
// when a test's own call says so.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		int m_value;
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { m_value = v }; }
		public static implicit operator int(ObscuredInt v) { return v.m_value; }
		public static ObscuredInt operator ++(ObscuredInt v) { return v.m_value + 1; }
		public static ObscuredInt operator --(ObscuredInt v) { return v.m_value - 1; }
		public override string ToString() { return m_value.ToString(); }
	}

	[Serializable]
	public struct ObscuredFloat
	{
		float m_value;
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { m_value = v }; }
		public static implicit operator float(ObscuredFloat v) { return v.m_value; }
		public override string ToString() { return m_value.ToString(); }
	}

	[Serializable]
	public struct ObscuredDouble
	{
		double m_value;
		public static implicit operator ObscuredDouble(double v) { return new ObscuredDouble { m_value = v }; }
		public static implicit operator double(ObscuredDouble v) { return v.m_value; }
		public override string ToString() { return m_value.ToString(); }
	}

	[Serializable]
	public sealed class ObscuredString
	{
		readonly string m_value;
		ObscuredString(string v) { m_value = v; }
		public static implicit operator ObscuredString(string v) { return v == null ? null : new ObscuredString(v); }
		public static implicit operator string(ObscuredString v) { return v?.m_value; }
		public override string ToString() { return m_value; }
	}

	/// <summary>PlayerPrefs under the same keys; bytes as base64 text.</summary>
	public static class ObscuredPrefs
	{
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue; }
		public static void SetByteArray(string key, byte[] value) { PlayerPrefs.SetString(key, Convert.ToBase64String(value)); }
		public static byte[] GetByteArray(string key, byte defaultValue = 0, int defaultLength = 0) {
			return PlayerPrefs.HasKey(key) ? Convert.FromBase64String(PlayerPrefs.GetString(key)) : new byte[defaultLength];
		}
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	/// <summary>The speed hack detector: it never detects anything by itself; Report (not ACTk's) is a test's own call
	/// that says it did, and its detection event goes out.</summary>
	public class SpeedHackDetector : MonoBehaviour
	{
		public UnityEngine.Events.UnityEvent detectionEvent = new UnityEngine.Events.UnityEvent();

		public void Report() { detectionEvent.Invoke(); }
	}

	/// <summary>The tampered-value detector; as SpeedHackDetector.</summary>
	public class ObscuredCheatingDetector : MonoBehaviour
	{
		public UnityEngine.Events.UnityEvent detectionEvent = new UnityEngine.Events.UnityEvent();

		public void Report() { detectionEvent.Invoke(); }
	}
}
