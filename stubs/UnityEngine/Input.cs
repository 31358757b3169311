// Stand-in for Unity's Input: the device lies still in landscape; a key press comes from the host or a test (PressKey).
namespace UnityEngine
{
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum KeyCode { None = 0, Escape = 27, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_touches = new Touch[0];
		/// <summary>A finger lies on the screen only while UICamera.Tap (host/ and tests) delivers its tap.</summary>
		public static Touch[] touches { get { return s_touches; } }
		public static int touchCount { get { return s_touches.Length; } }
		/// <summary>Where the finger lies, or the screen's corner when none does.</summary>
		public static Vector3 mousePosition { get { return s_touches.Length > 0 ? (Vector3)s_touches[0].position : Vector3.zero; } }
		internal static void SetTouch(Vector2? position) {
			s_touches = position == null ? new Touch[0] : new[] { new Touch { position = position.Value, phase = TouchPhase.Ended } };
		}
		static KeyCode s_key;
		static int s_keyFrame = -1;

		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		/// <summary>Not a Unity API: the key goes down and up during the next frame (host's `back`, tests).</summary>
		public static void PressKey(KeyCode key) { s_key = key; s_keyFrame = Player.frameCount + 1; }
		/// <summary>A fresh device: no key waits to go down (Player.Reset).</summary>
		internal static void Reset() { s_key = KeyCode.None; s_keyFrame = -1; }
		public static bool GetKeyDown(KeyCode key) { return key == s_key && Player.frameCount == s_keyFrame; }
		public static bool GetKeyUp(KeyCode key) { return GetKeyDown(key); }
	}
}
