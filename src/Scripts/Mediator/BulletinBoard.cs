using UnityEngine;

/// <summary>
/// 地图上的公告板：有新的明星医生时显示星标，点击打开每日之星
/// </summary>
public class BulletinBoard : StaticMapItem
{
	public GameObject m_doctorStarFlag;

	public override void onClick()
	{
		GameFacade.Instance.SendNotification("11-76");
	}
}
