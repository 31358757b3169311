// Stand-in for the full-screen ad an ad network's SDK plays over the game (shared by the ad stand-ins in stubs/Ads):
// nothing is drawn; the ad ends, watched to the end, when its length has passed.
using System;
using UnityEngine;

public class AdVideo : MonoBehaviour
{
	/// <summary>How long a filled ad plays, in seconds of game time.</summary>
	public const float LENGTH = 5f;

	Action m_onEnd;

	/// <summary>Plays an ad; onEnd runs when it has been watched to the end.</summary>
	public static void Play(string network, Action onEnd) {
		GameObject go = new GameObject(network + " ad");
		DontDestroyOnLoad(go);
		go.AddComponent<AdVideo>().m_onEnd = onEnd;
	}

	void Start() { Invoke("End", LENGTH); }

	void End() {
		Destroy(gameObject);
		m_onEnd();
	}
}
