/*
 * Every m_timeMax seconds, checks the channel manager's green-switch flag and swaps two node sets:
 * when it is on, DisableNodes are hidden and ActiveNodes are shown; when it is off, the reverse
 * happens.
 */
using UnityEngine;


public class AutoGreenSwitch : MonoBehaviour {

	public GameObject[] DisableNodes;
	public GameObject[] ActiveNodes;

	public float m_timeMax = 1f;

	float m_time;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		m_time+=Time.deltaTime;
		if(m_time>=m_timeMax)
		{
			// The timer resets to zero rather than subtracting, so time left over past m_timeMax
			// is dropped.
			m_time = 0f;
			DoCheck();
		}
	}

	void DoCheck()
	{
		if(GameChannelMgr.SharedInstance.IsGreenSwitch)
		{
			foreach (var item in DisableNodes) {
				// SetActive is called only when the state would change.
				if(item.activeSelf)
				{
					item.SetActive(false);
				}
			}
			foreach (var item in ActiveNodes) {
				if(!item.activeSelf)
				{
					item.SetActive(true);
				}
			}
		}
		else
		{
			foreach (var item in ActiveNodes) {
				if(item.activeSelf)
				{
					item.SetActive(false);
				}
			}
			foreach (var item in DisableNodes) {
				if(!item.activeSelf)
				{
					item.SetActive(true);
				}
			}
		}
	}
}
