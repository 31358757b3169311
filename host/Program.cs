using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Starts the game and reads typed input as a device's touch screen would deliver it:
	/// tap &lt;object path&gt;, type &lt;object path&gt; &lt;text&gt;, back, wait &lt;seconds&gt;, screen, quit.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args) {
			string data = "data";
			for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") data = args[i + 1];
			GameScene.Launch(data);
			Player.Run(1f);
			Console.WriteLine("the sign-in screen: tap UI Root/Camera/Login/Buttons/btnLogin (sign in) or .../btnGuest (guest)");
			Console.WriteLine("ready: tap <path> | type <path> <text> | back | wait <seconds> | screen | quit");
			string line;
			while (!Player.QuitRequested && (line = Console.ReadLine()) != null) {
				string[] words = line.Trim().Split(new[] { ' ' }, 2);
				switch (words[0]) {
				case "tap":
					GameObject go = words.Length > 1 ? GameObject.Find(words[1]) : null;
					if (go == null) Console.WriteLine("no active object " + (words.Length > 1 ? words[1] : ""));
					else { UICamera.Tap(go); Player.Step(); }
					break;
				case "type":
					Type(words.Length > 1 ? words[1] : "");
					break;
				case "back":
					Input.PressKey(KeyCode.Escape);
					Player.Step();
					break;
				case "wait":
					Player.Run(words.Length > 1 ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
					break;
				case "screen":
					Console.Write(Screenshot.Text());
					break;
				case "quit":
					Quit();
					return 0;
				case "":
					break;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
				}
			}
			Quit();
			return 0;
		}

		/// <summary>The device keyboard writes the text into the active UIInput at the path (the longest one that is an
		/// object: object names may hold spaces) and submits it.</summary>
		static void Type(string pathAndText) {
			for (int i = pathAndText.Length; i > 0; i = pathAndText.LastIndexOf(' ', i - 1)) {
				GameObject go = GameObject.Find(pathAndText.Substring(0, i));
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null) continue;
				input.Type(i < pathAndText.Length ? pathAndText.Substring(i + 1) : "");
				Player.Step();
				return;
			}
			Console.WriteLine("no active input " + pathAndText);
		}

		/// <summary>The app goes to the background (the game saves), then stops.</summary>
		public static void Quit() {
			Player.Broadcast("OnApplicationPause", true);
			Player.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
