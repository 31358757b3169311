using UnityEngine;

/// <summary>
/// 地图上的公告板：有新的明星医生时显示星标
/// </summary>
public class BulletinBoard : MonoBehaviour
{
	public GameObject m_doctorStarFlag;
}
