/*
 * Destroys a target object, or hands it back to the shared object pool, once Delay seconds have
 * passed since it was last enabled or reset; Begin adds and configures the component in one call.
 */
using UnityEngine;


public class AutoDestory : MonoBehaviour {
	public float Delay;
	public GameObject Target;
	public bool UsingPool;

	float m_timer;

	GameObject DestoryTarget{
		get{
			// An unset Target falls back to this component's own GameObject.
			if(Target==null)
				return gameObject;
			return Target;
		}
	}

	// Use this for initialization
	void Start () {
		m_timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(m_timer<Delay)
		{
			m_timer+=Time.deltaTime;
			if(m_timer>=Delay)
			{
				// Pushing the timer far past Delay keeps the outer check false, so DoDestroy runs
				// only once until OnEnable or onPoolReset zeroes it again.
				m_timer = Delay+999f;
				DoDestroy();
			}
		}
	}

	// 自动重置计时器
	void OnEnable()
	{
		m_timer = 0f;
	}

	public void onPoolReset()
	{
		m_timer = 0f;
	}

	public void DoDestroy()
	{
		if(UsingPool)
		{
			ObjectPool.SharedInstance.DestroyGO(DestoryTarget, string.Empty);
		}
		else
		{
			Destroy(DestoryTarget);
		}
	}

	public static void Begin(GameObject target, float delay, bool usePool=false)
	{
		AutoDestory ad = target.AddComponent<AutoDestory>();
		ad.Target = target;
		ad.Delay = delay;
		ad.UsingPool = usePool;
	}
}
