/*
 * Runs the east-world leaderboard window, which has a leaderboard tab and a photo-wall tab that
 * are both refreshed whenever the open notification arrives. refreshLeaderboard draws nine rows
 * around the player's CurEastRank. It shows either the claim button or a preview of the next
 * award, depending on HasRankReward, and wires the platform leaderboard buttons. It also submits
 * the player's contribution as a score. refreshPhotoWall loads one PhotoWallItem per PhotoWallList
 * entry plus a completion percentage. Clicking a completed entry hides this window and opens the
 * picture-wall view, whose close notification resumes it.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

public class EastLeaderboardMediator : BaseMediator
{
    /// <summary>
    /// Tab names passed to ShowTab and GetPanel; each must match a panel in the view.
    /// </summary>
    public const string TAB_LEADERBOARD = "TabLeaderboard";
    public const string TAB_PHOTOWALL = "TabPhotoWall";

    public EastLeaderboardMediator(GameObject viewComponent) : base("EastLeaderboardUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_GAME_TIME_ELAPSED,
            MsgEnums.MSG_ON_EAST_LEADERBOARD_UI,
            "01-08",
            "06-01",
            "10-12",
            MsgEnums.MSG_OFF_EASTWORLD_PICWALL_UI,
            MsgEnums.MSG_OFF_MOBILE_INPUT_UI,
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_GAME_TIME_ELAPSED:
                // The body is unboxed directly as float, so senders must box a float; a boxed
                // double or int would throw InvalidCastException.
                m_pxEastWorldMissionProxy.UpdateRankTime -= (float)notification.Body;
                break;

            case MsgEnums.MSG_ON_EAST_LEADERBOARD_UI:
                // Both tabs are refreshed on open, so the photo-wall tab is already current when
                // the player switches to it.
                showUI();
                m_ui.ShowTab(TAB_LEADERBOARD);
                refreshLeaderboard();
                refreshPhotoWall();
                break;

            case "01-08":
                if (m_isShow) returnUI(MsgEnums.MSG_OFF_EAST_LEADERBOARD_UI);
                break;

            case MsgEnums.MSG_OFF_EASTWORLD_PICWALL_UI:
                // Resumes only when this window hid itself from an onSetIcon click, then redraws
                // the wall so the checked entry's state is current.
                if (m_isHide)
                {
                    resumeUI();
                    refreshPhotoWall();
                }
                break;

            case MsgEnums.MSG_OFF_MOBILE_INPUT_UI:
                // Acts only when m_onRename is set; onCheckRename clears it, so a later close of
                // the input does nothing here.
                if (m_onRename)
                {
                    onCheckRename();
                }
                break;

            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy(new string[] { ProxyName.PROFILE_PROXY, ProxyName.EASTWORLD_MISSION_PROXY });
    }

    protected void refreshLeaderboard()
    {
        // The rank list is updated before CurEastRank and the names are read, so all nine rows use
        // the same data.
        m_pxEastWorldMissionProxy.UpdateRankList();
        BaseContainer bc = m_ui.GetPanel(TAB_LEADERBOARD);

        int iRank = m_pxEastWorldMissionProxy.CurEastRank;

        // Nine rows whose widgets end in 1 to 9. If the player ranks below 10, the rows start at
        // rank 1 with the player in row iRank; otherwise rows 1-3 hold ranks 1-3 and rows 4-9 are
        // a window around the player, who sits in row 7.
        for (int i = 1; i <= 9; ++i)
        {
            string widgetNumName = "labelNum" + i;
            string widgetNameName = "txtName" + i;
            string widgetStateName = "spState" + i;
            UILabel lbNum = bc.GetWidget<UILabel>(widgetNumName);
            UILabel lbName = bc.GetWidget<UILabel>(widgetNameName);
            UISprite spState = bc.GetWidget<UISprite>(widgetStateName);
            int rank = i;
            if (iRank < 10)
            {
                if (i == iRank)
                {
                    setPlayerLeaderboard(lbNum, lbName);
                }
                else
                {
                    // Rows after the player add one to the rank they show: with iRank 5, rows 1-4
                    // show ranks 1-4, row 5 the player and rows 6-9 ranks 7-10.
                    if (i > iRank)
                    {
                        rank ++;// skip
                    }
                    if (rank < 4)
                    {
                        setTopLeaderboard(lbNum, lbName, rank);
                    }
                    else
                    {
                        setNormalLeaderboard(lbNum, lbName, rank);
                    }
                }
            }
            else
            {// >= 10
                if (i < 4)
                {// 1~3
                    setTopLeaderboard(lbNum, lbName, i);
                }
                else
                {
                    // The player's row here takes its state from HasRankReward (1 or 0) rather
                    // than GetRankState, and continue skips the shared setRankState call below.
                    if (i == 7)
                    {
                        setPlayerLeaderboard(lbNum, lbName);
                        int rankState = m_pxEastWorldMissionProxy.HasRankReward() ? 1 : 0;
                        setRankState(spState, rankState);
                        continue;
                    }
                    else
                    {
                        // Neighbouring ranks are offset from row 7: with iRank 20, rows 4-6 show
                        // 17-19 and rows 8-9 show 21-22.
                        rank = iRank - (7 - i);
                        setNormalLeaderboard(lbNum, lbName, rank);
                    }
                }
            }
            // Every other row gets its state from the proxy for the rank it displays.
            setRankState(spState, m_pxEastWorldMissionProxy.GetRankState(rank));
        }

        // The claim button and the next-award widgets are mutually exclusive: with a reward
        // pending, only btnGetAward is enabled.
        bool hasReward = m_pxEastWorldMissionProxy.HasRankReward();
        bc.GetWidget("wgtNextAward").SetEnable(!hasReward);
        bc.GetWidget("txtPlayerRankInfo").SetEnable(!hasReward);
        bc.GetWidget("btnHint").SetEnable(!hasReward);
        bc.GetWidget("btnGetAward").SetEnable(hasReward);
        bc.GetWidget("btnGetAward").SetButtonCallback(onGetReward);

        if (!hasReward)
        {
            bc.GetWidget<UILabel>("txtPlayerRankInfo").text = string.Format(Localization.Get("ew_109"), m_pxEastWorldMissionProxy.CurEastRank, m_pxEastWorldMissionProxy.Contribution);

            // An award rank below 1 hides the preview and shows "???"; a null reward array below
            // hides the preview even when the rank is valid.
            int awardInRank = m_pxEastWorldMissionProxy.NextAwardInRank();
            bc.GetWidget("wgtNextAward").SetEnable(awardInRank >= 1);
            bc.GetWidget<UILabel>("txtNextAward").text = string.Format(Localization.Get("text_153"), awardInRank >= 1 ? awardInRank.ToString() : "???");

            RewardVO[] nextRewards = m_pxEastWorldMissionProxy.GetNextAwardInRank();
            if (nextRewards == null)
            {
                bc.GetWidget("wgtNextAward").SetEnable(false);
            }
            else
            {
                // Slots are filled from RewardIcon1 in order, skipping null and exp_point rewards
                // so no gaps appear; e.g. three usable rewards fill slots 1-3 and the next loop
                // disables slot 4.
                int c = 1;
                for (int i = 0; i < nextRewards.Length; ++i)
                {
                    if (nextRewards[i] == null) continue;
                    if (nextRewards[i].m_rewardType == EnumCore.RewardType.exp_point) continue;
                    RewardIcon icon = bc.GetWidget<RewardIcon>("RewardIcon" + c);
                    icon.Show(true);
                    icon.SetReward(nextRewards[i]);
                    ++c;
                }
                for (int i = c; i < 5; ++i)
                {
                    bc.GetWidget("RewardIcon" + i).SetEnable(false);
                }
            }
        }

        bc.GetWidget("flagNew").SetEnable(m_pxEastWorldMissionProxy.HasPhotoWallUnchecked());

        // Each platform button is enabled only when GameChannelMgr allows that service.
        bc.GetWidget("btnGameCenter").SetEnable(GameChannelMgr.SharedInstance.AllowGameCenter);
        bc.GetWidget("btnGameCenter").SetButtonCallback(onGameCenterBoard);

        bc.GetWidget("btnLeaderboard").SetEnable(GameChannelMgr.SharedInstance.AllowGooglePlayGameServises);
        bc.GetWidget("btnLeaderboard").SetButtonCallback(onGooglePlayBoard);

        // Submits the contribution score on every leaderboard refresh.
        ReportContibutionRankToGC();
    }

    protected void onGetReward()
    {
        // Closes the window first, then asks the proxy for the reward.
        returnUI(MsgEnums.MSG_OFF_EAST_LEADERBOARD_UI);
        m_pxEastWorldMissionProxy.GetLeaderboardReward();
    }

    protected void setPlayerLeaderboard(UILabel lbNum, UILabel lbName)
    {
        // The player's row uses the (0, 1, 0.808) tint; the rename button is moved to this row's
        // height but left inactive.
        lbNum.color = new Color(0f, 1f, 0.808f);
        lbName.color = new Color(0f, 1f, 0.808f);

        float nameY = lbName.transform.parent.localPosition.y;

        Transform tRename = m_ui.GetWidget<UIButton>("btnRename").transform;
        Vector3 renameLocalPos = tRename.localPosition;
        renameLocalPos.y = nameY;
        tRename.localPosition = renameLocalPos;
        tRename.gameObject.SetActive(false);

        // The number shown is CurEastRank, not the row index, and the name comes from the player's
        // profile, not the proxy's rank list.
        int iRank = m_pxEastWorldMissionProxy.CurEastRank;
        string sName = m_pxProfile.GetHospitalName();

        lbNum.text = iRank.ToString();
        lbName.text = sName;
    }

    protected void setTopLeaderboard(UILabel lbNum, UILabel lbName, int rank)
    {
        lbNum.color = new Color(0.937f, 1f, 0.157f);
        lbName.color = new Color(0.937f, 1f, 0.157f);

        string sName = m_pxEastWorldMissionProxy.GetHospitalName(rank);

        lbNum.text = rank.ToString();
        lbName.text = sName;
    }

    protected void setNormalLeaderboard(UILabel lbNum, UILabel lbName, int rank)
    {
        lbNum.color = Color.white;
        lbName.color = Color.white;

        string sName = m_pxEastWorldMissionProxy.GetHospitalName(rank);

        lbNum.text = rank.ToString();
        lbName.text = sName;
    }

    /// <summary>
    /// State 0 draws a white bar flattened to y scale 0.11, a positive state a full-height green
    /// bar, and a negative state a red bar flipped vertically by y scale -1.
    /// </summary>
    protected void setRankState(UISprite spState, int iState)
    {
        if (iState == 0)
        {
            spState.color = Color.white;
            spState.transform.localScale = new Vector3(1, 0.11f, 1);
        }
        else if (iState > 0)
        {
            spState.color = new Color(0.1f, 1, 0.1f);
            spState.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            spState.color = new Color(1, 0.1f, 0.1f);
            spState.transform.localScale = new Vector3(1, -1, 1);
        }
    }

    /// <summary>
    /// Gates the MSG_OFF_MOBILE_INPUT_UI case; onCheckRename resets it to false.
    /// </summary>
    protected bool m_onRename = false;
    protected void onCheckRename()
    {
        Debug.Log("check name");
        m_onRename = false;

        UIInput uiInput = m_ui.GetWidget<UIInput>("txtRenameInput");
        // Renames from the label text of txtRenameInput, then redraws the leaderboard so the
        // player's row, which reads GetHospitalName, shows the new name.
        m_pxProfile.RenameHospital(uiInput.label.text);

        refreshLeaderboard();
    }

    protected bool m_bPhotoShow = false;
    protected void refreshPhotoWall()
    {
		BaseContainer bc = m_ui.GetPanel(TAB_PHOTOWALL);
		
        loadItem();
		
        int collectedCount = m_pxEastWorldMissionProxy.GetPhotoWallCollectedCount();
		float progress;
		// When every entry is collected, progress is set to exactly 1; this also makes an empty
		// list (0 of 0) read 100% rather than dividing zero by zero.
		if(collectedCount == m_pxEastWorldMissionProxy.PhotoWallList.Count)
		{
			progress = 1.0f;
		}
		else
		{
        	progress = (float)collectedCount / (float)m_pxEastWorldMissionProxy.PhotoWallList.Count;
		}
        progress *= 100;
        // The percentage is floored, so 2 of 3 collected (66.67) reads 66%.
        int percent = Mathf.FloorToInt(progress);
        string text = string.Format("{0} {1}%", Localization.Get("text_72"), percent);
        bc.GetWidget<UILabel>("txtDone").text = text;
    }
    protected void loadItem()
    {
        
        LScrollView itemScrollView = m_ui.GetPanel(TAB_PHOTOWALL).GetWidget<LScrollView>("ItemScrollView");
        // One item per PhotoWallList entry; onSetIcon reads PhotoWallCount at the same index, so
        // both lists need the same length.
        itemScrollView.Load(m_pxEastWorldMissionProxy.PhotoWallList.Count, onSetIcon);
    }

    protected void setTexture(UITexture uiTexture, string texturePath)
    {
        // The texture widget is hidden when the path is empty or Resources.Load returns null (the
        // latter logs a warning); otherwise it is shown with the loaded texture.
        Texture texture = null;
        bool result = !string.IsNullOrEmpty(texturePath);
        if (result)
        {
            texture = Resources.Load<Texture>(texturePath);
            if (texture == null)
            {
                result = false;
                Debug.LogWarning(string.Format("LoadTextureFailed {0}", texturePath));
            }
        }

        uiTexture.gameObject.SetActive(result);
        uiTexture.mainTexture = texture;
    }

    protected void onSetIcon(GameObject go, int index)
    {
        EastMissionResultVO resultVO = m_pxEastWorldMissionProxy.PhotoWallList[index];

        // The sign and size of the count both matter: 0 shows "iconQ" and "????", a negative count
        // sets setIcon's flag, and the absolute value is passed, e.g. -3 gives flag true and 3.
        int count = m_pxEastWorldMissionProxy.PhotoWallCount[index];

        string icon = resultVO.m_icon;
        string title = (string)resultVO.m_title;
        if (count == 0)
        {
            icon = "iconQ";
            title = "????";
        }

        int absCount = count >= 0 ? count : -count;

        go.GetComponent<PhotoWallItem>().setIcon(icon, title, (count < 0), absCount);

        int iIndex = index;
        // The lambda captures count and resultVO as they are now; clicking a completed entry marks
        // it checked in the proxy, hides this window and opens the picture-wall view with that
        // result.
        go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            if (count == 0) return;// 任务未完成时，点击无反应
            m_pxEastWorldMissionProxy.PhotoWallChecked(iIndex);
            hideUI();
            SendNotification(MsgEnums.MSG_ON_EASTWORLD_PICWALL_UI, resultVO);
        }));
    }

    protected void onGameCenterBoard()
    {
        // Both platform buttons pass the same board name to DisplayLeaderBoardInGCById.
        string board = "community_rank";
        DisplayLeaderBoardInGCById(board);
    }

    protected void onGooglePlayBoard()
    {
        string board = "community_rank";
        DisplayLeaderBoardInGCById(board);
    }

    // 贡献度榜报至 gamecenter 服务器
    public void ReportContibutionRankToGC()
    {
        // Sends the proxy's Contribution through GameServiceMgr.SubmitScore; refreshLeaderboard
        // calls this at its end.
        GameServiceMgr.Instance.SubmitScore("YOUR_LEADERBOARD_ID", m_pxEastWorldMissionProxy.Contribution);
    }

    public void DisplayLeaderBoardInGCById(string id)
    {
        GameServiceMgr.Instance.ShowLeaderboard("YOUR_LEADERBOARD_ID");
    }
}
