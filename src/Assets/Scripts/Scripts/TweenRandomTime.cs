using UnityEngine;

public class TweenRandomTime : MonoBehaviour {
	public float DurationMax;
	public float DurationMin;
	// Use this for initialization
	void Start () {
		UITweener tw = this.gameObject.GetComponent<UITweener>();
		tw.duration = Random.Range(DurationMin, DurationMax);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
