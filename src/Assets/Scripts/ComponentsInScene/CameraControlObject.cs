/*
 * Links a scene GameObject to a VirtualCameraObject. It pushes state to the virtual object through
 * RefreshData: visibility, position, layer, enable flag and force-show flag. It answers the
 * NeedShow and NeedHide callbacks by activating the GameObject or hiding it, immediately or after
 * a countdown in Update. Pool create and destroy events from a GoExtraInfo rebuild or tear down
 * the virtual object. A static object reports the position captured in Start; a dynamic one
 * recomputes it on each read.
 */
using UnityEngine;

public class CameraControlObject : MonoBehaviour {
	
	public bool m_dynamicObject;


	Patient m_patient;

	Vector2 m_savedPosition;

	/// <summary>
	/// Seconds left before a pending hide; above zero means a hide is queued.
	/// </summary>
	float m_disableTime = 0;

	VirtualCameraObject m_virtualObject;

	/// <summary>
	/// Stops RefreshData once OnDestroy has nulled m_virtualObject.
	/// </summary>
	bool m_hasDestory = false;

	/// <summary>
	/// Sickroom status, looked up on the first ForceShow read and then cached.
	/// </summary>
	SickroomStatusVO m_ssv;

	void Awake()
	{
		m_virtualObject = new VirtualCameraObject();
		m_virtualObject.m_isStatic = !m_dynamicObject;
		m_virtualObject.m_name = name;
		m_virtualObject.NeedRefreshData+=RefreshData;
		m_virtualObject.NeedShow+=NeedShow;
		m_virtualObject.NeedHide+=NeedHide;

		m_patient = gameObject.GetComponentInParent<Patient>();
		m_hasDestory = false;
	}

	// Use this for initialization
	void Start () {
		m_savedPosition = GetCurrentPosition();
		// Fills the virtual object's fields before Init runs.
		RefreshData();
		m_virtualObject.Init();

		GoExtraInfo info = gameObject.GetComponent<GoExtraInfo>();
		if(info == null)
			info = transform.parent.GetComponent<GoExtraInfo>();
		if(info!=null)
		{
			info.onCreateEvent+=onObjPoolCreate;
			info.onDestroyEvent+=onObjPoolDestroy;
		}
	}

	void Update()
	{
		if(m_disableTime>0)
		{
			m_disableTime-=Time.deltaTime;
			if(m_disableTime<=0)
			{
				m_disableTime=0;
				Active = false;
			}
		}
	}

	void OnDestroy()
	{
		if(m_virtualObject!=null)
		{
			m_virtualObject.NeedRefreshData-=RefreshData;
			m_virtualObject.NeedShow-=NeedShow;
			m_virtualObject.NeedHide-=NeedHide;
			m_virtualObject.Destroy();
			m_virtualObject=null;
		}
		m_hasDestory = true;

		GoExtraInfo info = gameObject.GetComponent<GoExtraInfo>();
		if(info!=null)
		{
			info.onCreateEvent-=onObjPoolCreate;
			info.onDestroyEvent-=onObjPoolDestroy;
		}
	}

	void OnEnable()
	{
		RefreshData();
	}

	void RefreshData()
	{
		if(m_hasDestory)
			return;
		m_virtualObject.m_isShow = Active;
		m_virtualObject.m_position = Position;
		m_virtualObject.m_layer = Layer;
		m_virtualObject.m_isEnable = IsEnable;
		m_virtualObject.m_needForceShow = ForceShow;
	}

	void NeedShow()
	{
		Active = true;
	}

	void NeedHide(float delay)
	{
		SetDeactive(delay);
	}
	public bool Active
	{
		get{
			// A queued hide already counts as inactive, so a second SetDeactive during the
			// countdown returns early and does not restart the timer.
			if(m_disableTime>0 && gameObject.activeSelf)
			{
				return false;
			}
			return gameObject.activeSelf;
		}
		set
		{
			if(gameObject.activeSelf!=value)
			{
				gameObject.SetActive(value);
			}
			// Any explicit set cancels a queued hide, so NeedShow during the countdown keeps the
			// object visible.
			m_disableTime = 0;
		}
	}

	public void SetDeactive(float delay)
	{
		if(!this.Active)
			return;
		if(delay<=0)
			Active = false;
		else
		{
			m_disableTime=delay;
		}
	}

	public bool isParentActive
	{
		get{
			return transform.parent.gameObject.activeSelf;
		}
	}

	public int Layer
	{
		get
		{
			return gameObject.layer;
		}
	}

	public Vector2 Position
	{
		get
		{
			if(m_dynamicObject)
				return GetCurrentPosition();
			return m_savedPosition;
		}
	}

	Vector2 GetCurrentPosition()
	{
		Vector3 position = transform.localPosition;
		Vector3 parentPos = transform.parent.localPosition;
		// Only x is scaled by the parent's x scale, and both values are truncated toward zero.
		// Example: local (10, 5.7), parent scale x -1, parent position (100, 0) gives (90, 5).
		float x = position.x*transform.parent.localScale.x + parentPos.x;
		float y = position.y + parentPos.y;
		return new Vector2((int)x,(int)y);
	}

	public int ObjID
	{
		get
		{
			return gameObject.GetInstanceID();
		}
	}

	public bool IsEnable
	{
		// A static object is always enabled. A dynamic one is enabled only while its parent is
		// active and it has no Patient or a Patient without LITE_MODE.
		get
		{
			if(m_dynamicObject)
			{
				// 不开启摄像机管理的动态对象也不在场景中显示
				if(isParentActive)
				{
					if(m_patient==null)
						return true;//与逻辑绑定的物件不显示
					else return !m_patient.LITE_MODE;
				}
				else return false;
			}
			else
				return true;
		}
	}

	public bool ForceShow
	{
		get
		{
			// True only for a VIP patient whose sickroom status does not have m_foundVIP set.
			if(m_patient!=null && m_patient.IS_VIP)
			{
				if(m_ssv==null)
				{
					var sickroomProxy = GameFacade.Instance.RetrieveProxy ("proxy_sickroom") as SickroomProxy;
					SickroomVO svo = sickroomProxy.GetSickroomById(m_patient.m_sickroomId);
					m_ssv = sickroomProxy.GetSickroomStatusById(svo.m_id);
				}
				if(!m_ssv.m_foundVIP)
					return true;
			}
			return false;
		}
	}

	public void onObjPoolCreate(bool fromPool)
	{
		// Rebuilds what Awake and Start set up, then forces the object active.
		m_virtualObject = new VirtualCameraObject();
		m_virtualObject.m_isStatic = !m_dynamicObject;
		m_virtualObject.m_name = name;
		m_virtualObject.NeedRefreshData+=RefreshData;
		m_virtualObject.NeedShow+=NeedShow;
		m_virtualObject.NeedHide+=NeedHide;
		m_virtualObject.Init();
		Active = true;
		RefreshData();
	}

	public void onObjPoolDestroy()
	{
		// The null check lets both this and OnDestroy run without tearing down twice.
		if(m_virtualObject!=null)
		{
			m_virtualObject.NeedRefreshData-=RefreshData;
			m_virtualObject.NeedShow-=NeedShow;
			m_virtualObject.NeedHide-=NeedHide;
			m_virtualObject.Destroy();
			m_virtualObject=null;
		}
	}
}
