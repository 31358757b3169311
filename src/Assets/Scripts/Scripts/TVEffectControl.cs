/*
 * Runs a quarter-second countdown each time the component is enabled and stops it on disable,
 * deriving a progress value p that rises from 0 to 1.
 */
using UnityEngine;
using System.Collections;

public class TVEffectControl : MonoBehaviour {
	public float m_distortion;
	public float m_cubicDIstortion;
	public float n_scale;

	void OnEnable () {
		StartCoroutine("StartShow");
	}
	
	void OnDisable () {
		StopCoroutine("StartShow");
	}

	IEnumerator StartShow(){
		float maxTime = 0.25f;
		float time = maxTime;
		while (time > 0) {
			time -= Time.deltaTime;
			// Clamping lets the last step give p exactly 1 instead of overshooting.
			if(time < 0) time = 0;
			float p = 1 - time/maxTime; 
			yield return null;
		}
	}
}
