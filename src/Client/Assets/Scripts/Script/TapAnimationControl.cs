using UnityEngine;

public class TapAnimationControl : MonoBehaviour {

    public Animator MyAnimator;
    public string TapState;
    public string PlaySound;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnTap()
    {
        MyAnimator.Play(TapState);
        if(!string.IsNullOrEmpty(PlaySound))
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>(PlaySound), 0.5f);
    }
}
