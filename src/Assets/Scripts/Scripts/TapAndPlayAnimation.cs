/*
 * Plays the configured Animator state on request, then ignores further requests until
 * m_animationTime seconds have passed.
 */
using System.Collections;
using UnityEngine;

public class TapAndPlayAnimation : MonoBehaviour{

	private bool ALLOW_PLAY{get;set;}
	public Animator m_animator;
	public string m_stateName;
	public float m_animationTime;

	// Use this for initialization
	void Start () {
		ALLOW_PLAY = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PlayAnimation(){
		// Requests arriving before Start or during the lockout are dropped, not queued, since
		// ALLOW_PLAY starts false.
		if(!ALLOW_PLAY) return;
		StartCoroutine("StartPlay");
	}

	IEnumerator StartPlay(){
		ALLOW_PLAY = false;
		m_animator.Play(m_stateName);
		yield return new WaitForSeconds(m_animationTime);
		ALLOW_PLAY = true;
	}
}
