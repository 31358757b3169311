using UnityEngine;

public class UIScanAnimation : MonoBehaviour {
	public Transform StartPosition;
	public Transform EndPosition;
	public GameObject ScanObj;
	public float Speed = 6;
	public UITweener.Method Method;

	// Use this for initialization
	void Start () {
		ScanObj.transform.localPosition = StartPosition.localPosition;
		TweenPosition tw = TweenPosition.Begin(ScanObj, Speed, EndPosition.localPosition);
		tw.style = UITweener.Style.Loop;
		tw.method = Method;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
