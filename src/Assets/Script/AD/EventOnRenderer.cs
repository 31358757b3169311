using UnityEngine;

public class EventOnRenderer : MonoBehaviour {

    public GameObject m_eventReciever;
    public string m_messageName;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 丟事件
    /// </summary>
    void OnBecameVisible()
    {
        if (m_eventReciever != null)
        {
            m_eventReciever.SendMessage(m_messageName);
        }
    }
}
