/*
 * Turns notifications into UI animations and effects: a named widget animation, an effect spawned
 * at a map grid cell, collected drop items flying to HUD icons, and floating pop text. The two
 * screen-space effects convert a screen point through the UI camera into this panel's local space.
 * The collect animation reads the item's type, count and sprite from bridge proxy fields that the
 * sender fills before sending "12-02". Both screen-space effects are skipped while the east-world
 * mission proxy reports being in the east world.
 */
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections.Generic;

public class AnimationMediator : BaseMediator
{
	/// <summary>
	/// Keeps the GameObject in m_viewObject because initUI in OnRegister reads the TabPanel from
	/// it; the base constructor only stores it as the view component.
	/// </summary>
	public AnimationMediator(GameObject viewComponent)
		: base("AnimationPanel", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>() {
			"12-01",
			"12-02",
			"12-03",
			"12-04",
			"10-24"
        };

	}

	public override void HandleNotification(INotification notification)
	{
		switch(notification.Name) {
			case "12-04":
				// Body is the waiting area whose grid cell places the effect, and Type carries the
				// prefab path of the effect to spawn.
				showMapBoomEffect(notification.Body as WaittingArea, notification.Type);
				break;
			case "12-01": {
                string uiname = notification.Body as string;
                string animName = notification.Type;
				m_ui.GetWidget(uiname).PlayAnimation(animName);
				break;
			}
			case "12-02": {
				// Body must be a boxed Vector3 in screen coordinates; the direct cast throws if it
				// is anything else.
				Vector3 pos = (Vector3)notification.Body;
				showCollectMapDropItemAnimation(pos);
				break;
			}
			case "12-03":
				showPopFadeTextAnimation(notification.Body as PopText);
				break;
			case "10-24":
				// The body is unboxed as an int; only a positive value refreshes and animates the
				// ticket stub display.
				if ((int)notification.Body > 0)
				{
					showTicketStubInfo();
				}
				break;
		}
	}

    protected void showPopFadeTextAnimation(PopText popText)
    {
        if (m_pxEastWorldMissionProxy.m_isInEastWorld)
        {
            return;
        }
        Vector3 uiPos = m_pxBridge.UI_CAMERA.ScreenToWorldPoint(popText._screenPos);
        // ScreenToWorldPoint gives a world point, and the panel's world-to-local matrix turns it
        // into a position in the panel's own space.
        uiPos = m_viewObject.transform.worldToLocalMatrix.MultiplyPoint(uiPos);

        GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/PopFadeText", "GameUI");
        go.transform.parent = m_ui.GetWidget<Transform>("MapAnimation");
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = uiPos;
        PopFadeText comp = go.GetComponent<PopFadeText>();
        comp.StartPopFade(popText._text, uiPos, popText._color);
    }


    protected void showMapBoomEffect(WaittingArea wa, string effect)
    {
        GameObject go = ObjectPool.SharedInstance.CreateGO(effect, "Hospital");
        float w_pos, h_pos;
        m_pxHospital.TILE_MAP.GridToCoordinate(wa._x, wa._y, out w_pos, out h_pos);
        go.transform.parent = m_pxHospital.TILE_MAP.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(w_pos, h_pos, 0f);
        // Stored on the bridge proxy, replacing any earlier reference.
        m_pxBridge.LAST_MAP_EFFECT = go;
	}

	protected void showCollectMapDropItemAnimation(Vector3 screenPos)
	{
        if (m_pxEastWorldMissionProxy.m_isInEastWorld)
        {
            return;
        }
        Vector3 uiPos = m_pxBridge.UI_CAMERA.ScreenToWorldPoint(screenPos);
        uiPos = m_viewObject.transform.worldToLocalMatrix.MultiplyPoint(uiPos);

        GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/CollectedItems", "GameUI");
        go.transform.parent = m_ui.GetWidget<Transform>("MapAnimation");
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        HudUIMediator hudui = Facade.RetrieveMediator("HudUI") as HudUIMediator;
        Vector3 dest = Vector3.zero;
        // Picks the HUD icon the items fly to; a type matching none of these four leaves dest at
        // the world origin before the conversion below.
        if(m_pxBridge.DROP_ITEM_TYPE == (int)FlyObjType.Coin)
            dest = hudui.GetCoinIconWorldPosition();
        else if(m_pxBridge.DROP_ITEM_TYPE == (int)FlyObjType.Rp)
            dest = hudui.GetRPIconWorldPosition();
        else if (m_pxBridge.DROP_ITEM_TYPE == (int)FlyObjType.Story)
            dest = hudui.GetMenuWorldPosition();
        else if (m_pxBridge.DROP_ITEM_TYPE == (int)FlyObjType.Gift)
            dest = hudui.GetMenuWorldPosition();
        dest = m_viewObject.transform.worldToLocalMatrix.MultiplyPoint(dest);

        CollectedItems comp = go.GetComponent<CollectedItems>();
        comp.CollectTo(m_pxBridge.DROP_ITEM_TYPE, m_pxBridge.DROP_ITEM_FLOAT_COUNT, m_pxBridge.DROP_ITEM_SPRITE_NAME, uiPos, dest);
    }

    protected void showTicketStubInfo()
    {
        m_ui.GetWidget("txtTicketCount").SetValue(m_pxProfile.PROFILE_VO.m_ticketStub.ToString());
        m_ui.GetWidget("MovieTicket").PlayAnimation("GetAMovieTicket");
    }
	public override void OnRegister()
	{
		// Shows the panel at registration and marks it as counted, though initUI itself does not
		// change m_openUiCount.
		initUI(true,true);
        initProxy("proxy_hospital", "proxy_profile", "proxy_eastworld_mission");

    }

}
