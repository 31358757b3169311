/*
 * Applies and stores the player's language choice from the loaded settings. The value "LANG_SYS"
 * means the device language is used. LoadSaveData must run before any other member.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SettingProxy : Proxy {
	
	protected SettingsVO m_settingsVO;

	// ------------ System API ------------
	public SettingProxy()
		: base("proxy_setting") {

	}
	
	// ------------ Base API --------------
	public void LoadSaveData(AllSaveData saveData) {
		m_settingsVO = saveData.m_settingsVO;
	}

	// --------- Public API ---------

	public void RefreshLanguage() {
		// When the setting is "LANG_SYS", the language applied is whatever
		// GameUtils.GetSystemLanguage returns at this moment, so calling this again can pick up a
		// changed device language.
		if (m_settingsVO.m_language == "LANG_SYS") {
			LocalizeMgr.SharedInstance.ChangeLanguage(GameUtils.GetSystemLanguage());
		}else{
			LocalizeMgr.SharedInstance.ChangeLanguage(m_settingsVO.m_language);
		}

		// The stored setting is saved as it is, so "LANG_SYS" is kept rather than the resolved
		// language.
		LocalizeMgr.SharedInstance.SetSavedLanguage(m_settingsVO.m_language);
	}
	/// <summary>
	/// Stores the choice, applies it through RefreshLanguage, then sends "01-18". Listeners
	/// therefore see the new language already active.
	/// </summary>
	public void ChangeLanguage(string language) {
		m_settingsVO.m_language = language;
		RefreshLanguage();
		
		SendNotification("01-18");
	}

	// ------------ Public Getter & Setter -------------
	public string CUR_LANGUAGE {
		get { return m_settingsVO.m_language; }
	}
	public SettingsVO SETTINGS_VO {
		get { return m_settingsVO; }
	}
}
