// Stand-in for Stan's Assets Android Native plugin (SA.Common.Pattern.Singleton, AndroidCamera, AndroidImagePickResult,
// AndroidToast, AndroidNotificationManager): the calls are accepted and show nothing; there is no toast or notification
// tray, and the gallery's user picks the picture that host/ or a test put there (none: nothing is picked).
using UnityEngine;

namespace SA.Common.Pattern
{
	/// <summary>A scene object made on first use and kept across scenes.</summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T s_instance;
		public static T Instance {
			get {
				if (s_instance == null) {
					s_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(s_instance.gameObject);
				}
				return s_instance;
			}
		}
	}
}

public class AndroidCamera : SA.Common.Pattern.Singleton<AndroidCamera>
{
	/// <summary>Not SA's: the picture the gallery's user picks.</summary>
	public static Texture2D Picked;
	public event System.Action<AndroidImagePickResult> OnImagePicked;
	public void SaveImageToGallery(Texture2D image, string name) { }
	/// <summary>Each pick loads the picture into a new texture.</summary>
	public void GetImageFromGallery() {
		Texture2D image = Picked == null ? null : new Texture2D(Picked.width, Picked.height);
		image?.SetPixels32(Picked.GetPixels32());
		// This fires before GetImageFromGallery returns; on Android the result comes later, after
		// the user has picked.
		if (OnImagePicked != null) OnImagePicked(new AndroidImagePickResult { Image = image });
	}
}

public class AndroidImagePickResult
{
	public bool IsSucceeded { get { return Image != null; } }
	public Texture2D Image { get; internal set; }
}

public static class AndroidToast
{
	public static void ShowToastNotification(string text, int duration = 0) { }
}

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
	const string LAST_ID_KEY = "AndroidNotificationManager_LastId";

	/// <summary>Returns the new notification's id (unique on this device).</summary>
	public int ScheduleLocalNotification(string title, string message, int seconds) {
		int id = PlayerPrefs.GetInt(LAST_ID_KEY, 0) + 1;
		PlayerPrefs.SetInt(LAST_ID_KEY, id);
		return id;
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs = true) { }
}
