using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 加载界面（LoadingScene 里 Login 的 m_loading）：加载游戏场景；片头（Cutscene）没播过时先播片头，片头结束时调用 LoadGame
/// </summary>
public class Loading : MonoBehaviour
{
	/// <summary>
	/// 从游戏回到 LoadingScene 的方式：0 重新加载游戏，1 重新登录
	/// </summary>
	public static int m_autoLoad;

	public GameObject m_cutscene;

	void Start()
	{
		if (GameUtils.IsCutscenePlayed())
		{
			LoadGame();
			return;
		}
		GameUtils.SetCutsceneFlag(true);
		m_cutscene.SetActive(true);
	}

	public void LoadGame()
	{
		SceneManager.LoadScene("GameScene");
	}
}
