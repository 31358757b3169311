using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Starts the game and reads typed input as a device's touch screen would deliver it:
	/// tap &lt;object path&gt;, type &lt;object path&gt; &lt;text&gt;, swipe &lt;direction&gt; &lt;object path&gt;,
	/// drag &lt;dx&gt; &lt;dy&gt;, drag &lt;object path&gt; onto &lt;object path&gt;, pinch &lt;delta&gt;, camera &lt;PNG file&gt;, gallery &lt;PNG file&gt;, back, wait &lt;seconds&gt;, screen, quit.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// The data folder comes from "--data &lt;folder&gt;" and is "data" otherwise. A "--data"
		/// with nothing after it is ignored, and when it is given twice the last one wins.
		/// </summary>
		public static int Main(string[] args) {
			string data = "data";
			for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") data = args[i + 1];
			GameScene.Launch(data);
			// Runs one second of play so the sign-in screen is up before the first command is
			// read.
			Player.Run(1f);
			Console.WriteLine("the sign-in screen: tap UI Root/Camera/Login/Buttons/btnLogin (sign in) or .../btnGuest (guest)");
			Console.WriteLine("ready: tap <path> | type <path> <text> | swipe <direction> <path> | drag <dx> <dy> | drag <path> onto <path> | pinch <delta> | camera <png> | gallery <png> | back | wait <seconds> | screen | quit");
			string line;
			// Stops on a quit request or at the end of input. Both reach Quit, so the game saves
			// either way.
			while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
				if (!Do(line)) return 0;
			Quit();
			return 0;
		}

		/// <summary>One line of typed input; false after quit.</summary>
		public static bool Do(string line) {
			// Splits off only the command word, so a path in rest keeps its spaces. numbers splits
			// rest at every space for the commands that read numbers.
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			string[] numbers = rest.Split(' ');
			switch (words[0]) {
			case "tap":
				GameObject go = Screenshot.Find(rest);
				if (go == null) Console.WriteLine("no active object " + rest);
				else { UICamera.Tap(go); Player.Step(); }
				break;
			case "type":
				Type(rest);
				break;
			case "swipe":
				// The direction is the first word and the path is everything after it.
				Swipe(numbers[0], rest.Substring(numbers[0].Length).Trim());
				break;
			case "drag":     // a finger drags across the screen by (dx, dy) pixels, or one object onto another
				// " onto " needs a space on each side, and 6 is its length. The path is cut at the
				// first occurrence.
				int onto = rest.IndexOf(" onto ");
				if (onto >= 0) {
					string from = rest.Substring(0, onto), to = rest.Substring(onto + 6);
					GameObject dragged = Screenshot.Find(from), target = Screenshot.Find(to);
					if (dragged == null || target == null) Console.WriteLine("no active object " + (dragged == null ? from : to));
					else { UICamera.Drag(dragged, target); Player.Step(); }
				}
				else foreach (DragRecognizer r in UnityEngine.Object.FindObjectsOfType<DragRecognizer>())
					r.Recognize(new DragGesture { DeltaMove = new Vector2(Number(numbers[0]), Number(numbers.Last())) });
				break;
			case "pinch":    // two fingers move apart (a positive delta, in pixels) or together
				foreach (PinchRecognizer r in UnityEngine.Object.FindObjectsOfType<PinchRecognizer>()) r.Recognize(new PinchGesture { Delta = Number(rest) });
				break;
			case "camera":     // a picture (a PNG file) held before the device camera
				Texture2D seen = Picture(rest);
				if (seen != null) WebCamTexture.ShowToCamera(seen.GetPixels32(), seen.width, seen.height);
				break;
			case "gallery":    // the picture that the gallery's user picks
				AndroidCamera.Picked = Picture(rest);
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				Player.Step();
				break;
			case "wait":
				Player.Run(rest.Length > 0 ? Number(rest) : 1f);
				break;
			case "screen":
				Console.Write(Screenshot.Text());
				break;
			case "quit":
				Quit();
				return false;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
			return true;
		}

		static float Number(string text) {
			// Invariant culture makes "1.5" read the same on every device locale, and
			// AllowThousands accepts "1,000". Text that fails prints a message and gives 0.
			if (float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float n)) return n;
			Console.WriteLine("not a number " + text);
			return 0f;
		}

		/// <summary>The device keyboard writes the text into the active UIInput at the path (the longest one that is an
		/// object: object names may hold spaces) and submits it.</summary>
		static void Type(string pathAndText) {
			// Tries the whole text as the path first, then cuts at each space from the right. For
			// "A/B c d" it tries "A/B c d", then "A/B c", then "A/B", and types what follows the
			// cut. If the whole text is the path, an empty string is typed.
			for (int i = pathAndText.Length; i > 0; i = pathAndText.LastIndexOf(' ', i - 1)) {
				GameObject go = Screenshot.Find(pathAndText.Substring(0, i));
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null) continue;
				input.Type(i < pathAndText.Length ? pathAndText.Substring(i + 1) : "");
				Player.Step();
				return;
			}
			Console.WriteLine("no active input " + pathAndText);
		}

		/// <summary>A finger swipes in that direction (Down, Left, UpperRightDiagonal...) across the object at the path:
		/// it drags over the object, then the swipe is recognized.</summary>
		static void Swipe(string direction, string path) {
			if (!Enum.TryParse(direction, true, out FingerGestures.SwipeDirection d)) { Console.WriteLine("no swipe direction " + direction); return; }
			GameObject go = Screenshot.Find(path);
			if (go == null) { Console.WriteLine("no active object " + path); return; }
			UICamera.DragOver(go);
			foreach (SwipeRecognizer r in UnityEngine.Object.FindObjectsOfType<SwipeRecognizer>()) r.Recognize(new SwipeGesture { Direction = d });
		}

		/// <summary>The picture in a PNG file, or null (no such file).</summary>
		static Texture2D Picture(string file) {
			if (!File.Exists(file)) { Console.WriteLine("no file " + file); return null; }
			BigGustave.Png png = BigGustave.Png.Open(File.ReadAllBytes(file));
			Color32[] pixels = new Color32[png.Width * png.Height];
			for (int y = 0; y < png.Height; y++)
				for (int x = 0; x < png.Width; x++) {
					BigGustave.Pixel p = png.GetPixel(x, y);
					// Example: in a picture 4 pixels high, PNG row 0 goes to Unity row 3.
					pixels[(png.Height - 1 - y) * png.Width + x] = new Color32(p.R, p.G, p.B, p.A);     // Unity's row 0 is the bottom
				}
			Texture2D picture = new Texture2D(png.Width, png.Height);
			picture.SetPixels32(pixels);
			return picture;
		}

		/// <summary>The app goes to the background (the game saves), then stops.</summary>
		public static void Quit() {
			// Pause comes before quit, in the order a device sends them, so the game saves on
			// pause. Then PlayerPrefs are written.
			Player.Broadcast("OnApplicationPause", true);
			Player.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
