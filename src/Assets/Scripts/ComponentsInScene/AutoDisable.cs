/*
 * Turns a target object inactive once Delay seconds of frame time have passed since Init. Begin
 * attaches or reuses the component on an object and restarts the countdown, and the static Cancel
 * stops the countdown and disables the component.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour {

	public float Delay;
	public GameObject Target;
	
	float m_time;
	bool m_playing;
	
	// Use this for initialization
	void Awake () {
		if(Target==null)
		{
			Target = gameObject;
		}
		Init();
	}

	void Update()
	{
		if(m_playing)
		{
			m_time+=Time.deltaTime;
			// With Delay 0.5 at a steady 60 fps, this check passes on about the thirtieth frame
			// after Init.
			if(m_time>=Delay)
			{
				DoDisable();
				m_playing = false;
			}
		}
	}

	public void Init()
	{
		m_playing = true;
		m_time = 0f;
	}

	public void Cancel()
	{
		m_playing = false;
		m_time = 0f;
	}

	public void DoDisable()
	{
		if(Target.activeSelf)
			Target.SetActive(false);
	}

	public static void Begin(GameObject obj, float delay)
	{
		AutoDisable dis = obj.GetComponent<AutoDisable>();
		if(dis==null)
		{
			dis = obj.AddComponent<AutoDisable>();
		}
		dis.Delay = delay;
		dis.Target = obj;
		dis.enabled = true;
		dis.Init();
	}

	public static void Cancel(GameObject obj)
	{
		AutoDisable dis = obj.GetComponent<AutoDisable>();
		if(dis!=null)
		{
			dis.Cancel();
			dis.enabled = false;
		}
	}
}
