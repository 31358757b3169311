/*
 * Stores a cloud-save code in the loaded profile and treats the game as locked whenever that code
 * is non-empty. LoadSaveData must run first, because every member reads the profile it sets.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SaverTransferProxy : Proxy {

	protected ProfileVO m_profileVO;

	// ------------ System API ------------
	public new const string NAME = "proxy_saver_transfer";
	public SaverTransferProxy()
		: base("proxy_saver_transfer") {

	}

	// ------------ Base API --------------
	public void LoadSaveData(AllSaveData saveData) {
		m_profileVO = saveData.m_profileVO;
	}

	// --------- Public API ---------

	public void LockGame(string code) {
		// The code goes into the shared profile object, so IS_GAME_LOCKED and CODE see it right
		// away. Notification "01-14" is sent after the code is stored.
		m_profileVO.m_cloudSaverCode = code;
		SendNotification("01-14");
	}

	// ------------ Public Getter & Setter -------------
	public bool IS_GAME_LOCKED {
		// Both null and an empty string count as unlocked.
		get { return !string.IsNullOrEmpty(m_profileVO.m_cloudSaverCode); }
	}
	public string CODE {
		get { return m_profileVO.m_cloudSaverCode; }
	}
}
