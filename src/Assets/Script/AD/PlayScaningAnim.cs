/*
 * Drives two Animators: OnEnable resets both to Idle, and Play starts the scanning states and
 * fades BaseWidget to transparent over 0.35 seconds.
 */
using UnityEngine;

public class PlayScaningAnim : MonoBehaviour {
    public Animator Howking;
    public Animator Tesla;
    public UIWidget BaseWidget;
	// Update is called once per frame
	void Update () 
    {	
	}

    void OnEnable()
    {
        Init();
    }
    void Init()
    {
        Howking.Play("Idle");
        Tesla.Play("Idle");
    }
    public void Play()
    {
        Howking.Play("Scaning");
        Tesla.Play("Work");
        TweenAlpha.Begin(BaseWidget.gameObject, 0.35f, 0f);
        
    }
    /// <summary>
    /// Restores full alpha after the fade, ready for the next Play.
    /// </summary>
    public void PlayAnimationDone()
    {
        BaseWidget.alpha = 1.0f;
    }
}
