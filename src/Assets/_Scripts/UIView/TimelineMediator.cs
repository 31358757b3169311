/*
 * Drives the story timeline screen as a PureMVC mediator. On "11-23" it opens the screen and fills
 * a Loader with one row per entry of the timeline proxy's STORY_TIME_LINES through setItem;
 * "10-09", "10-14" and a true "18-12" re-run setItem on the rows already shown. The scan button
 * starts a two-step QR flow: onScanStoryNodeFromQRCode sets m_inPreScan, and "01-23" then carries
 * a success flag and the network time. After that, "11-43" resumes the hidden screen and hands the
 * bridge's LAST_QR_TEXT to processQrCode. m_netTime, stored from "01-23", is the body of the later
 * story-node and doctor scan notifications.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class TimelineMediator : BaseMediator
{
	/// <summary>
	/// Set only by the scan button and cleared by the next "01-23" while shown. Only that reply
	/// decides whether to hide the screen or show a message box; replies at other times just update
	/// m_netTime.
	/// </summary>
	protected bool m_inPreScan;
	/// <summary>
	/// Time from the body of "01-23", later sent as the body of "18-06" and "18-04". A scan
	/// processed before any "01-23" sends the default DateTime value.
	/// </summary>
	protected DateTime m_netTime;
	
	public TimelineMediator(GameObject viewComponent) :  base("TimelineUI", viewComponent)
	{
        m_viewObject = viewComponent;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>{	"11-23",
			"11-75",
			"10-09",
			"10-14",
            "11-43",
            "18-12",
            "01-23",
			"01-08"};
	}	
	
	public override void HandleNotification(INotification notification)
	{
		switch(notification.Name)
		{
		case "11-23":
            SendNotification("25-02", "timeline");
            showUI(true);
            m_ui.GetWidget("btnScanQR").SetButtonCallback(onScanStoryNodeFromQRCode);
            // The Loader calls setItem once per row index, and the row count is read from
            // STORY_TIME_LINES here.
            m_ui.GetWidget<Loader>("Container").Load(m_pxTimeline.STORY_TIME_LINES.Count, setItem);
			break;
		
		case "11-75":
            if (m_isHide)
            {
                resumeUI();
            }
			break;
			
		case "10-14":
			if(m_isShow)
			{
				refreshTimelineItems();
			}
			break;
			
		case "11-43":
            // Both flags must hold: the screen was opened and is now hidden. A successful "01-23"
            // reply to a scan leaves it in that state.
            if (m_isShow && m_isHide)
            {
                resumeUI();
                processQrCode(m_pxBridge.LAST_QR_TEXT);
            }
			break;
		
		case "18-12":
            if (m_isShow)
            {
                // Type carries the outcome as the string "true"; anything else, null included,
                // hides the screen and sends "11-42".
                if (notification.Type == "true")
                {
                    refreshTimelineItems();
                }
                else
                {
                    hideUI();
                    SendNotification("11-42");
                }
            }
			break;
		
		case "10-09":
			if (m_isShow)
			{
				refreshTimelineItems();
			}
			break;
		
		case "01-23":
			if (m_isShow)
			{
				SendNotification("11-45");
				bool success = notification.Type == "true";
				// Body must be a boxed DateTime, or the unboxing cast throws. m_netTime is updated
				// even when no scan is pending.
				m_netTime = (DateTime)notification.Body;
				if (m_inPreScan)
				{
					m_inPreScan = false;
					if (success)
					{
						hideUI();
						SendNotification("11-42");
					}
					else
					{
						SendNotification("11-17", 
                            new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_644")));
					}
				}
			}
			break;
		
		case "01-08":
            // Ignored while the screen is hidden for a scan or a story node, so "01-08" only
            // closes it when it is visible.
            if (m_isShow && !m_isHide)
            {
                // New-node flags are cleared before returning, so NEW badges are off the next time
                // setItem runs.
                m_pxTimeline.CleanAllNewStoryNodeFlag();
                returnUI("11-24", true);
            }
			break;
		
		default:
			break;
		}
	}

    public override void OnRegister()
	{
		initUI(false);
		initProxy("proxy_timeline"
			, "proxy_profile"
			, "proxy_doctor"
			, "proxy_sickroom");
		m_inPreScan = false;
	}
	
	/// <summary>
	/// Fills one Loader row from STORY_TIME_LINES[index]. Widgets are set explicitly in each branch
	/// because refreshTimelineItems calls this again on rows that already show other content.
	/// </summary>
	protected void setItem(GameObject go, int index)
	{
		List<StoryTimeLineVO> list = m_pxTimeline.STORY_TIME_LINES;
		BaseAutoPanel widget = go.GetComponent<BaseAutoPanel>();
		StoryTimeLineVO stl = list[index];
		switch(stl.m_type)
		{
		case StoryTimeLineType.GUIDE:
			widget.GetWidget<UISprite>("background").color = NGUIText.ParseColor("261144");
			widget.GetWidget<UILabel>("txtTime").color = NGUIText.ParseColor("01BF92");
			break;
		
		case StoryTimeLineType.REWARD:
			widget.GetWidget<UISprite>("background").color = NGUIText.ParseColor("421144");
			widget.GetWidget<UILabel>("txtTime").color = NGUIText.ParseColor("FF9339");
			break;
		
		default:
			widget.GetWidget<UISprite>("background").color = NGUIText.ParseColor("111144");
			widget.GetWidget<UILabel>("txtTime").color = NGUIText.ParseColor("01BF92");
			break;
		}
		
		// Three reward states. Already fetched hides RewardInfo. Otherwise the gem amount shows,
		// with either an enabled get button or, when not yet fetchable, the txtAlreadyGot label
		// and a disabled button.
		if(m_pxTimeline.HasTimelineFetched(stl.m_id)){
			widget.GetWidget("RewardInfo").SetEnable(false);
		}
		else
		{
			widget.GetWidget("txtBonusGems").SetValue("+" + stl.m_gemReward);
			widget.GetWidget("RewardInfo").SetEnable(true);
			
			if(m_pxTimeline.IsTimelineCanBeFetch(stl.m_id))
			{
				widget.GetWidget("txtAlreadyGot").SetEnable(false);
				widget.GetWidget("txtget").SetEnable(true);
				widget.GetWidget("btnGetReward").SetButtonEnable(true);
			}
			else
			{
				widget.GetWidget("txtAlreadyGot").SetEnable(true);
				widget.GetWidget("txtget").SetEnable(false);
				widget.GetWidget("btnGetReward").SetButtonEnable(false);
			}
		}
		
		if(m_pxTimeline.IsTimelineVisiable(stl.m_id))
		{
			widget.GetWidget("txtTime").SetValue((string)stl.m_displayName);
		}
		else
		{
			widget.GetWidget("txtTime").SetValue(Localization.Get("text_112"));
		}
		
		// Each row has four node slots, nodeStory0 to nodeStory3, so linked nodes past index 3 are
		// not shown. Example: 2 linked nodes fill slots 0 and 1 and hide slots 2 and 3 with their
		// NEW badges.
		for(int i = 0; i < 4; i ++)
		{
			if(i >= stl.m_linkedNodes.Length)
			{
				widget.GetWidget("nodeStory" + i).SetEnable(false);
				widget.GetWidget("NEW" + i).SetEnable(false);
			}
			else
			{
				widget.GetWidget("nodeStory" + i).SetEnable(true);
				setStoryNode(widget, i, stl.m_linkedNodes[i]);
				if(m_pxTimeline.IsNewStoryNode(stl.m_linkedNodes[i]))
				{
					widget.GetWidget("NEW" + i).SetEnable(true);
				}
				else
				{
					widget.GetWidget("NEW" + i).SetEnable(false);
				}
			}
		}
		
		// The click callback is bound only when the reward can be fetched; in the other cases the
		// button was disabled above.
		if(m_pxTimeline.IsTimelineCanBeFetch(stl.m_id))
		{
			widget.GetWidget("btnGetReward").SetButtonCallback(()=>{
				m_pxTimeline.FetchTimelineReward(stl.m_id);
			});
		}
	}
	
	/// <summary>
	/// Looks the node up through the timeline proxy. An unlocked node gets its icon, its name and a
	/// click that hides this screen and sends "11-74" with the node id as Type.
	/// </summary>
	protected void setStoryNode(BaseAutoPanel widget, int index, string storyNodeId)
	{
		StoryNodeVO snv = m_pxTimeline.GetStoryNodeById(storyNodeId);
		if(m_pxTimeline.HasStoryUnlocked(snv.m_id))
		{
			widget.GetWidget("imgUnknowNode" + index).SetEnable(false);
			widget.GetWidget("imgStoryNode" + index).SetEnable(true);
			widget.GetWidget("txtStoryNode" + index).SetEnable(true);
			widget.GetWidget<UI2DSprite>("imgStoryNode" + index).sprite2D = ImageList.Instance.GetImage(snv.GetIconName());
			widget.GetWidget("txtStoryNode" + index).SetValue((string)snv.m_displayName);
			widget.GetWidget("nodeStory" + index).SetButtonCallback(()=>{
                hideUI();
				SendNotification("11-74", null, snv.m_id);
			});
		}
		else
		{
			// Clearing onClick matters on reused rows: a slot that earlier showed an unlocked node
			// would otherwise keep its navigation callback while locked.
			widget.GetWidget<UIButton>("nodeStory" + index).onClick.Clear();
			widget.GetWidget("imgUnknowNode" + index).SetEnable(true);
			widget.GetWidget("imgStoryNode" + index).SetEnable(false);
			widget.GetWidget("txtStoryNode" + index).SetEnable(false);
		}
	}
	
	protected void onScanStoryNodeFromQRCode()
	{
		// The flag is set before the notifications go out, so the "01-23" reply is treated as
		// belonging to this scan.
		m_inPreScan = true;
		SendNotification("11-44");
		SendNotification("01-22");
	}
	
	protected void refreshTimelineItems(){
		Loader loader = m_ui.GetWidget<Loader>("Container");
		List<GameObject> items = loader.ITEM_LIST;
		// Rows in ITEM_LIST start at data index INDEX_FROM. Example: with INDEX_FROM 10, items[2]
		// is redrawn from entry 12.
		for(int i = 0; i < items.Count; i ++)
		{
			int dataIndex = i + loader.INDEX_FROM;
			setItem(items[i], dataIndex);
		}
	}
	
	protected void processQrCode(string code)
	{
		// Null or empty text is ignored, and the literal "ERR" only shows a message box.
		if(string.IsNullOrEmpty(code))
		{
			return;
		}
		
		if(code == "ERR")
		{
			SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_342")));	
			return;
		}
		
		// Doctor codes go to processDoctorQrCode, and any other code goes out as the Type of
		// "18-07". Story-node codes also depend on IS_TIMELINE_AVAILABLE.
		if(m_pxTimeline.IS_TIMELINE_AVAILABLE)
		{
			if(GameUtils.IsStoryNodeCode(code))
			{
				// A story-node code is refused with a message box when the profile's last
				// story-node scan time is today. Otherwise "18-06" is sent with the network time
				// as body and the code as Type.
				if(GameUtils.IsToday(m_pxProfile.PROFILE_VO.m_lastScanStoryNodeTime))
				{
					SendNotification("11-17", 
                        new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_338")));						
				}
				else
				{
					SendNotification("18-06", m_netTime, code);
				}
			}
			else if(GameUtils.IsDoctorCode(code))
			{
				processDoctorQrCode();
			}
			else {
				SendNotification("18-07", null, code);
			}	
		}
		else
		{
			// With the timeline unavailable, story-node codes always get a message box, while
			// doctor codes and other codes take the same routes as above.
			if(GameUtils.IsStoryNodeCode(code))
			{
				SendNotification("11-17", 
                    new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_622")));						
			}
			else if(GameUtils.IsDoctorCode(code))
			{
				processDoctorQrCode();
			}
			else {
				SendNotification("18-07", null, code);
			}	
		}
	}
	
	protected void processDoctorQrCode()
	{
		// Results 1, 2 and 3 each show their own refusal message. Any other value sends "18-04",
		// which re-reads LAST_QR_TEXT from the bridge instead of taking the code as an argument.
		int checkResult = m_pxDoctor.CheckIfCanScanFriendsDoctor();
		if(checkResult == 1)
		{
			// The unlocked sickroom count divided by 4, rounded up, fills text_629. Example: 5
			// rooms give ceil(1.25) = 2, 8 give 2 and 0 give 0.
			int aimOpen = Mathf.CeilToInt(m_pxSickroom.UNLOCKED_SICKROOMS.Count / 4.0f);
			SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_225"),string.Format(Localization.Get("text_629"), aimOpen)));
		}
		else if(checkResult == 2)
		{
			SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_225"),Localization.Get("text_327")));
		}
		else if(checkResult == 3)
		{
			SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_225"),Localization.Get("text_328")));
		}
		else
		{
			SendNotification("18-04", m_netTime, m_pxBridge.LAST_QR_TEXT);
		}
	}
}
