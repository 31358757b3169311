// Stand-in for Unity's SceneManager: loading a scene, at the end of the frame, destroys the root objects not kept
// with DontDestroyOnLoad (unless additive) and builds the new scene's roots with the builder that host/ or a test set
// in Player.SceneBuilders.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			return Player.LoadScene(sceneName, mode == LoadSceneMode.Additive);
		}
	}
}
