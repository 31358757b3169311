/*
 * Drives the gift-pack screen: it opens the panel, fills two tabbed lists from the gift-pack proxy
 * and keeps them current as purchase, ticket and sock counts change. Opening sorts both lists so
 * packs with status STATUS_CANTBUY or 4 go to the end, refreshes the counters and list items, then
 * either scrolls to a pack with status 2 or shows the first tab. Each list row gets a fetch
 * callback that sends "18-10" with the pack id, the same notification sent for every unclaimed IAP
 * pack whenever the packs update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class GiftPackMediator : BaseMediator
{
    protected const string TAB_PACK0 = "[TabPack0]";
    protected const string TAB_PACK1 = "[TabPack1]";

    public GiftPackMediator(GameObject viewComponent) : base("GiftPackUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string> {
			MsgEnums.MSG_ON_GIFT_PACK_UI,
            MsgEnums.MSG_UPDATE_GIFT_PACK,
            MsgEnums.MSG_UPDATE_TICKET_STUB,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_ON_PURCHASE_CHOOSE_UI,
            MsgEnums.MSG_OFF_PURCHASE_CHOOSE_UI
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_GIFT_PACK_UI:
                showUI();
                SendNotification("25-02", "activekfc");
                m_ui.GetWidget("btnRestorePurchase").SetButtonCallback(new EventDelegate.Callback(onRestorePurchase));
				sortPackItems();
                refreshUI();
				SendNotification("17-01", new EventsInfo("ShowGiftPack", string.Empty));
				m_pxProfile.AddPayDesire(3);

                // A notification type of "true" asks to jump to a pack with status 2; otherwise
                // the first tab opens with its scroll view reset.
                if (notification.Type == "true" && m_pxGiftPack.HasUnclaimedGiftPack())
                {
                    GameFacade.Instance.StartCoroutine(focusOnUnclaimedGiftPack());
                }
                else
                {
                    m_ui.ShowTab(TAB_PACK0);
                    GameFacade.Instance.StartCoroutine(resetScrollView());
                }
                break;
            // With the screen open, the lists are redrawn while any pack is unclaimed, and the
            // screen closes once none are left.
            case MsgEnums.MSG_UPDATE_GIFT_PACK:
                if (m_isShow)
                {
                    if (m_pxGiftPack.HasUnclaimedGiftPack())
                    {
                        refreshUI();
                    }
                    else
                    {
                        returnUI("11-55");
                    }
                }
				// This runs whether or not the screen is showing, sending "18-10" with each
				// product index returned by UnclaimedIAPGiftPack.
				foreach(string _proudctIdx in m_pxGiftPack.UnclaimedIAPGiftPack())
				{
					SendNotification("18-10",null,_proudctIdx);
				}
                break;
            case MsgEnums.MSG_TURN_BACK:
                returnUI("11-55");
                break;
            case MsgEnums.MSG_UPDATE_TICKET_STUB:
                refreshTicketStub();
                break;

			case MsgEnums.MSG_UPDATE_CHRISTMAS_SOCK:
				refreshSpecialStub();
				break;
            case MsgEnums.MSG_ON_PURCHASE_CHOOSE_UI:
                if(m_isShow){
                    hideUI();
                }
                break;
            case MsgEnums.MSG_OFF_PURCHASE_CHOOSE_UI:
                if(m_isHide){
                    resumeUI();
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI(false, true);
        initProxy(
            ProxyName.PROFILE_PROXY,
            ProxyName.GIFT_PACK_PROXY,
            ProxyName.IAP_PROXY);
    }

    /// <summary>
    /// One scratch list is shared by both sort calls, and sortPackItemList clears it first.
    /// </summary>
    protected void sortPackItems()
    {
        List<GiftpackVO> tmp = new List<GiftpackVO>();
        sortPackItemList(m_pxGiftPack.GIFT_PACK_0, tmp);//sort
        sortPackItemList(m_pxGiftPack.GIFT_PACK_1, tmp);
    }

    /// <summary>
    /// Moves every pack whose status is STATUS_CANTBUY or 4 to the end of the list, keeping their
    /// relative order. For example, [A, B, C] where only B has such a status becomes [A, C, B].
    /// Matches are collected before any removal because the list cannot be changed during its own
    /// foreach.
    /// </summary>
    protected void sortPackItemList(List<GiftpackVO> list, List<GiftpackVO> tmp)
    {
        tmp.Clear();
        foreach (GiftpackVO vo in list)
        {
            int packStatus = m_pxGiftPack.GetGiftPackStatus(vo.m_id);
            if (packStatus == GiftPackVO.STATUS_CANTBUY || packStatus == 4)
            {
                tmp.Add(vo);
            }
        }
        foreach (GiftpackVO vo in tmp)
        {
            list.Remove(vo);
            list.Add(vo);
        }
    }

    protected void refreshUI()
    {
        refreshTicketStub();
		refreshSpecialStub();

        // The loader builds Count rows and calls the matching setter with each row index, so each
        // tab reads its own proxy list.
        m_ui.GetPanel(TAB_PACK0).GetWidget<Loader>("Container").Load(m_pxGiftPack.GIFT_PACK_0.Count, onSetGiftPack0Item);
        m_ui.GetPanel(TAB_PACK1).GetWidget<Loader>("Container").Load(m_pxGiftPack.GIFT_PACK_1.Count, onSetGiftPack1Item);
    }

    protected void refreshTicketStub()
    {
        // The ticket counter shows only when the channel allows video ads, and the sock counter
        // only when the sock count is above zero.
        if (GameChannelMgr.SharedInstance.AllowVideoAD)
        {
            m_ui.GetWidget("TicketNode").SetEnable(true);
            m_ui.GetWidget("txtTicketStub").SetValue(m_pxProfile.PROFILE_VO.m_ticketStub.ToString());
        }
        else
        {
            m_ui.GetWidget("TicketNode").SetEnable(false);
        }
    }

	protected void refreshSpecialStub()
	{
		Debug.Log ("refresh special stub");
		if(m_pxProfile.PROFILE_VO.m_christmasSock > 0)
		{
			m_ui.GetWidget("SpecialNode").SetEnable(true);
			Debug.Log(m_ui.GetWidget("txtSpecialStub"));
			m_ui.GetWidget("txtSpecialStub").SetValue(m_pxProfile.PROFILE_VO.m_christmasSock.ToString());
		}
		else
		{
			m_ui.GetWidget("SpecialNode").SetEnable(false);
		}
	}

    protected void onSetGiftPack0Item(GameObject go, int index)
    {
        setGiftPackItem(go, index, m_pxGiftPack.GIFT_PACK_0);
    }

    protected void onSetGiftPack1Item(GameObject go, int index)
    {
        setGiftPackItem(go, index, m_pxGiftPack.GIFT_PACK_1);
    }

    protected void onRestorePurchase()
    {
        m_pxIAP.CheckUnfinishedOrder();
    }

    /// <summary>
    /// The row index is an index into the same list the loader's count came from, so that list must
    /// not change between Load and this callback.
    /// </summary>
    protected void setGiftPackItem(GameObject go, int index, List<GiftpackVO> packList)
    {
        GiftpackVO vo = packList[index];
        ItemGiftPack item = go.GetComponent<ItemGiftPack>();
        item.SetGiftPack(vo, m_pxGiftPack.GetGiftPackStatus(vo.m_id), index);
        item.ON_FETCH_CALLBACK = onFetch;
    }

	protected void onFetch(GiftpackVO giftPackVO)
	{
		SendNotification("18-10", null, giftPackVO.m_id);
	}

    /// <summary>
    /// Searches GIFT_PACK_0 and then GIFT_PACK_1, stopping at the first pack with status 2. The
    /// outer check reads the status of the last pack visited to leave both loops.
    /// </summary>
    protected IEnumerator focusOnUnclaimedGiftPack()
    {
        GiftpackVO vo = null;
        List<List<GiftpackVO>> packListList = new List<List<GiftpackVO>> { m_pxGiftPack.GIFT_PACK_0, m_pxGiftPack.GIFT_PACK_1 };
        for (int i = 0; i < packListList.Count; i++)
        {
            for (int j = 0; j < packListList[i].Count; j++)
            {
                vo = packListList[i][j];
                if (m_pxGiftPack.GetGiftPackStatus(vo.m_id) == 2)
                {
                    break;
                }
            }
            if (m_pxGiftPack.GetGiftPackStatus(vo.m_id) == 2)
            {
                break;
            }
        }

        Loader loader = null;
        string tab = null;
        List<GiftpackVO> packList = null;

        // A pack not found in GIFT_PACK_0 is treated as belonging to GIFT_PACK_1.
        if (m_pxGiftPack.GIFT_PACK_0.Contains(vo))
        {
            tab = TAB_PACK0;
            packList = m_pxGiftPack.GIFT_PACK_0;
        }
        else
        {
            tab = TAB_PACK1;
            packList = m_pxGiftPack.GIFT_PACK_1;
        }

        m_ui.ShowTab(tab);
        loader = m_ui.GetPanel(tab).GetWidget<Loader>("Container");

        UIScrollView curScrollView = loader.GetComponent<UIScrollView>();
        // The scroll offset is one grid step per row above the pack, measured downward. With a
        // grid spacing y of 120 and the pack at index 3, the offset is (0, -360, 0).
        Vector3 relativeOffset = new Vector3(0, -loader.m_gridSpacing.y * packList.IndexOf(vo), 0);

        // The reset runs one frame after ShowTab, and the relative move runs one frame later, so
        // the offset starts from the reset position.
        yield return null;
        curScrollView.ResetPosition();

        yield return null;
        curScrollView.MoveRelative(relativeOffset);
    }

    protected IEnumerator resetScrollView()
    {
        UIScrollView curScrollView = m_ui.GetWidget<UIScrollView>("Container");
        yield return null;
        curScrollView.ResetPosition();
    }
}
