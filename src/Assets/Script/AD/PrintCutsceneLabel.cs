/*
 * Gives cutscene callers a way to set a label from a localization key, play a sound from the
 * Sounds folder and toggle background music.
 */
using UnityEngine;

public class PrintCutsceneLabel : MonoBehaviour {
    public UILabel m_label;
    public int m_charsPerSecond = 35;
    public float m_fadeInTime = 0.15f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PrintTxt(string key)
    {
        m_label.text = Localization.Get(key);
    }

    public void PlaySound(string clipName)
    {
        // The clip path is Sounds/ plus the name, played at a fixed 0.35 volume.
        AudioMgr.SharedInstance.PlaySound(
            ResourceCache.Load<AudioClip>("Sounds/" + clipName, true), 0.35f);
    }

    public void BGMOn()
    {
        AudioMgr.SharedInstance.SetBGMEnable(true);
    }

    public void BGMOff()
    {
        AudioMgr.SharedInstance.SetBGMEnable(false);
    }
}
