using UnityEngine;

// Plays the background music, the sound effects and the broadcast records; the settings switch music and sounds.
public class AudioMgr : MonoBehaviour {
	protected const string MUSIC_PATH = "Sounds/Music/";

	protected static AudioMgr m_instance = null;
	public static AudioMgr SharedInstance {
		get {
			if (m_instance == null) {
				GameObject go = new GameObject("AudioMgr");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<AudioMgr>();
			}
			return m_instance;
		}
	}

	protected AudioSource m_music;
	protected AudioSource m_sound;
	protected AudioSource m_replay;
	protected AudioSource m_record;
	protected bool m_musicEnable = true;
	protected bool m_soundEnable = true;
	protected bool m_bgmOn = true;		// off while a cutscene silences the music

	void Awake() {
		m_music = gameObject.AddComponent<AudioSource>();
		m_music.loop = true;
		m_sound = gameObject.AddComponent<AudioSource>();
		m_replay = gameObject.AddComponent<AudioSource>();
		m_record = gameObject.AddComponent<AudioSource>();
	}

	// Music setting (saved in SettingsVO)
	public bool MUSIC_ENABLE {
		get { return m_musicEnable; }
		set {
			m_musicEnable = value;
			m_music.mute = !(m_musicEnable && m_bgmOn);
		}
	}

	// Sound setting (saved in SettingsVO): effects and records
	public bool SOUND_ENABLE {
		get { return m_soundEnable; }
		set {
			m_soundEnable = value;
			if (!m_soundEnable) {
				m_replay.Stop();
				m_record.Stop();
			}
		}
	}

	public void SetProperty(bool musicOn, bool soundOn) {
		MUSIC_ENABLE = musicOn;
		SOUND_ENABLE = soundOn;
	}

	// Silences (false) or brings back (true) the music without changing the setting
	public void SetBGMEnable(bool enable) {
		m_bgmOn = enable;
		m_music.mute = !(m_musicEnable && m_bgmOn);
	}

	// Loops the named music; an empty name stops it
	public void PlayMusic(string name) {
		if (string.IsNullOrEmpty(name)) {
			m_music.Stop();
			m_music.clip = null;
			return;
		}
		if (m_music.isPlaying && m_music.clip != null && m_music.clip.name == name)
			return;
		m_music.clip = ResourceCache.Load<AudioClip>(MUSIC_PATH + name);
		m_music.Play();
	}

	public void PlaySound(AudioClip clip, float volume, float pitch = 1f) {
		if (!m_soundEnable || clip == null)
			return;
		m_sound.pitch = pitch;
		m_sound.PlayOneShot(clip, volume);
	}

	// Plays the clip from its start, cutting the one this call played before
	public void ReplaySound(AudioClip clip, float volume, float pitch = 1f) {
		playFromStart(m_replay, clip, volume, pitch);
	}

	// A broadcast voice: a new record replaces the one playing
	public void PlayRecord(AudioClip clip) {
		playFromStart(m_record, clip, 1f, 1f);
	}

	public void PlayButtonClickSE() { playSE("btn_click", 0.5f); }
	public void PlayButtonCancelSE() { playSE("btn_cancel", 0.5f); }
	public void PlayButtonGetCoinSE() { playSE("get_coin", 0.8f); }
	public void PlayButtonGiftMessageSE() { playSE("gift_message", 0.65f); }
	public void PlayButtonHintSE() { playSE("hint", 0.5f); }
	public void PlayButtonKillSpySE() { playSE("kill_spy", 0.65f); }
	public void PlayButtonPopTalkSE() { playSE("pop_talk", 0.5f); }

	protected void playSE(string name, float volume) {
		PlaySound(ResourceCache.Load<AudioClip>("Sounds/" + name), volume);
	}

	protected void playFromStart(AudioSource source, AudioClip clip, float volume, float pitch) {
		if (!m_soundEnable || clip == null)
			return;
		source.Stop();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
	}
}
