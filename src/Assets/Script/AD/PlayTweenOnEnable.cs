using UnityEngine;

public class PlayTweenOnEnable : MonoBehaviour {
    public GameObject m_tweener;
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        UITweener[] ts = m_tweener.GetComponents<UITweener>();

        for (int i = 0, imax = ts.Length; i < imax; ++i)
        {
            UITweener t = ts[i];
            t.ResetToBeginning();
            t.PlayForward();
        }
    }
}
