/*
 * Keeps the music and sound-effect switches and pushes them to AudioMgr, once from the loaded
 * settings and again on each change.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SoundProxy : Proxy {

	protected bool m_bgmOn;
	protected bool m_soundOn;

	// ------------ System API ------------
	public SoundProxy()
		: base("proxy_sound") {

	}
	
	// ------------ Base API --------------
	public void LoadSaveData(AllSaveData saveData) {
		// Missing settings are replaced with a new SettingsVO written back into saveData, so later
		// readers of the same save data get the default object.
		if (saveData.m_settingsVO == null)
			saveData.m_settingsVO = new SettingsVO();

		m_bgmOn = saveData.m_settingsVO.m_musicOn;
		m_soundOn = saveData.m_settingsVO.m_soundOn;
		AudioMgr.SharedInstance.SetProperty(m_bgmOn, m_soundOn);
	}

	// --------- Public API ---------

	public void SetBgmEnable(bool bgmOn) {
		// The local flag and AudioMgr are updated together. This method and SetSoundEnable do not
		// write the change back to the settings object.
		m_bgmOn = bgmOn;
		AudioMgr.SharedInstance.MUSIC_ENABLE = m_bgmOn;
	}
	public void SetSoundEnable(bool soundOn) {
		m_soundOn = soundOn;
		AudioMgr.SharedInstance.SOUND_ENABLE = m_soundOn;
	}
}
