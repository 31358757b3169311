// Stand-in for Stan's Assets Android Native plugin (SA.Common.Pattern.Singleton, AndroidCamera, AndroidImagePickResult,
// AndroidToast, AndroidNotificationManager): the calls are accepted and show nothing; there is no toast or notification
// tray, and the gallery is empty (a picked image comes back as not picked).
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
	public event System.Action<AndroidImagePickResult> OnImagePicked;
	public void SaveImageToGallery(Texture2D image, string name) { }
	public void GetImageFromGallery() {
		if (OnImagePicked != null) OnImagePicked(new AndroidImagePickResult());
	}
}

public class AndroidImagePickResult
{
	public bool IsSucceeded { get { return Image != null; } }
	public Texture2D Image { get; private set; }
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
