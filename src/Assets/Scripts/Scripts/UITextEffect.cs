/*
 * Every m_delay seconds, restarts a TweenTextLabel tween on this object's UILabel that runs over
 * m_duration from the label's current text back to that same text.
 */
using UnityEngine;

public class UITextEffect : MonoBehaviour {
	public float m_delay;
	public float m_duration;
	private float m_time;

	// Use this for initialization
	void Start () {
		m_time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(!gameObject.activeInHierarchy) return;
		m_time += Time.deltaTime;
		if(m_time >= m_delay){
			m_time = 0;
			PlayEffect();
		}
	}

	void OnEnable(){
		// Re-enabling restarts the delay count from zero.
		m_time = 0;
	}

	void OnDisabe(){
	}

	void PlayEffect(){
		UILabel ul = gameObject.GetComponent<UILabel>();
		string txt = ul.text;
		TweenTextLabel ttl = TweenTextLabel.Begin(this.gameObject, m_duration, txt);
		ttl.from = txt;
		ttl.tweenGroup = 0;
	}
}
