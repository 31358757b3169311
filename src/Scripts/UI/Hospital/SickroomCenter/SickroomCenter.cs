/*
 * Shows a status bubble over a sickroom, with one indicator node chosen by the room's status; the
 * bubble starts hidden. m_currentStatus remembers what the bubble shows, so repeated ShowBubble
 * calls with the same status change nothing, and HideBubble clears it so the next show redraws.
 */
using UnityEngine;

public class SickroomCenter : MonoBehaviour {

	public GameObject m_bubble;
	public GameObject m_nodeNotReserch;
	public GameObject m_nodeFinishReserch;
	public GameObject m_nodeFinishUpgrade;
	public GameObject m_nodeHasMission;
	public GameObject m_nodeHarvest;
	public GameObject m_nodeNeedDoctor;

	/// <summary>
	/// -1 means no status is shown; it never matches a real status, so the next ShowBubble always
	/// applies.
	/// </summary>
	private int m_currentStatus = -1;

	// Use this for initialization
	void Start ()
	{
		HideBubble();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool IS_BUBBLE_ENABLE
	{
		get
		{
			return m_bubble.activeSelf;
		}
	}

	public void HideBubble()
	{
		if (m_bubble.activeSelf)
		{
			m_bubble.SetActive(false);
		}

		m_currentStatus = -1;
	}

	public void ShowBubble(SickroomStatusVO status)
	{
		// The same status as last time returns early without touching any node, even if the nodes
		// were changed elsewhere.
		if (m_currentStatus == status.m_status)
		{
			return;
		}

		if (!m_bubble.activeSelf)
		{
			m_bubble.SetActive(true);
		}

		m_currentStatus = status.m_status;
		// Each handled status activates exactly one node; an unhandled status shows the bubble but
		// leaves the nodes as they were.
		switch (m_currentStatus)
		{
		case SickroomStatusVO.UNLOCK:
			m_nodeNotReserch.SetActive(true);
			m_nodeFinishReserch.SetActive(false);
			m_nodeFinishUpgrade.SetActive(false);
			m_nodeHasMission.SetActive(false);
			m_nodeHarvest.SetActive(false);
			m_nodeNeedDoctor.SetActive(false);
			break;
		case SickroomStatusVO.HARVEST:
			m_nodeNotReserch.SetActive(false);
			m_nodeFinishReserch.SetActive(false);
			m_nodeFinishUpgrade.SetActive(false);
			m_nodeHasMission.SetActive(false);
			m_nodeHarvest.SetActive(true);
			m_nodeNeedDoctor.SetActive(false);
			break;
		case SickroomStatusVO.UNHARVEST:
			m_nodeNotReserch.SetActive(false);
			m_nodeFinishReserch.SetActive(true);
			m_nodeFinishUpgrade.SetActive(false);
			m_nodeHasMission.SetActive(false);
			m_nodeHarvest.SetActive(false);
			m_nodeNeedDoctor.SetActive(false);
			break;
		case SickroomStatusVO.UPGRADED:
			m_nodeNotReserch.SetActive(false);
			m_nodeFinishReserch.SetActive(false);
			m_nodeFinishUpgrade.SetActive(true);
			m_nodeHasMission.SetActive(false);
			m_nodeHarvest.SetActive(false);
			m_nodeNeedDoctor.SetActive(false);
			break;
		case SickroomStatusVO.WORKING:
			m_nodeNotReserch.SetActive(false);
			m_nodeFinishReserch.SetActive(false);
			m_nodeFinishUpgrade.SetActive(false);
			m_nodeHasMission.SetActive(false);
			m_nodeHarvest.SetActive(false);
			m_nodeNeedDoctor.SetActive(true);
			break;
		default:
			break;
		}
	}
}
