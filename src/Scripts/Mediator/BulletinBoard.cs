/*
 * Clicking plays the button sound and sends 11-76, but only when no popup is open and no tutorial
 * is running.
 */
using UnityEngine;

/// <summary>
/// 地图上的公告板：有新的明星医生时显示星标，点击打开每日之星
/// </summary>
public class BulletinBoard : StaticMapItem
{
	public GameObject m_doctorStarFlag;

	public override void onClick()
	{
		AudioMgr.SharedInstance.PlayButtonClickSE();
		BridgeProxy pxBridge = GameFacade.Instance.RetrieveProxy("proxy_bridge") as BridgeProxy;
		if (!pxBridge.HAS_POPUP_UI && !pxBridge.IN_TUTORIAL)
		{
			GameFacade.Instance.SendNotification("11-76");
		}
	}
}
