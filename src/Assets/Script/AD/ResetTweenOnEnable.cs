using UnityEngine;

public class ResetTweenOnEnable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        UITweener[] ts = this.gameObject.GetComponentsInChildren<UITweener>();

        for (int i = 0, imax = ts.Length; i < imax; ++i)
        {
            UITweener t = ts[i];
			t.Sample(0,false);
            t.ResetToBeginning();
            t.PlayForward();
        }
    }
}
