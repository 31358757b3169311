using UnityEngine;

public class SoundPlayer : MonoBehaviour {
    public float Volume = 1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PlaySE(string clipName)
    {
        AudioMgr.SharedInstance.PlaySound( 
            ResourceCache.Load<AudioClip>("Sounds/" + clipName, true), Volume );
    }
}
