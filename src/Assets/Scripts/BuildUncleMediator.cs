/*
 * Drives the map-decoration screen. It has a hub of six build categories, selection panels for
 * corridor, road, lawn and gate tiles, sized decoration items and statues, a placement mode with
 * Yes and No buttons, and screens for statue upgrades and materials. Pressing build runs
 * delayBuild, which closes the panel, waits 0.15 seconds and sends "11-96" back to this mediator,
 * and that switches to placement mode through InShow or buildStatue. Placement code prices the
 * choice into m_price, m_isCoin and m_canAfferd. The Yes handler reads those fields to charge the
 * profile and write the choice into the saved BuildVO, while No restores the saved look. Both
 * buttons send "11-94", which reopens the category panel with only a partial refresh, and
 * m_buildVO and m_level are loaded in RefreshMainPanel and read by the other methods.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// PureMVC mediator registered under the name "BuildUncleUI" with its view GameObject. All of its
/// state is per instance except the static StatueStrings table.
/// </summary>
public class BuildUncleMediator : BaseMediator
{
    /// <summary>
    /// Tint for the selected size tab (small, mid or big) in the item panel; the other two tabs get
    /// m_releaseColor.
    /// </summary>
    Color m_pressColor = new Color(78.0f/255.0f,149.0f/255.0f,205.0f/255.0f);
	Color m_releaseColor = new Color(173.0f/255.0f,1.0f,245.0f/255.0f);
	/// <summary>
	/// Pending-purchase state. InShow, BuildItems or BuildStatues set the currency flag, total
	/// price and affordability, and the Yes handler reads them later to build the Price and decide
	/// whether to charge.
	/// </summary>
	bool m_isCoin = false;
    int m_price = 0;
    bool m_canAfferd = false;
    /// <summary>
    /// Type string ("1" to "5" or "7") of the current placement session. btnNo uses it to pick
    /// which tiles to restore and which panel "11-94" reopens.
    /// </summary>
    string m_typeinshow;
    /// <summary>
    /// Number of placements in the current item session. BuildItems adds one per new cell,
    /// BuildStatues pins it to 1, and the build buttons reset it to 0 before placement starts.
    /// </summary>
    int m_buildItemNum = 0;
    /// <summary>
    /// Pending placements, each holding cell coordinates, the new prefab name and the prefab that
    /// was there before. A refused purchase or No uses the old prefab to write each cell back with
    /// SetDecoration.
    /// </summary>
    List<GridItemVO> m_gtidItemList;

    /// <summary>
    /// Category being edited: 1 uses m_corridor, 2 m_rode, 3 m_lawn, 4 m_gate, 5 sized items and 7
    /// statues. It picks the branch in most switches and routes "02-15" placements.
    /// </summary>
    public int m_currentBuildType;
    /// <summary>
    /// Copy of m_buildVO.m_buildLevel taken in RefreshMainPanel. List cells compare m_unlockLevel
    /// against it and ignore clicks on entries that unlock above it.
    /// </summary>
    int m_level;
    /// <summary>
    /// Saved build data, assigned only in RefreshMainPanel from m_pxSave. It holds the chosen tile
    /// ids, placed items, music, seen-item ids and gem-unlocked item ids.
    /// </summary>
    BuildVO m_buildVO;
    /// <summary>
    /// True while a selection panel is shown (SetUIType sets it) and false in placement mode
    /// (InShow and buildStatue clear it). onReturn branches on it.
    /// </summary>
    bool m_isNormal;
    /// <summary>
    /// Size tab of the item panel, 1, 2 or 5. It selects the garnish list and the mode string sent
    /// with "02-13".
    /// </summary>
    int m_sizeType;
    /// <summary>
    /// Entries listed in the current item or statue scroll view, indexed by cell position.
    /// </summary>
    List<ItemGarnishVO> m_garnishList;
    /// <summary>
    /// Current tile selections. onSetIcon first sets each one to the saved choice and a cell click
    /// replaces it, so a selection differs from the saved id only after a click.
    /// </summary>
    ReplaceableGarnishVO m_corridor;
    ReplaceableGarnishVO m_rode;
    ReplaceableGarnishVO m_lawn;
    ItemGarnishVO m_gate;
    /// <summary>
    /// Cells of the scroll view now loaded. The loaders' cell callbacks clear it at index 0 and
    /// append each cell, so selection highlights can be redrawn on all of them.
    /// </summary>
    List<GameObject> m_currentItemList = new List<GameObject>();

    //statue mode
    ItemGarnishVO m_currentBuildItem;
    /// <summary>
    /// Statue list type passed to refreshItemStatues; only the value 1 is ever set here.
    /// </summary>
    int m_StatueBuildType;
    /// <summary>
    /// Prefab name of the selected statue. Research uses it to look up the next level, and empty
    /// means nothing is selected.
    /// </summary>
    string m_curSelectStatueName = string.Empty;
    /// <summary>
    /// True on the statue detail or materials screen, so "01-08" goes back to the statue list
    /// instead of closing.
    /// </summary>
    bool m_isStatueDetail = false;

    /// <summary>
    /// Cell of the statue now previewed in placement mode, and the decoration that cell held
    /// before. BuildStatues uses the pair to restore the cell when another one is tapped; null
    /// means nothing is pending.
    /// </summary>
    ItemOnGrid m_curBuildingStatueIOG = null;
    DecorationVO m_curBuildingStatueIOGbefore = null;

    /// <summary>
    /// Preview model instantiated under StDetailUI by showStatueDetail; the previous one is
    /// destroyed before a new one is made.
    /// </summary>
    GameObject statuePreview = null;
    /// <summary>
    /// Guard that blocks the upgrade button between a tap and the delayed statue refresh, so one
    /// tap spends the costs only once.
    /// </summary>
    bool bDetailUpdated = true;

    /// <summary>
    /// Localization keys for statue levels 0 to 5; getStatueLevelString returns text_105 for any
    /// higher level.
    /// </summary>
    static string[] StatueStrings =
    {
        "ew_167",
        "ew_168",
        "ew_169",
        "ew_170",
        "ew_171",
        "ew_172"
    };

    /// <summary>
    /// Keeps the view GameObject in m_viewObject as well as passing it to the base constructor.
    /// </summary>
    public BuildUncleMediator( GameObject viewComponent ) 
        : base( "BuildUncleUI", viewComponent ) 
    {
        m_viewObject = viewComponent;
    }

    /// <summary>
    /// The six notifications HandleNotification reacts to; any other name reaching it falls to the
    /// empty default.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
            {
                "11-94",
                "11-96",
                "01-08",
                "02-15",
                "27-01",
                "27-02"
            };
    }

    /// <summary>
    /// Dispatches on the notification name. For "11-94" and "11-96" the Type string carries the
    /// category.
    /// </summary>
    public override void HandleNotification( INotification notification )
    {
        switch ( notification.Name )
        {
            // Reopens the build screen with isHalf set, so cells already loaded only get their
            // status and build-button state refreshed instead of being reloaded. Types 1 to 4
            // reopen the tile panel, 5 the item panel and 7 the statue list; any other type,
            // including none, shows the hub.
            case "11-94":
                AudioMgr.SharedInstance.PlayButtonClickSE();
                
                showUI(true,true);
                // Hides the designer popup, which only "27-01" shows.
                WidgetUtils.GetWidget<Transform>(m_ui, "popm").gameObject.SetActive(false);
                if(notification.Type == "1")
                {
                    m_currentBuildType = 1;
                    RefreshReplaceableGarnishPanel(true);
                }
                else if(notification.Type == "2")
                {
                    m_currentBuildType = 2;
                    RefreshReplaceableGarnishPanel(true);
                }
                else if(notification.Type == "3")
                {
                    m_currentBuildType = 3;
                    RefreshReplaceableGarnishPanel(true);
                }
                else if(notification.Type == "4")
                {
                    m_currentBuildType = 4;
                    RefreshReplaceableGarnishPanel(true);
                }
                else if(notification.Type == "5")
                {
                    m_currentBuildType = 5;
                    RefreshItemGarnishPanel(true);
                }
                else if (notification.Type == "7")
                {
                    m_currentBuildType = 7;
                    RefreshStatueUI(true);
                }
                else
                {
                    RefreshMainPanel();
                }
                break;
            case "11-96":
                // Enters placement mode. Type "7" builds a statue, and every other type goes to
                // InShow with the selected item as body.
                showUI(true,false);
                if(notification.Type == "7")
                    buildStatue();
                else InShow(notification.Body,notification.Type);
                break;
            // Ignored unless this UI is visible. From the statue detail or materials screen it
            // returns to the statue list; otherwise it leaves through onReturn(true) and then asks
            // m_pxAd for a full-screen ad.
            case "01-08":
                if (m_isShow)
                {
                    if (m_isStatueDetail)
                    {
                        m_currentBuildType = 7;
                        RefreshStatueUI();
                    }
                    else
                    {
                        onReturn(true);
                        m_pxAd.ShowFullScreenAd();
                    }
                }
                break;
            case "02-15":
                // A grid cell picked on the map. Statues allow one pending placement and items
                // allow many, so the current type chooses the handler.
                if (m_currentBuildType == 7)
                    BuildStatues(notification.Body as ItemOnGrid);
                else 
                    BuildItems(notification.Body as ItemOnGrid);
                break;
            case "27-01":
                // Fills the popup with the designer's icon, a localized line naming the designer
                // and then the description. It then activates the popup and fades its alpha from 0
                // to 1 over 0.25 seconds.
                DesignerVO vo = notification.Body as DesignerVO;
                WidgetUtils.GetWidget<UISprite>(m_ui, "popTexture").spriteName = vo.m_icon;
                WidgetUtils.GetWidget<UISprite>(m_ui, "popTexture").MakePixelPerfect();
                WidgetUtils.GetWidget<UILabel>(m_ui, "popLabel").text = string.Format(Localization.Get("lzl_designer"),vo.m_desinerName)+"\n"+ (string)vo.m_desc;
                WidgetUtils.GetWidget<Transform>(m_ui, "popm").gameObject.SetActive(true);

                var popToShow = WidgetUtils.GetWidget<Transform>(m_ui, "popm").gameObject;

                var fadeIn = TweenAlpha.Begin(popToShow, 0.25f, 1f);
                fadeIn.from = 0;
                // Clearing onFinished keeps a hide callback added by the "27-02" branch from
                // running when this fade-in ends.
                fadeIn.onFinished.Clear();
                break;
            case "27-02":
                // Fades the popup to 0 over 0.25 seconds and deactivates it only in the finish
                // callback, so the fade stays visible.
                var popToHide =  WidgetUtils.GetWidget<Transform>(m_ui, "popm").gameObject;

                var fadeOut = TweenAlpha.Begin(popToHide, 0.25f, 0f);
                fadeOut.from = 1;
                fadeOut.onFinished.Clear();

                fadeOut.onFinished.Add(new EventDelegate(()=>{
                    WidgetUtils.GetWidget<Transform>(m_ui, "popm").gameObject.SetActive(false);
                }));
                break;
            default:
                break;
        }
    }
	/// <summary>
	/// Leaves the current screen. On a selection panel it closes the mediator with "11-95" when the
	/// hub is up or the caller is not "01-08", then restores the saved music. With fromSelf it goes
	/// back to the hub and marks the category's unlocked entries as seen. In placement mode it
	/// undoes the preview through btnNo.
	/// </summary>
	void onReturn(bool fromSelf = false)
	{
        AudioMgr.SharedInstance.PlayButtonCancelSE();
        // Sent on every exit path, before any branch.
        SendNotification("02-14");

        if (m_isNormal)
        {
		    if(m_ui.GetWidget<Transform>("MainUI").gameObject.activeSelf)
		    {
			    returnUI("11-95",true);
                // Restarts music only when the track stored in PlayerPrefs as last played differs
                // from the saved one.
                if (PlayerPrefs.GetString("LastPlayBGM") != m_buildVO.m_bgm)
                {
                    AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                }
		    }
		    else if(fromSelf)
		    {
                // Schedules RefreshMainPanel through "01-07" with a 0.1-second DelayActionInfo,
                // then calls processTurnBack right away.
                SendNotification("01-07", new DelayActionInfo(()=>
                    {
                        RefreshMainPanel();
                    }, 0.1f));

                processTurnBack();
                // Clears the category's new-item counter and adds every entry whose m_unlockLevel
                // is at or below the build level to m_oldItemId, skipping ids already present.
                // Example: at build level 2, corridors unlocking at 0, 2 and 3 mark the first two
                // as seen. Type 7 walks the map-item list like type 5.
                switch(m_currentBuildType)
                {
                    case 1:
                        m_buildVO.newcorridor = 0;
                        foreach(var itemm in m_pxHospital.AvailableCorridor)
                        {
                            if(itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                            {
                                m_buildVO.m_oldItemId.Add(itemm.m_id);
                            }
                        }
                        break;
                    case 2:
                        m_buildVO.newroad = 0;
                        foreach (var itemm in m_pxHospital.AvailableRoad)
                        {
                            if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                            {
                                m_buildVO.m_oldItemId.Add(itemm.m_id);
                            }
                        }
                        break;
                    case 3:
                        m_buildVO.newlawn = 0;
                        foreach (var itemm in m_pxHospital.AvailableLawn)
                        {
                            if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                            {
                                m_buildVO.m_oldItemId.Add(itemm.m_id);
                            }
                        }
                        break;
                    case 4:
                        m_buildVO.newgate = 0;
                        foreach (var itemm in m_pxHospital.AvailableGate)
                        {
                            if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                            {
                                m_buildVO.m_oldItemId.Add(itemm.m_id);
                            }
                        }
                        break;
                    case 5:
                        m_buildVO.newitem = 0;
                        foreach (var itemm in m_pxHospital.AvailableMapItem)
                        {
                            if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                            {
                                m_buildVO.m_oldItemId.Add(itemm.m_id);
                            }
                        }
                        break;
                    case 7:
                        m_buildVO.newitem = 0;
                        foreach (var itemm in m_pxHospital.AvailableMapItem)
                        {
                            if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                            {
                                m_buildVO.m_oldItemId.Add(itemm.m_id);
                            }
                        }
                        break;
                }


            }
            else
            {

                // Reached from delayBuild, which calls onReturn() with fromSelf false while a
                // category panel is up. The mediator therefore closes before placement mode opens.
                returnUI("11-95", true);
                if (PlayerPrefs.GetString("LastPlayBGM") != m_buildVO.m_bgm)
                {
                    AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                }
            }
        }
        else
        {
            // Placement mode: btnNo restores the saved tiles or decorations and reopens the panel.
            processTurnBack();
            btnNo();
        }
	}
	/// <summary>
	/// Sets up the view and hands initProxy the registered names of the proxies this mediator
	/// depends on, from hospital and sickroom data to statues and materials.
	/// </summary>
	public override void OnRegister()
	{
		initUI(false,true);
        initProxy(new string[] { "proxy_hospital",
                                    "proxy_sickroom",
                                    "proxy_save_data",
                                    "proxy_profile",
                                    "proxy_remote_config",
                                    "proxy_ad",
                                    "proxy_statue",
                                    "proxy_eastworld_mission",
                                });
    }

    /// <summary>
    /// Switches to placement mode for a tile or item type. It shows DownPanel with the wallet,
    /// previews the selection on the tile map, wires No and Yes, and prices the selection. Types 1
    /// to 4 preview and price at once. Type 5 starts with an empty placement list and a disabled
    /// Yes button that BuildItems enables. Types other than "1" to "5" only set up the shared
    /// widgets.
    /// </summary>
    void InShow(object o,string type)
	{
        // Placement mode: from here onReturn undoes the preview through btnNo instead of closing.
        m_isNormal = false;
        m_ui.GetWidget<UILabel>("price").color = Color.white;
        m_ui.GetWidget("txtCoin").SetValue(ChineseNumberConvert.ToNumber((long)m_pxProfile.PROFILE_VO.m_coin, 0));
        m_ui.GetWidget("txtGem").SetValue(ChineseNumberConvert.ToNumber((long)m_pxProfile.PROFILE_VO.getGemNum(false), 0));
        m_ui.GetPanel("DownPanel").gameObject.SetActive(true);
        m_ui.GetPanel("Main").gameObject.SetActive(false);
        // Yes is green and clickable by default; type 5 turns it gray and disables its collider
        // further down.
        m_ui.GetWidget<UISprite>("btnYes").color = new Color(25.0f / 255.0f, 212.0f / 255.0f, 65.0f / 255.0f);
        m_ui.GetWidget<Transform>("btnYes").GetComponent<BoxCollider2D>().enabled = true;
        // Remembered for btnNo, which restores tiles and reopens the panel based on this type.
        m_typeinshow = type;

        switch (type)
        {
            case "1":
                // Tile types send "no_item" with "02-13"; item types send a size string and
                // statues send "statue_item".
                SendNotification("02-13", null, "no_item");

                // Previews the chosen corridor by swapping tile 1 to the first image of its set.
                // The saved corridor is put back on refusal or No.
                m_pxHospital.TILE_MAP.ChangeTile(1, m_corridor.m_imageSet[0]);
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Add(new EventDelegate(() =>
                { btnNo(); }));
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Clear();
                // Yes: a zero price just reopens the panel. Otherwise an affordable choice is
                // charged, stored as m_buildVO.m_corridor and reported with "17-01". An
                // unaffordable one has its tile reverted and gets a message box with the cost.
                // Both paths then send "11-94" to reopen the tile panel.
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Add(new EventDelegate(() =>
                {
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    m_ui.GetComponent<Animator>().Play("Open");
                    SendNotification("02-14");
                    if (m_price == 0)
                    {
                        SendNotification("11-94", null, type);
                    }
                    else
                    {
                        if (m_canAfferd)
                        {
                            // m_isCoin picks the unit, and the charge uses the m_price computed
                            // when this screen opened.
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            m_pxProfile.SpendMoney( Cost);
                            m_buildVO.m_corridor = m_corridor.m_id;
                            SendNotification("17-01", new EventsInfo("SetMapGarnish", m_buildVO.m_corridor + m_price));
                        }
                        else
                        {
                            m_pxHospital.TILE_MAP.ChangeTile(1, m_buildVO.GetCorridorById(m_buildVO.m_corridor).m_imageSet[0]);
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_wfjs"), Cost.ToString()), null, null,false));
                        }
                        SendNotification("11-94", null, type);
                    }
                }));
                m_ui.GetWidget<UILabel>("name").text = m_corridor.m_displayName;
                // Pricing: equal coin and gem costs (for example both 0) show the text_352 label
                // and set no price fields; otherwise a positive coin cost wins over a gem cost. A
                // cost above the wallet turns the label red and m_canAfferd false. Example: 500
                // coins against 300 held gives red, m_price 500, and Yes then reverts.
                if (m_corridor.m_coinCost == m_corridor.m_gemCost)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
                }
                else if (m_corridor.m_coinCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_corridor.m_coinCost, 0);
                    // Affordable when the cost is at or below the profile's coins, so exactly
                    // enough counts as affordable.
                    if (m_corridor.m_coinCost <= m_pxProfile.PROFILE_VO.m_coin)
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = true;
                    m_price = m_corridor.m_coinCost;
                }
                else if (m_corridor.m_gemCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "can";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_corridor.m_gemCost, 0);
                    // Gems are read with getGemNum(false), the same call the wallet label uses, so
                    // the check matches what is shown.
                    if (m_corridor.m_gemCost <= m_pxProfile.PROFILE_VO.getGemNum(false))
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = false;
                    m_price = m_corridor.m_gemCost;
                }
          
                break;
		// Road uses tiles 2 and 3, taking images 0 and 1 of the road's set; the revert and No
		// paths restore both from the saved road.
		case "2":
                SendNotification("02-13", null, "no_item");
                m_pxHospital.TILE_MAP.ChangeTile(2,m_rode.m_imageSet[0]);
                m_pxHospital.TILE_MAP.ChangeTile(3,m_rode.m_imageSet[1]);
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Add(new EventDelegate(() =>
                { btnNo(); }));
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Add(new EventDelegate(() =>
                {
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    m_ui.GetComponent<Animator>().Play("Open");
                    SendNotification("02-14");
                    if (m_price == 0)
                    {
                        SendNotification("11-94", null, type);
                    }
                    else
                    {
                        if (m_canAfferd)
                        {
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            m_pxProfile.SpendMoney( Cost);
                            m_buildVO.m_road = m_rode.m_id;
                            SendNotification("17-01", new EventsInfo("SetMapGarnish", m_buildVO.m_road + m_price));
                        }
                        else
                        {
                            m_pxHospital.TILE_MAP.ChangeTile(2, m_buildVO.GetRoadById(m_buildVO.m_road).m_imageSet[0]);
                            m_pxHospital.TILE_MAP.ChangeTile(3, m_buildVO.GetRoadById(m_buildVO.m_road).m_imageSet[1]);
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_wfjs"), Cost.ToString()), null, null,false));
                        }
                        SendNotification("11-94", null, type);
                    }
                }));
                m_ui.GetWidget<UILabel>("name").text = m_rode.m_displayName;
                // Same pricing rules as the corridor case, applied to the road's costs.
                if (m_rode.m_coinCost == m_rode.m_gemCost)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
                }
                else if (m_rode.m_coinCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_rode.m_coinCost, 0);

                    if (m_rode.m_coinCost <= m_pxProfile.PROFILE_VO.m_coin)
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = true;
                    m_price = m_rode.m_coinCost;
                }
                else if (m_rode.m_gemCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "can";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_rode.m_gemCost, 0);
                    if (m_rode.m_gemCost <= m_pxProfile.PROFILE_VO.getGemNum(false))
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = false;
                    m_price = m_rode.m_gemCost;
                }
                break;
            // Lawn previews ten tiles. Image indices 0 to 9 go to tile ids 4, 5, 7, 6, 8, 9, 13,
            // 11, 10, 12 in that order, and the revert and No paths keep exactly this pairing.
            case "3":
                SendNotification("02-13", null, "no_item");
                m_pxHospital.TILE_MAP.ChangeTile(4,m_lawn.m_imageSet[0]);
                m_pxHospital.TILE_MAP.ChangeTile(5,m_lawn.m_imageSet[1]);
                m_pxHospital.TILE_MAP.ChangeTile(7,m_lawn.m_imageSet[2]);
                m_pxHospital.TILE_MAP.ChangeTile(6,m_lawn.m_imageSet[3]);
                m_pxHospital.TILE_MAP.ChangeTile(8,m_lawn.m_imageSet[4]);
                m_pxHospital.TILE_MAP.ChangeTile(9,m_lawn.m_imageSet[5]);
                m_pxHospital.TILE_MAP.ChangeTile(13,m_lawn.m_imageSet[6]);
                m_pxHospital.TILE_MAP.ChangeTile(11,m_lawn.m_imageSet[7]);
                m_pxHospital.TILE_MAP.ChangeTile(10,m_lawn.m_imageSet[8]);
                m_pxHospital.TILE_MAP.ChangeTile(12,m_lawn.m_imageSet[9]);

                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Add(new EventDelegate(() =>
                { btnNo(); }));
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Add(new EventDelegate(() =>
                {
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    m_ui.GetComponent<Animator>().Play("Open");
                    SendNotification("02-14");
                    if (m_price == 0)
                    {
                        SendNotification("11-94", null, type);
                    }
                    else
                    {
                        if (m_canAfferd)
                        {
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            m_pxProfile.SpendMoney(Cost);
                            m_buildVO.m_lawn = m_lawn.m_id;
                            // On purchase the lawn also resets lawnDensity to 0.2 and regrows
                            // grass from images 0 and 1 of the saved lawn, which the tile preview
                            // alone does not do.
                            m_buildVO.lawnDensity = 0.2f;
                            m_pxHospital.TILE_MAP.ChangeGrass(
                                m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[0],
                                m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[1],
                                m_buildVO.lawnDensity);
                            SendNotification("17-01", new EventsInfo("SetMapGarnish", m_buildVO.m_lawn + m_price));
                        }
                        else
                        {
                            m_pxHospital.TILE_MAP.ChangeTile(4, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[0]);
                            m_pxHospital.TILE_MAP.ChangeTile(5, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[1]);
                            m_pxHospital.TILE_MAP.ChangeTile(7, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[2]);
                            m_pxHospital.TILE_MAP.ChangeTile(6, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[3]);
                            m_pxHospital.TILE_MAP.ChangeTile(8, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[4]);
                            m_pxHospital.TILE_MAP.ChangeTile(9, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[5]);
                            m_pxHospital.TILE_MAP.ChangeTile(13, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[6]);
                            m_pxHospital.TILE_MAP.ChangeTile(11, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[7]);
                            m_pxHospital.TILE_MAP.ChangeTile(10, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[8]);
                            m_pxHospital.TILE_MAP.ChangeTile(12, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[9]);
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_wfjs"), Cost.ToString()), null, null,false));
                        }
                        SendNotification("11-94", null, type);
                    }
                    
                }));
                m_ui.GetWidget<UILabel>("name").text = m_lawn.m_displayName;
                // Same pricing rules as the corridor case, applied to the lawn's costs.
                if (m_lawn.m_coinCost == m_lawn.m_gemCost)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
                }
                else if (m_lawn.m_coinCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_lawn.m_coinCost, 0);

                    if (m_lawn.m_coinCost <= m_pxProfile.PROFILE_VO.m_coin)
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = true;
                    m_price = m_lawn.m_coinCost;
                }
                else if (m_lawn.m_gemCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "can";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_lawn.m_gemCost, 0);
                    if (m_lawn.m_gemCost <= m_pxProfile.PROFILE_VO.getGemNum(false))
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = false;
                    m_price = m_lawn.m_gemCost;
                }
                break;
            case "4":
                SendNotification("02-13", null, "no_item");
                // Gate swaps a prefab instead of tiles; the saved gate's prefab is restored on
                // refusal or No.
                m_pxHospital.TILE_MAP.ChangeGate(m_gate.m_prefabName);
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Add(new EventDelegate(() =>
                { btnNo(); }));
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Add(new EventDelegate(() =>
                {
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    m_ui.GetComponent<Animator>().Play("Open");
                    SendNotification("02-14");
                    if (m_price == 0)
                    {
                        SendNotification("11-94", null, type);
                    }
                    else
                    {

                        if (m_canAfferd)
                        {
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            m_pxProfile.SpendMoney(Cost);
                            m_buildVO.m_gate = m_gate.m_id;
                            SendNotification("17-01", new EventsInfo("SetMapGarnish", m_buildVO.m_gate + m_price));
                        }
                        else
                        {
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_wfjs"), Cost.ToString()), null, null,false));
                            m_pxHospital.TILE_MAP.ChangeGate(m_buildVO.GetGateById(m_buildVO.m_gate).m_prefabName);
                        }
                        SendNotification("11-94", null, type);
                    }
                }));
                m_ui.GetWidget<UILabel>("name").text = m_gate.m_displayName;
                // Same pricing rules as the corridor case, applied to the gate's costs.
                if (m_gate.m_coinCost == m_gate.m_gemCost)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
                }
                else if (m_gate.m_coinCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_gate.m_coinCost, 0);

                    if (m_gate.m_coinCost <= m_pxProfile.PROFILE_VO.m_coin)
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = true;
                    m_price = m_gate.m_coinCost;
                }
                else if (m_gate.m_gemCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "can";
                    m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(m_gate.m_gemCost, 0);
                    if (m_gate.m_gemCost <= m_pxProfile.PROFILE_VO.getGemNum(false))
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.white;
                        m_canAfferd = true;
                    }
                    else
                    {
                        m_ui.GetWidget<UILabel>("price").color = Color.red;
                        m_canAfferd = false;
                    }
                    m_isCoin = false;
                    m_price = m_gate.m_gemCost;
                }
               
                break;
            case "5":
                // Item placement: the size tab picks the mode string sent with "02-13", and a size
                // other than 1, 2 or 5 sends none.
                if(m_sizeType == 1)
                    SendNotification("02-13", null, "1x1_item");
                else if(m_sizeType == 2)
                    SendNotification("02-13", null, "2x2_item");
                else if(m_sizeType == 5)
                    SendNotification("02-13", null, "5x5_item");
                // A fresh list per session, so No or a refusal rolls back only this session's
                // cells.
                m_gtidItemList = new List<GridItemVO>();
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Add(new EventDelegate(() =>
                { btnNo(); }));
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Clear();
                // Yes for items sends "11-94" first, then settles. A zero price saves only when
                // the first placement's name is "NULL". An affordable paid session saves all
                // placements, fires two "22-01" mission triggers (placement count, then one for
                // this item id) and adopts the item's music if it has any. Unaffordable sessions
                // write each cell's previous prefab back.
                m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Add(new EventDelegate(() =>
                {
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    SendNotification("11-94", null, type);
                    m_ui.GetComponent<Animator>().Play("Open");
                    SendNotification("02-14");
                    if (m_price == 0)
                    {
                        // m_gtidItemList[0] exists here because Yes stays disabled until
                        // BuildItems records a placement.
                        if (m_gtidItemList[0].name == "NULL")
                        {
                            m_buildVO.AddItemLis(m_gtidItemList);
                            SendNotification("17-01", new EventsInfo("SetMapGarnish", m_gtidItemList[0].name + m_price));
                            // Counts saved items named "Concert". When none are left, the saved
                            // track becomes "Haywire", is stored in PlayerPrefs as LastPlayBGM,
                            // plays, and is reported with "17-01".
                            int concertCount = 0;
                            foreach (var item in m_buildVO.m_item)
                            {
                                if (item.name == "Concert")
                                {
                                    concertCount++;
                                }
                            }
                            if (concertCount == 0)
                            {
                                m_buildVO.m_bgm = "Haywire";
                                PlayerPrefs.SetString("LastPlayBGM", m_buildVO.m_bgm);
                                AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                                SendNotification("17-01", new EventsInfo("ChangeMusic", m_buildVO.m_bgm));
                            }
                        }

         
                    }
                    else
			        {
                        if (m_canAfferd)
                        {
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            m_pxProfile.SpendMoney(Cost);
                            m_buildVO.AddItemLis(m_gtidItemList);
                            SendNotification("22-01", new MissionTriggerVO(23, m_gtidItemList.Count));
                            SendNotification("22-01", new MissionTriggerVO(24, 1, m_currentBuildItem.m_id));
                            SendNotification("17-01", new EventsInfo("SetMapGarnish", m_gtidItemList[0].name + m_price));
					        // Stores the item's track as the saved music without playing it; the
					        // PlayMusic call after both branches plays it.
					        if (m_currentBuildItem.m_music != null)
					        {
                                m_buildVO.m_bgm = m_currentBuildItem.m_music;
                                PlayerPrefs.SetString("LastPlayBGM", m_buildVO.m_bgm);
                                SendNotification("17-01", new EventsInfo("ChangeMusic", m_buildVO.m_bgm));
					        }
                            int concertCount = 0;
                            foreach(var item in m_buildVO.m_item)
                            {
                                if(item.name == "Concert")
                                {
                                    concertCount++;
                                }
                            }
                            if(concertCount == 0)
                            {
                                m_buildVO.m_bgm = "Haywire";
                                PlayerPrefs.SetString("LastPlayBGM", m_buildVO.m_bgm);
                                AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                                SendNotification("17-01", new EventsInfo("ChangeMusic", m_buildVO.m_bgm));
                            }
			            }
			            else
			            {
                            // Undoes each placement by writing back the prefab recorded as prename
                            // for that cell.
                            foreach (var itemm in m_gtidItemList)
                            {
                                m_pxHospital.TILE_MAP.SetDecoration(itemm.x, itemm.y, itemm.prename);
                            }
                            Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_wfjs"), Cost.ToString()), null, null,false));
                        }
                        // Plays the saved track on both paid outcomes, replacing any preview track
                        // BuildItems started.
                        AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
			        }
                }));

                // Yes starts gray and unclickable until the first placement. The name reads
                // "<name>x0" and the price "0", with the gem icon only for gem items not yet
                // unlocked with gems.
                m_ui.GetWidget<UISprite>("btnYes").color = Color.gray;
                m_ui.GetWidget<Transform>("btnYes").GetComponent<BoxCollider2D>().enabled = false;
                m_ui.GetWidget<UILabel>("name").text = m_currentBuildItem.m_displayName + "x0";
                if (m_currentBuildItem.m_coinCost == 0 && m_currentBuildItem.m_gemCost == 0)
                {
                    m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                }
                else if(m_currentBuildItem.m_gemCost > 0 && !m_buildVO.m_itemNeedCan.Contains(m_currentBuildItem.m_id)) 
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "can";
                    m_ui.GetWidget<UILabel>("price").text = 0+"";
                }
                else if(m_currentBuildItem.m_coinCost > 0)
                {
                    m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
                    m_ui.GetWidget<UILabel>("price").text = 0 + "";
                }

		        break;
            default:
                break;
        }
	}

	/// <summary>
	/// Cancels placement. It reopens the panel for m_typeinshow through "11-94", then restores the
	/// saved look for that type. Tiles come from the saved ids in m_buildVO. For types 5 and 7,
	/// each pending cell gets its recorded previous prefab back and the saved track resumes.
	/// </summary>
	void btnNo()
	{
        AudioMgr.SharedInstance.PlayButtonCancelSE();
        SendNotification("11-94", null, m_typeinshow);
		m_ui.GetComponent<Animator>().Play("Open");
        SendNotification("02-14");
        switch (m_typeinshow)
        {
            case "1":
                m_pxHospital.TILE_MAP.ChangeTile(1, m_buildVO.GetCorridorById(m_buildVO.m_corridor).m_imageSet[0]);
                break;
            case "2":
                m_pxHospital.TILE_MAP.ChangeTile(2, m_buildVO.GetRoadById(m_buildVO.m_road).m_imageSet[0]);
                m_pxHospital.TILE_MAP.ChangeTile(3, m_buildVO.GetRoadById(m_buildVO.m_road).m_imageSet[1]);

                break;
            case "3":
                m_pxHospital.TILE_MAP.ChangeTile(4, m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[0]);
			    m_pxHospital.TILE_MAP.ChangeTile(5,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[1]);
			    m_pxHospital.TILE_MAP.ChangeTile(7,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[2]);
			    m_pxHospital.TILE_MAP.ChangeTile(6,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[3]);
			    m_pxHospital.TILE_MAP.ChangeTile(8,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[4]);
			    m_pxHospital.TILE_MAP.ChangeTile(9,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[5]);
			    m_pxHospital.TILE_MAP.ChangeTile(13,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[6]);
			    m_pxHospital.TILE_MAP.ChangeTile(11,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[7]);
			    m_pxHospital.TILE_MAP.ChangeTile(10,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[8]);
                m_pxHospital.TILE_MAP.ChangeTile(12,m_buildVO.GetLawnById(m_buildVO.m_lawn).m_imageSet[9]);
                break;
            case "4":
                m_pxHospital.TILE_MAP.ChangeGate(m_buildVO.GetGateById(m_buildVO.m_gate).m_prefabName);
                break;
            case "5":
            case "7":
                // Works on the list of the session that set m_typeinshow; an empty list restores
                // nothing.
                foreach (var itemm in m_gtidItemList)
                {
                    m_pxHospital.TILE_MAP.SetDecoration(itemm.x, itemm.y, itemm.prename);
                }
                AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                break;
        }
	}

    /// <summary>
    /// Adds one pending placement on the tapped cell and reprices the session. A cell already
    /// showing the current prefab is ignored, so tapping it again does not count twice. Each new
    /// cell is recorded with its old prefab and previewed with the new one. The total is the unit
    /// price times m_buildItemNum, with the unit price scaled by a remote "Discount&lt;id&gt;"
    /// percentage when one is set.
    /// </summary>
    void BuildItems(ItemOnGrid iog)
    {
        if (iog.m_decoPrefabName != m_currentBuildItem.m_prefabName)
        {
            m_buildItemNum++;
        }
        else
        {
            return;
        }
        AudioMgr.SharedInstance.PlayButtonClickSE();
        m_gtidItemList.Add(new GridItemVO(iog.m_staticItemVO.m_x, iog.m_staticItemVO.m_y, m_currentBuildItem.m_prefabName, iog.m_decoPrefabName));
        // A null prefab name clears the cell instead of building a DecorationVO.
        if (m_currentBuildItem.m_prefabName == null)
            m_pxHospital.TILE_MAP.ChangeDecoration(iog, null);
        else
            m_pxHospital.TILE_MAP.ChangeDecoration(iog, new DecorationVO(iog.m_staticItemVO.m_height, iog.m_staticItemVO.m_width, m_currentBuildItem.m_prefabName, false));
    
        m_ui.GetWidget<UILabel>("name").text = m_currentBuildItem.m_displayName + "x" + m_buildItemNum;
        // Equal coin and gem costs show the text_352 label and leave the price fields as they
        // were.
        if (m_currentBuildItem.m_coinCost == m_currentBuildItem.m_gemCost)
        {
            m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
            m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
        }
        else if (m_currentBuildItem.m_coinCost > 0)
        {
            // -99 is the default returned when no discount entry exists; any other value is a
            // percentage applied before multiplying. Example: coin cost 250 with Discount 80 gives
            // (int)(250 * 0.8) = 200 per cell, so three cells cost 600 and are affordable only
            // with 600 coins or more.
            int discountValue = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + m_currentBuildItem.m_id, -99);
            int coin = m_currentBuildItem.m_coinCost;
            if (discountValue != -99)
            {
                coin = (int)(coin * ((float)discountValue / 100f));
            }
            m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
            m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(coin * m_buildItemNum, 0);
            if (coin * m_buildItemNum <= m_pxProfile.PROFILE_VO.m_coin)
            {
                m_ui.GetWidget<UILabel>("price").color = Color.white;
                m_canAfferd = true;
            }
            else
            {
                m_ui.GetWidget<UILabel>("price").color = Color.red;
                m_canAfferd = false;
            }
            m_isCoin = true;
            m_price = coin * m_buildItemNum;
        }
        else if (m_currentBuildItem.m_gemCost > 0)
        {
            // Gem items use the same discount and per-cell multiplication. The (int) cast
            // truncates, so 7 gems at 50 percent becomes 3 per cell.
            int discountValue = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + m_currentBuildItem.m_id, -99);
            int gem = m_currentBuildItem.m_gemCost;
            if (discountValue != -99)
            {
                gem = (int)(gem * ((float)discountValue / 100f));
            }
            m_ui.GetWidget<UISprite>("icon").spriteName = "can";
            m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(gem * m_buildItemNum, 0);
            if (gem * m_buildItemNum <= m_pxProfile.PROFILE_VO.getGemNum(false))
            {
                m_ui.GetWidget<UILabel>("price").color = Color.white;
                m_canAfferd = true;
            }
            else
            {
                m_ui.GetWidget<UILabel>("price").color = Color.red;
                m_canAfferd = false;
            }
            m_isCoin = false;
            m_price = gem * m_buildItemNum;
        }

        // Any new placement enables Yes, which the session opened disabled.
        m_ui.GetWidget<UISprite>("btnYes").color = new Color(25.0f / 255.0f, 212.0f / 255.0f, 65.0f / 255.0f);
        m_ui.GetWidget<Transform>("btnYes").GetComponent<BoxCollider2D>().enabled = true;
        // Previews the item's own track while placing, or keeps the saved track for items without
        // one.
        if(m_currentBuildItem.m_music != null)
        {
            AudioMgr.SharedInstance.PlayMusic(m_currentBuildItem.m_music);
        }
        else
        {
            AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
        }
    }

    /// <summary>
    /// Shows the category hub. It wires the six category buttons, reloads m_buildVO and m_level
    /// from the save, draws star progress toward the next build level with a level-up button, and
    /// updates the six new-item badges.
    /// </summary>
    void RefreshMainPanel()
    {
        SetUIType("MainUI");

        // BuildArea1 to BuildArea4 open the tile panel for types 1 to 4, BuildArea5 the item
        // panel, and BuildArea6 the statue list as type 7. All of them load fully, without isHalf.
        m_ui.GetWidget<UIEventTrigger>("BuildArea1").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BuildArea1").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildType = 1;
            RefreshReplaceableGarnishPanel();
        }));
        m_ui.GetWidget<UIEventTrigger>("BuildArea2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BuildArea2").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildType = 2;
            RefreshReplaceableGarnishPanel();
        }));
        m_ui.GetWidget<UIEventTrigger>("BuildArea3").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BuildArea3").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildType = 3;
            RefreshReplaceableGarnishPanel();
        }));
        m_ui.GetWidget<UIEventTrigger>("BuildArea4").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BuildArea4").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildType = 4;
            RefreshReplaceableGarnishPanel();
        }));
        m_ui.GetWidget<UIEventTrigger>("BuildArea5").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BuildArea5").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildType = 5;
            RefreshItemGarnishPanel();
        }));

        m_ui.GetWidget<UIEventTrigger>("BuildArea6").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BuildArea6").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildType = 7;
            RefreshStatueUI();
        }));

        // Progress is the sum of the stars of every sickroom in the status list.
        int totalStar = 0;
        foreach (SickroomStatusVO sr in m_pxSickroom.SICKROOM_STATUS_LIST)
        {
            totalStar += m_pxSickroom.GetSickroomStar(sr.m_id);
        }

        m_buildVO = m_pxSave.m_allSavedata.m_buildVO;
        m_level = m_buildVO.m_buildLevel;
        // Stars needed for the next level are 10, 30, 50, 80 and 110 for levels 0 to 4. The button
        // is enabled only below lvAllMax, so it raises the level to at most 4. Example: level 2
        // with 55 stars shows "55/50" and an enabled button, while level 4 never enables it.
        int lvAllMax = 4;
        int numToNext = 0;
        if (m_level == 0)
        {
            numToNext = 10;
        }
        else if (m_level == 1)
        {
            numToNext = 30;
        }
        else if (m_level == 2)
        {
            numToNext = 50;
        }
        else if (m_level == 3)
        {
            numToNext = 80;
        }
        else if (m_level == 4)
        {
            numToNext = 110;
        }
        m_ui.GetWidget<Transform>("Level").gameObject.SetActive(true);
        // Levels are stored from 0 and shown from 1.
        m_ui.GetWidget("Level").SetValue(string.Format(Localization.Get("leo_343"), m_level + 1));
        m_ui.GetWidget("StarBarNum").SetValue(totalStar + "/" + numToNext);
        m_ui.GetWidget<UISlider>("StarBar").value = (float)totalStar / (float)numToNext;
        if (totalStar >= numToNext && lvAllMax > m_level)
        {
            m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnLevel").enabled = true;
            m_ui.GetWidget<UIButton>("btnLevel").state = UIButtonColor.State.Normal;
            m_ui.GetWidget<UIButton>("btnLevel").onClick.Clear();
            m_ui.GetWidget<UIButton>("btnLevel").onClick.Add(new EventDelegate(() =>
            {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                // Raises the level in the saved data, recomputes red points and redraws the hub
                // after 0.1 seconds through "01-07".
                m_pxSave.m_allSavedata.m_buildVO.m_buildLevel += 1;
                m_buildVO.refreshRedPointNum();
                SendNotification("01-07", new DelayActionInfo(()=>
                {
                    RefreshMainPanel();
                }, 0.1f));
            }));
        }
        else
        {
            m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnLevel").enabled = false;
            m_ui.GetWidget<UIButton>("btnLevel").state = UIButtonColor.State.Disabled;
        }

        m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_zx"));

        // Recomputes the new-item counters before the badges read them; a badge sprite shows only
        // when its count is nonzero.
        m_buildVO.refreshRedPointNum();

        m_ui.GetWidget("redpoint1").SetValue(m_buildVO.newcorridor.ToString());
        m_ui.GetWidget<Transform>("Sprite1").gameObject.SetActive(m_buildVO.newcorridor != 0);

        m_ui.GetWidget("redpoint2").SetValue(m_buildVO.newroad.ToString());
        m_ui.GetWidget<Transform>("Sprite2").gameObject.SetActive(m_buildVO.newroad != 0);

        m_ui.GetWidget("redpoint3").SetValue(m_buildVO.newlawn.ToString());
        m_ui.GetWidget<Transform>("Sprite3").gameObject.SetActive(m_buildVO.newlawn != 0);

        m_ui.GetWidget("redpoint4").SetValue(m_buildVO.newgate.ToString());
        m_ui.GetWidget<Transform>("Sprite4").gameObject.SetActive(m_buildVO.newgate != 0);

        m_ui.GetWidget("redpoint5").SetValue(m_buildVO.newitem.ToString());
        m_ui.GetWidget<Transform>("Sprite5").gameObject.SetActive(m_buildVO.newitem != 0);
        m_ui.GetWidget("redpoint6").SetValue(m_buildVO.newsn.ToString());
       m_ui.GetWidget<Transform>("Sprite6").gameObject.SetActive(m_buildVO.newsn != 0);
    }

    /// <summary>
    /// Shows the tile panel for types 1 to 4. With isHalf, used when "11-94" reopens the panel
    /// after placement, it keeps the loaded cells and refreshes their saved marker through SetNew
    /// (SetNew2 for gates). It then enables btnBuild only when the selection differs from the saved
    /// id and returns. Otherwise it rewires Back and Build and reloads the scroll view.
    /// </summary>
    void RefreshReplaceableGarnishPanel(bool isHalf = false)
    {
        SetUIType("Type1UI");

        m_ui.GetWidget("Level").SetEnable(false);

        switch (m_currentBuildType)
        {
            case 1:
                m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_zdb"));
                break;
            case 2:
                m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_zdl"));
                break;
            case 3:
                m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_zcp"));
                break;
            case 4:
                m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_zdm"));
                break;
            case 7:
                m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_jgjz"));
                break;
        }

        if (isHalf)
        {
            switch (m_currentBuildType)
            {
                case 1:
                    foreach(var go in m_currentItemList)
                    {
                        go.GetComponent<BuildItem>().SetNew(m_buildVO.m_corridor);
                    }
                    if (m_corridor.m_id == m_buildVO.m_corridor)
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                    }
                    else
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                    }
                    break;
                case 2:
                    foreach (var go in m_currentItemList)
                    {
                        go.GetComponent<BuildItem>().SetNew(m_buildVO.m_road);
                    }
                    if (m_rode.m_id == m_buildVO.m_road)
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                    }
                    else
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                    }
                    break;
                case 3:
                    foreach (var go in m_currentItemList)
                    {
                        go.GetComponent<BuildItem>().SetNew(m_buildVO.m_lawn);
                    }
                    if (m_lawn.m_id == m_buildVO.m_lawn)
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                    }
                    else
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                    }
                    break;
                case 4:
                    foreach (var go in m_currentItemList)
                    {
                        go.GetComponent<BuildItem>().SetNew2(m_buildVO.m_gate);
                    }
                    if (m_gate.m_id == m_buildVO.m_gate)
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                    }
                    else
                    {
                        m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                        m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                    }
                    break;
            }
            return;
        }
        // Cleared before Load; onSetIcon also clears it at index 0.
        m_currentItemList.Clear();
        m_ui.GetWidget<UIButton>("btnBack").onClick.Clear();
        // Back marks the category's unlocked entries as seen, as onReturn(true) does, then returns
        // to the hub.
        m_ui.GetWidget<UIButton>("btnBack").onClick.Add(new EventDelegate(() =>
        {
            switch (m_currentBuildType)
            {
                case 1:
                    m_buildVO.newcorridor = 0;
                    foreach (var itemm in m_pxHospital.AvailableCorridor)
                    {
                        if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                        {
                            m_buildVO.m_oldItemId.Add(itemm.m_id);
                        }
                    }
                    break;
                case 2:
                    m_buildVO.newroad = 0;
                    foreach (var itemm in m_pxHospital.AvailableRoad)
                    {
                        if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                        {
                            m_buildVO.m_oldItemId.Add(itemm.m_id);
                        }
                    }
                    break;
                case 3:
                    m_buildVO.newlawn = 0;
                    foreach (var itemm in m_pxHospital.AvailableLawn)
                    {
                        if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                        {
                            m_buildVO.m_oldItemId.Add(itemm.m_id);
                        }
                    }
                    break;
                case 4:
                    m_buildVO.newgate = 0;
                    foreach (var itemm in m_pxHospital.AvailableGate)
                    {
                        if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                        {
                            m_buildVO.m_oldItemId.Add(itemm.m_id);
                        }
                    }
                    break;
            }
            AudioMgr.SharedInstance.PlayButtonCancelSE();
            RefreshMainPanel();
        }));
        m_ui.GetWidget<UIButton>("btnBuild").onClick.Clear();
        m_ui.GetWidget<UIButton>("btnBuild").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();

            // The coroutine is hosted by GameFacade.Instance; delayBuild then closes this UI and
            // opens placement.
            GameFacade.Instance.StartCoroutine(delayBuild());
        }));
        // The cell count follows the available list for the type, and onSetIcon fills each cell by
        // index.
        LScrollView ls = m_ui.GetWidget<LScrollView>("Scroll View");
        switch (m_currentBuildType)
        {
            case 1:
                ls.Load(m_pxHospital.AvailableCorridor.Count, onSetIcon);
                break;
            case 2:
                ls.Load(m_pxHospital.AvailableRoad.Count, onSetIcon);
                break;
            case 3:
                ls.Load(m_pxHospital.AvailableLawn.Count, onSetIcon);
                break;
            case 4:
                ls.Load(m_pxHospital.AvailableGate.Count, onSetIcon);
                break;

        }
    }
    /// <summary>
    /// Closes the panel with onReturn, waits 0.15 seconds and sends "11-96" with the selection and
    /// its type string; this mediator handles that by entering placement mode. Tile types do
    /// nothing while their selection is null, and type 7 always proceeds.
    /// </summary>
    IEnumerator delayBuild()
    {
        if (m_currentBuildType == 1)
        {
            if (m_corridor != null)
            {
                onReturn();
                yield return new WaitForSeconds(0.15f);
                SendNotification("11-96", m_corridor, "1");
            }
        }
        else if (m_currentBuildType == 2)
        {
            if (m_rode != null)
            {
                onReturn();
                yield return new WaitForSeconds(0.15f);
                SendNotification("11-96", m_rode, "2");
            }
        }
        else if (m_currentBuildType == 3)
        {
            if (m_lawn != null)
            {
                onReturn();
                yield return new WaitForSeconds(0.15f);
                SendNotification("11-96", m_lawn, "3");
            }
        }
        else if (m_currentBuildType == 4)
        {
            if (m_gate != null)
            {
                onReturn();
                yield return new WaitForSeconds(0.15f);
                SendNotification("11-96", m_gate, "4");
            }
        }
        else if (m_currentBuildType == 7)
        {
            onReturn();
            yield return new WaitForSeconds(0.15f);
            SendNotification("11-96", m_gate, "7");
        }
    }
    /// <summary>
    /// Shows the item panel. With isHalf only the sub-UI, level and title are reset and the loaded
    /// list stays; otherwise Back, Build and the three size tabs are rewired and the small size is
    /// loaded.
    /// </summary>
    void RefreshItemGarnishPanel(bool isHalf = false)
    {
        SetUIType("Type2UI");
        m_ui.GetWidget("Level").SetEnable(false);
        m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_zsw"));
        if (isHalf)
        {
            return;
        }

        UIButton btn1 = m_ui.GetWidget<UIButton>("btnBack2");
        btn1.onClick.Clear();
        btn1.onClick.Add(new EventDelegate(() =>
        {
            // Back from type 5 marks unlocked map items as seen before returning to the hub; type
            // 7 does nothing extra.
            AudioMgr.SharedInstance.PlayButtonCancelSE();
            switch(m_currentBuildType)
            {
                case 5:
                    m_buildVO.newitem = 0;
                    foreach (var itemm in m_pxHospital.AvailableMapItem)
                    {
                        if (itemm.m_unlockLevel <= m_buildVO.m_buildLevel && !m_buildVO.m_oldItemId.Contains(itemm.m_id))
                        {
                            m_buildVO.m_oldItemId.Add(itemm.m_id);
                        }
                    }
                    break;
                case 7:
                    break;
            }
            RefreshMainPanel();
        }));

        UIButton btn2 = m_ui.GetWidget<UIButton>("btnBuild2");
        btn2.onClick.Clear();
        // Build enters placement for an item that is already gem-unlocked, or whose gem cost is 0
        // or less but not -1, resetting count and price first. A positive gem cost opens a confirm
        // box at the discounted price. A cost of -1 only shows the lzl_fl2 message.
        btn2.onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();

            if (m_currentBuildType == 5)
            {
                if (m_currentBuildItem != null)
                {
                    // Example: gemCost 0 or -5 goes straight to placement; gemCost 40 needs the
                    // confirm step unless its id is already in m_itemNeedCan; -1 never places from
                    // here.
                    if(m_buildVO.m_itemNeedCan.Contains(m_currentBuildItem.m_id) || (m_currentBuildItem.m_gemCost <= 0 && m_currentBuildItem.m_gemCost != -1))
                    {
                        onReturn();
                        // Reset so BuildItems counts and prices this session from zero.
                        m_buildItemNum = 0;
                        m_price = 0;
                        SendNotification("11-96", m_currentBuildItem, "5");
                    }
                    else
                    {
                        // Discount as a percentage, or -99 when absent. Example: gemCost 50 with
                        // Discount 60 gives (int)(50 * 0.6) = 30 gems, both shown and checked.
                        int discountValue = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + m_currentBuildItem.m_id, -99);
                        Price gemPrice = new Price(m_currentBuildItem.m_gemCost, Price.PriceType.GEM);
                        if(discountValue != -99)
                        {
                            gemPrice = new Price((int)(m_currentBuildItem.m_gemCost * ((float)discountValue / 100f)),Price.PriceType.GEM);
                        }
                        if (m_currentBuildItem.m_gemCost != -1)
                        {
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"),
                                    string.Format(
                                    Localization.Get("text_90"), gemPrice.ToString()
                                    ),
                                    () =>
                                    {
                                        // On confirm the discounted price is checked against gems.
                                        // If it fits, an item with music triggers an unlock dialog
                                        // through "07-02" and the id joins m_itemNeedCan. Hospital
                                        // static data is then rebuilt, a "17-01" event is sent,
                                        // the discounted price is spent and refreshItem redraws
                                        // the price.
                                        if (gemPrice._value <= m_pxProfile.PROFILE_VO.getGemNum(false))
                                        {
                                            if (m_currentBuildItem.m_music != null)
                                            {
                                                
                                                RewardVO rv = new RewardVO();
                                                rv.m_rewardType = RewardType.UNLOCK_DIALOG;
                                                rv.m_target = (LabelString)string.Format(Localization.Get("lzl_music3"),m_currentBuildItem.m_displayName);
                                                SendNotification("07-02", new RewardVO[] { rv },"bgm");
                                            }
                                            
                                            m_buildVO.m_itemNeedCan.Add(m_currentBuildItem.m_id);
                                            m_pxHospital.BuildStaticData(true);
                                            SendNotification("17-01", new EventsInfo("UseGem=>BuyGarnish", m_currentBuildItem.m_id, m_currentBuildItem.m_gemCost));
                                            Price chargePrice = new Price(m_currentBuildItem.m_gemCost, Price.PriceType.GEM);
                                            if (discountValue != -99)
                                            {
                                                chargePrice = new Price((int)(m_currentBuildItem.m_gemCost * ((float)discountValue / 100f)), Price.PriceType.GEM);
                                            }
                                            m_pxProfile.SpendMoney(chargePrice);
                                            refreshItem();
                                        }
                                        else
                                        {
                                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(
                                                Localization.Get("lzl_wfjs"), gemPrice.ToString()), null, null,false));
                                        }
                                    },
                                    () =>
                                    {
                                    }, false).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
                        }
                        else
                        {
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), 
                                Localization.Get("lzl_fl2"), null, null, false)); 
                        }
                    }
                }
            }
        }));

        // The three tabs load sizes 1, 2 and 5, and their labels are localized each time the panel
        // fully opens.
        UIEventTrigger trigger1 = m_ui.GetWidget<UIEventTrigger>("btnSmall");
        trigger1.GetComponentInChildren<UILabel>().text = Localization.Get("lzl_small");
        trigger1.onClick.Clear();
        trigger1.onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            refreshItemGarnish(1);
        }));

        UIEventTrigger trigger2 = m_ui.GetWidget<UIEventTrigger>("btnMid");

        trigger2.GetComponentInChildren<UILabel>().text = Localization.Get("lzl_mid");
        trigger2.onClick.Clear();
        trigger2.onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            refreshItemGarnish(2);
        }));

        UIEventTrigger trigger3 = m_ui.GetWidget<UIEventTrigger>("btnBig");

        trigger3.GetComponentInChildren<UILabel>().text = Localization.Get("lzl_big");
        trigger3.onClick.Clear();
        trigger3.onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            refreshItemGarnish(5);
        }));

        // The panel opens on the small size.
        refreshItemGarnish(1);
    }
    /// <summary>
    /// Loads the garnish list for a size, highlights that tab and resets the scroll position. The
    /// list is fetched for any type but loaded into the scroll view only when the current type is
    /// 5.
    /// </summary>
    void refreshItemGarnish(int size)
    {
        Loader ls = m_ui.GetWidget<Loader>("Scroll View2");
        m_sizeType = size;
        m_garnishList = m_pxHospital.GetAvailableItemLis(m_sizeType);
        switch (size)
        {
            case 1:
                m_ui.GetWidget<UISprite>("btnMid").color = m_releaseColor;
                m_ui.GetWidget<UISprite>("btnBig").color = m_releaseColor;
                m_ui.GetWidget<UISprite>("btnSmall").color = m_pressColor;
                break;
            case 2:
                m_ui.GetWidget<UISprite>("btnSmall").color = m_releaseColor;
                m_ui.GetWidget<UISprite>("btnBig").color = m_releaseColor;
                m_ui.GetWidget<UISprite>("btnMid").color = m_pressColor;
                break;
            case 5:
                m_ui.GetWidget<UISprite>("btnSmall").color = m_releaseColor;
                m_ui.GetWidget<UISprite>("btnMid").color = m_releaseColor;
                m_ui.GetWidget<UISprite>("btnBig").color = m_pressColor;
                break;
            default:
                break;
        }
        switch (m_currentBuildType)
        {
            case 5:
            // onSetIcon2 makes the first entry current as it fills index 0.
            ls.Load(m_garnishList.Count, onSetIcon2, null, false, true);
                break;
        }
        ls.GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// Fills one tile-panel cell by index and wires its click. A click ignores entries that unlock
    /// above m_level. Otherwise it selects the entry, redraws the selection on all loaded cells,
    /// and enables btnBuild only for an entry different from the saved one. Each lambda captures
    /// its own index parameter.
    /// </summary>
    void onSetIcon(GameObject go, int index)
    {
        // Index 0 starts a new load, so the cell list starts over.
        if (index == 0)
        {
            m_currentItemList.Clear();
        }
        m_currentItemList.Add(go);
        if (m_currentBuildType == 1)
        {
            go.GetComponent<BuildItem>().Set(m_pxHospital.AvailableCorridor[index], m_level);
            UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
            trigger.onClick.Clear();
            trigger.onClick.Add(new EventDelegate(() =>
            {
                if (m_pxHospital.AvailableCorridor[index].m_unlockLevel > m_level) return;
                AudioMgr.SharedInstance.PlayButtonClickSE();
                m_corridor = m_pxHospital.AvailableCorridor[index];
                foreach (var itemGo in m_currentItemList)
                {
                    itemGo.GetComponent<BuildItem>().SetSelect(m_corridor);
                }
                if (m_corridor.m_id == m_buildVO.m_corridor)
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                }
                else
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                }
            }));
            // The saved entry shows the use marker and background "002"; the others get "001".
            go.GetComponent<BuildItem>().useobj.gameObject.SetActive(m_buildVO.m_corridor == m_pxHospital.AvailableCorridor[index].m_id);
            go.GetComponent<BuildItem>().bg.spriteName = m_buildVO.m_corridor == m_pxHospital.AvailableCorridor[index].m_id ? "002" : "001";
            // Every cell resets the selection to the saved corridor and disables btnBuild, so
            // after a load nothing new is selected until a click.
            m_corridor = m_buildVO.GetCorridorById(m_buildVO.m_corridor);
            m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
           m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
        }
        else if (m_currentBuildType == 2)
        {
            // Same as the corridor cell, on the road list, m_rode and the saved road.
            go.GetComponent<BuildItem>().Set(m_pxHospital.AvailableRoad[index], m_level);
            go.GetComponent<UIEventTrigger>().onClick.Clear();
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
            {
                if (m_pxHospital.AvailableRoad[index].m_unlockLevel > m_level) return;
                AudioMgr.SharedInstance.PlayButtonClickSE();
                m_rode = m_pxHospital.AvailableRoad[index];
                foreach (var itemGo in m_currentItemList)
                {
                    itemGo.GetComponent<BuildItem>().SetSelect(m_rode);
                }
                if (m_rode.m_id == m_buildVO.m_road)
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                }
                else
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                }
            }));
            go.GetComponent<BuildItem>().useobj.gameObject.SetActive(m_buildVO.m_road == m_pxHospital.AvailableRoad[index].m_id);
            go.GetComponent<BuildItem>().bg.spriteName = m_buildVO.m_road == m_pxHospital.AvailableRoad[index].m_id ? "002" : "001";
            m_rode = m_buildVO.GetRoadById(m_buildVO.m_road);
            m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
            m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
        }
        else if (m_currentBuildType == 3)
        {
            // Same as the corridor cell, on the lawn list, m_lawn and the saved lawn.
            go.GetComponent<BuildItem>().Set(m_pxHospital.AvailableLawn[index], m_level);
            go.GetComponent<UIEventTrigger>().onClick.Clear();
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
            {
                if (m_pxHospital.AvailableLawn[index].m_unlockLevel > m_level) return;
                AudioMgr.SharedInstance.PlayButtonClickSE();
                m_lawn = m_pxHospital.AvailableLawn[index];
                foreach (var itemGo in m_currentItemList)
                {
                    itemGo.GetComponent<BuildItem>().SetSelect(m_lawn);
                }
                if (m_lawn.m_id == m_buildVO.m_lawn)
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                }
                else
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                }
            }));
            go.GetComponent<BuildItem>().useobj.gameObject.SetActive(m_buildVO.m_lawn == m_pxHospital.AvailableLawn[index].m_id);
            go.GetComponent<BuildItem>().bg.spriteName = m_buildVO.m_lawn == m_pxHospital.AvailableLawn[index].m_id ? "002" : "001";
            m_lawn = m_buildVO.GetLawnById(m_buildVO.m_lawn);
            m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
            m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
        }
        else if (m_currentBuildType == 4)
        {
            // Gates use Set3 and SetSelect2, the forms also used for ItemGarnishVO items, since
            // m_gate is an ItemGarnishVO.
            go.GetComponent<BuildItem>().Set3(m_pxHospital.AvailableGate[index], m_level);
            UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
            trigger.onClick.Clear();
            trigger.onClick.Add(new EventDelegate(() =>
            {
                if (m_pxHospital.AvailableGate[index].m_unlockLevel > m_level) return;
                AudioMgr.SharedInstance.PlayButtonClickSE();
                m_gate = m_pxHospital.AvailableGate[index];
                foreach (var itemGo in m_currentItemList)
                {
                    itemGo.GetComponent<BuildItem>().SetSelect2(m_gate);
                }
                if (m_gate.m_id == m_buildVO.m_gate)
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
                }
                else
                {
                    m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = true;
                    m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Normal;
                }
            }));
            BuildItem item = go.GetComponent<BuildItem>();
            item.useobj.SetActive(m_buildVO.m_gate == m_pxHospital.AvailableGate[index].m_id);
            item.bg.spriteName = m_buildVO.m_gate == m_pxHospital.AvailableGate[index].m_id ? "002" : "001";
            m_gate = m_buildVO.GetGateById(m_buildVO.m_gate);
            m_ui.GetWidget<UnityEngine.BoxCollider2D>("btnBuild").enabled = false;
            m_ui.GetWidget<UIButton>("btnBuild").state = UIButtonColor.State.Disabled;
        }
    }
    /// <summary>
    /// Fills one item-panel cell. Index 0 restarts the cell list and makes the first entry current,
    /// showing its name, the text_352 label and background "002"; the rest get "001". A click
    /// ignores entries whose m_unlockLevel, read from GetItemLis for the current size, exceeds
    /// m_level. Otherwise it makes the entry current, sets the share label and redraws price and
    /// music through refreshItem.
    /// </summary>
    void onSetIcon2(GameObject go, int index)
    {
        if (index == 0)
        {
            m_currentItemList.Clear();

            m_currentBuildItem = m_garnishList[index];
            m_ui.GetWidget("type2Name").SetValue(m_currentBuildItem.m_displayName);
                
            m_ui.GetWidget<UISprite>("type2Icon").spriteName = "icon_money";
            m_ui.GetWidget("type2Price").SetValue(Localization.Get("text_352"));
            go.GetComponent<BuildItem>().bg.spriteName = "002";
            // For the "NULL" entry txtShare shows the entry's own name.
            if (m_currentBuildItem.m_prefabName == "NULL")
            {
                m_ui.GetWidget("txtShare").SetValue(m_currentBuildItem.m_displayName);
            }
        }
        else
        {
            go.GetComponent<BuildItem>().bg.spriteName = "001";
        }
        m_currentItemList.Add(go);
        go.GetComponent<BuildItem>().Set2(m_garnishList[index],m_level);
        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
        trigger.onClick.Clear();
        trigger.onClick.Add(new EventDelegate(() =>
        {
            if (m_pxHospital.GetItemLis(m_sizeType)[index].m_unlockLevel > m_level) return;
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildItem = m_garnishList[index];
            m_ui.GetWidget("txtShare").SetValue(m_currentBuildItem.m_prefabName == "NULL" ? m_currentBuildItem.m_displayName.STRING : Localization.Get("lzl_jz"));
            refreshItem();
        }));
    }
    /// <summary>
    /// Redraws the name, price and share label of m_currentBuildItem, highlights it on all cells
    /// and picks the music. Two zero costs show text_352. A gem cost that is positive or -1, on an
    /// item not yet in m_itemNeedCan, shows the gem price (discounted when set), or lzl_fl1 for -1.
    /// Anything else shows the coin price, e.g. coin cost 300 with Discount 50 shows 150.
    /// </summary>
    void refreshItem()
    {
        m_ui.GetWidget("type2Name").SetValue(m_currentBuildItem.m_displayName);
        int discountValue = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + m_currentBuildItem.m_id, -99);
        if (m_currentBuildItem.m_coinCost == 0 && m_currentBuildItem.m_gemCost == 0)
        {
            m_ui.GetWidget<UISprite>("type2Icon").spriteName = "icon_money";
            m_ui.GetWidget("type2Price").SetValue(Localization.Get("text_352"));
        }
        else if ((m_currentBuildItem.m_gemCost > 0 || m_currentBuildItem.m_gemCost == -1) && !m_buildVO.m_itemNeedCan.Contains(m_currentBuildItem.m_id))
        {
            m_ui.GetWidget<UISprite>("type2Icon").spriteName = "can";
            if (discountValue != -99)
            {
                m_ui.GetWidget("type2Price").SetValue(ChineseNumberConvert.ToNumber((long)(m_currentBuildItem.m_gemCost * ((float)discountValue / 100f)), 0));
            }
            else
            {
                m_ui.GetWidget("type2Price").SetValue(ChineseNumberConvert.ToNumber(m_currentBuildItem.m_gemCost, 0));
            }
            // -1 has no real price, so the label set just above is replaced.
            if(m_currentBuildItem.m_gemCost == -1)
            {
                m_ui.GetWidget("type2Price").SetValue(Localization.Get("lzl_fl1"));
            }
            m_ui.GetWidget("txtShare").SetValue(Localization.Get("text_26"));
        }
        else
        {
            m_ui.GetWidget<UISprite>("type2Icon").spriteName = "icon_money";
            if (discountValue != -99)
            {
                m_ui.GetWidget("type2Price").SetValue(ChineseNumberConvert.ToNumber((long)(m_currentBuildItem.m_coinCost * ((float)discountValue / 100f)), 0));
            }
            else
            {
                m_ui.GetWidget("type2Price").SetValue(ChineseNumberConvert.ToNumber(m_currentBuildItem.m_coinCost, 0));
            }
            m_ui.GetWidget("txtShare").SetValue(Localization.Get("lzl_jz"));
        }
        foreach (var go in m_currentItemList)
        {
            go.GetComponent<BuildItem>().SetSelect2(m_currentBuildItem);
        }
        refreshBackgroundMusic();
    }
    /// <summary>
    /// Plays the item's own track as a preview while it has one and is not yet gem-unlocked;
    /// otherwise plays the saved track.
    /// </summary>
    void refreshBackgroundMusic()
    {
        if (m_currentBuildItem.m_music != null && !m_buildVO.m_itemNeedCan.Contains(m_currentBuildItem.m_id))
        {
            AudioMgr.SharedInstance.PlayMusic(m_currentBuildItem.m_music);
        }
        else
        {
            AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
        }
    }
    /// <summary>
    /// Enables exactly one of the six sub-UIs under the Main tab and marks panel mode for onReturn;
    /// a name outside the list hides all six.
    /// </summary>
    protected void SetUIType(string uiType)
    {
        string[] uiTypes = { "MainUI", "Type1UI", "Type2UI", "Type3UI", "StDetailUI", "Type4UI" };
        m_isNormal = true;
        m_ui.ShowTab("Main");
        for (int i = 0; i < uiTypes.Length; i++)
        {
            var curUIGO = m_ui.GetWidget(uiTypes[i]);
            curUIGO.SetEnable(uiType == uiTypes[i]);
        }
    }
    #region Statue
    /// <summary>
    /// Shows the statue list. With isHalf it only redraws the current statue's details; otherwise
    /// it wires the build, research and materials buttons, loads the list and selects its first
    /// entry.
    /// </summary>
    protected void RefreshStatueUI(bool isHalf = false)
    {
        SetUIType("Type3UI");
        m_ui.GetWidget("Level").SetEnable(false);
        m_ui.GetWidget("Title").SetValue(Localization.Get("lzl_jgjz"));

        m_isStatueDetail = false;

        if (isHalf)
        {
            refreshStatueItem();
            return;
        }

        // Build resets the session count, price and pending cell so BuildStatues starts clean,
        // then runs delayBuild for type 7.
        m_ui.GetWidget("btnBuild3").SetButtonCallback(()=>
        {
            m_buildItemNum = 0;
            m_price = 0;
            m_curBuildingStatueIOG = null;
            GameFacade.Instance.StartCoroutine(delayBuild());
        });

        // Research opens the detail for the next level of the selected statue, and does nothing
        // with no selection.
        m_ui.GetWidget("btnResearch3").SetButtonCallback(()=>
        {
            if(!string.IsNullOrEmpty(m_curSelectStatueName))
            {
                StatueItemVO vo = m_pxStatue.GetNextStatueItemVOByID(m_curSelectStatueName);
                showStatueDetail(vo);
            }
        });

        // Sets m_isStatueDetail so "01-08" returns to the statue list from the materials screen.
        m_ui.GetWidget("btnItem").SetButtonCallback(()=>
        {
            m_isStatueDetail = true;
            RefreshMaterialsUI();
        });
        refreshItemStatues(1);

        // Requires at least one statue entry, since index 0 of the list refreshItemStatues just
        // loaded is read directly.
        m_currentBuildItem = m_garnishList[0];
        refreshStatueItem();
    }
    /// <summary>
    /// Loads the statue entries, fetched with size key 99, into Scroll View3 and clears the
    /// selected name until an entry is chosen.
    /// </summary>
    void refreshItemStatues(int type)
    {
        m_StatueBuildType = type;
        m_curSelectStatueName = string.Empty;
        Loader ls = m_ui.GetWidget<Loader>("Scroll View3");
        
        m_garnishList = m_pxHospital.GetAvailableItemLis(99);
        ls.Load(m_garnishList.Count, onSetStatueIcon, null, false, true);

        ls.GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// Fills a statue cell. The first cell is tinted white and the others take the statue's color
    /// from m_pxStatue; clicks on cells showing their lock are ignored.
    /// </summary>
    protected void onSetStatueIcon(GameObject go, int index)
    {
        if (index == 0)
        {
            m_currentItemList.Clear();
        }
        m_currentItemList.Add(go);
        Color c = (index == 0) ? Color.white : m_pxStatue.GetStatueColor(m_garnishList[index].m_prefabName);
        go.GetComponent<BuildItem>().SetStatue(m_garnishList[index], c);
        go.GetComponent<UIEventTrigger>().onClick.Clear();
        go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            if (go.GetComponent<BuildItem>().mlock.gameObject.activeSelf) return;
            AudioMgr.SharedInstance.PlayButtonClickSE();
            m_currentBuildItem = m_garnishList[index];
            refreshStatueItem();
        }));
    }
    /// <summary>
    /// Fills one of the 21 material cells. Indices 0 to 5 are blueprint pieces 1 to 6 and 6 to 20
    /// the other materials, each with its held count from MaterialDropped, sprite and name key
    /// rw_060 to rw_080. Index 21 or above leaves sprite and name empty and the count 0.
    /// </summary>
    protected void onSetMaterialIcon(GameObject go, int index)
    {
        if (index == 0)
        {
            m_currentItemList.Clear();
        }
        m_currentItemList.Add(go);
        string bg = string.Empty;
        string spname = string.Empty;
        int count = 0;
        switch (index)
        {
            case 0:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece1;
                bg = "buleprint1";
                spname = Localization.Get("rw_060");
                break;
            case 1:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece2;
                bg = "buleprint2";
                spname = Localization.Get("rw_061");
                break;
            case 2:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece3;
                bg = "buleprint3";
                spname = Localization.Get("rw_062");
                break;
            case 3:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece4;
                bg = "buleprint4";
                spname = Localization.Get("rw_063");
                break;
            case 4:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece5;
                bg = "buleprint5";
                spname = Localization.Get("rw_064");
                break;
            case 5:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece6;
                bg = "buleprint6";
                spname = Localization.Get("rw_065");
                break;
            case 6:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialRock;
                bg = "material_rock";
                spname = Localization.Get("rw_066");
                break;
            case 7:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialWood;
                bg = "material_wood";
                spname = Localization.Get("rw_067");
                break;
            case 8:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialMetal;
                bg = "material_metal";
                spname = Localization.Get("rw_068");
                break;
            case 9:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialJade;
                bg = "material_marble";
                spname = Localization.Get("rw_069");
                break;
            case 10:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialNanmu;
                bg = "material_nanmu";
                spname = Localization.Get("rw_070");
                break;
            case 11:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialJewel;
                bg = "material_jewelry";
                spname = Localization.Get("rw_071");
                break;
            case 12:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialSucker;
                bg = "material_tentacle";
                spname = Localization.Get("rw_072");
                break;
            case 13:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialHair;
                bg = "material_hair";
                spname = Localization.Get("rw_073");
                break;
            case 14:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialFluid;
                bg = "material_mucus";
                spname = Localization.Get("rw_074");
                break;
            case 15:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialColorfulGlass;
                bg = "material_glass";
                spname = Localization.Get("rw_075");
                break;
            case 16:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintWhite;
                bg = "material_paint1";
                spname = Localization.Get("rw_076");
                break;
            case 17:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintBlack;
                bg = "material_paint2";
                spname = Localization.Get("rw_077");
                break;
            case 18:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintRed;
                bg = "material_paint3";
                spname = Localization.Get("rw_078");
                break;
            case 19:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintYellow;
                bg = "material_paint4";
                spname = Localization.Get("rw_079");
                break;
            case 20:
                count = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintBlue;
                bg = "material_paint5";
                spname = Localization.Get("rw_080");
                break;
        }
        go.GetComponent<BuildItem>().SetStatueMat(bg, spname, count);
    }
    /// <summary>
    /// Redraws the selected statue, highlighting it, enabling build and research and setting name,
    /// price and build label. The "NULL" entry is free and cannot be researched. A statue at level
    /// 0 shows no price and cannot be built. One whose "&lt;prefab&gt;(Clone)" object already
    /// exists cannot be built again and shows ew_175.
    /// </summary>
    private void refreshStatueItem()
    {
        if (m_currentBuildItem == null) return;
        foreach (var go in m_currentItemList)
        {
            go.GetComponent<BuildItem>().SetSelect2(m_currentBuildItem);
        }
        m_curSelectStatueName = m_currentBuildItem.m_prefabName;
        m_ui.GetWidget<UISprite>("type3Icon").spriteName = "icon_money";

        UIButton buildButton = m_ui.GetWidget<UIButton>("btnBuild3");
        buildButton.isEnabled = true;
        m_ui.GetWidget("txtBuild3").SetValue(Localization.Get("ew_161"));
        UIButton researchButton = m_ui.GetWidget<UIButton>("btnResearch3");
        researchButton.isEnabled = true;
        if (m_curSelectStatueName == "NULL")
        {
            m_ui.GetWidget("type3Name").SetValue(m_currentBuildItem.m_displayName);
            m_ui.GetWidget("type3Price").SetValue(Localization.Get("text_352"));
            m_ui.GetWidget("txtBuild3").SetValue(m_currentBuildItem.m_displayName);
            researchButton.isEnabled = false;
        }
        else
        {
            int nowLevel = m_pxStatue.GetStatueLevel(m_curSelectStatueName);
            if (nowLevel == 0)
            {
                // does not purchase
                m_ui.GetWidget("type3Price").SetValue(string.Empty);
                m_ui.GetWidget<UISprite>("type3Icon").spriteName = string.Empty;
                buildButton.isEnabled = false;
            }
            else
            {
                // purchase
                GameObject sgGO = GameObject.Find(m_curSelectStatueName + "(Clone)");
                if (sgGO != null)
                {
                    buildButton.isEnabled = false;
                    m_ui.GetWidget("txtBuild3").SetValue(Localization.Get("ew_175"));
                }
                m_ui.GetWidget("type3Price").SetValue(m_currentBuildItem.m_coinCost.ToString("N0"));
            }
            // Shows the name followed by the level text in brackets, as "<name> [<level text>]".
            m_ui.GetWidget("type3Name").SetValue(string.Format("{0} [{1}]", m_currentBuildItem.m_displayName, getStatueLevelString(nowLevel)));
        }
    }
    /// <summary>
    /// Levels 0 to 5 map to StatueStrings and 6 or more return text_105; callers must pass 0 or
    /// more.
    /// </summary>
    protected string getStatueLevelString(int statueLevel)
    {
        if (statueLevel > StatueStrings.Length-1)
        {
            return Localization.Get("text_105");
        }
        return Localization.Get(StatueStrings[statueLevel]);
    }
    /// <summary>
    /// Placement mode for statues, mirroring InShow's type 5 with type "7" and mode "statue_item".
    /// Yes starts disabled, BuildStatues keeps at most one pending cell, and Yes or No commit or
    /// restore it under the same pricing, "Concert" and music rules.
    /// </summary>
    protected void buildStatue()
    {
        m_isNormal = false;
        m_ui.GetWidget<UILabel>("price").color = Color.white;
        m_ui.GetWidget("txtCoin").SetValue(ChineseNumberConvert.ToNumber((long)m_pxProfile.PROFILE_VO.m_coin, 0));
        m_ui.GetWidget("txtGem").SetValue(ChineseNumberConvert.ToNumber((long)m_pxProfile.PROFILE_VO.getGemNum(false), 0));
        m_ui.GetPanel("DownPanel").gameObject.SetActive(true);
        m_ui.GetPanel("Main").gameObject.SetActive(false);
        m_ui.GetWidget<UISprite>("btnYes").color = new Color(25.0f / 255.0f, 212.0f / 255.0f, 65.0f / 255.0f);
        m_ui.GetWidget<Transform>("btnYes").GetComponent<BoxCollider2D>().enabled = true;
        m_typeinshow = "7";

        SendNotification("02-13", null, "statue_item");

        m_gtidItemList = new List<GridItemVO>();
        m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("btnNo").onClick.Add(new EventDelegate(() =>
        { btnNo(); }));
        m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("btnYes").onClick.Add(new EventDelegate(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            SendNotification("11-94", null, "7");
            m_ui.GetComponent<Animator>().Play("Open");
            SendNotification("02-14");
            // As for items, a zero price saves only when the first entry's name is "NULL".
            if (m_price == 0)
            {
                if (m_gtidItemList[0].name == "NULL")
                {
                    m_buildVO.AddItemLis(m_gtidItemList);
                    SendNotification("17-01", new EventsInfo("SetMapGarnish", m_gtidItemList[0].name + m_price));
                    int concertCount = 0;
                    foreach (var item in m_buildVO.m_item)
                    {
                        if (item.name == "Concert")
                        {
                            concertCount++;
                        }
                    }
                    if (concertCount == 0)
                    {
                        m_buildVO.m_bgm = "Haywire";
                        PlayerPrefs.SetString("LastPlayBGM", m_buildVO.m_bgm);
                        AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                        SendNotification("17-01", new EventsInfo("ChangeMusic", m_buildVO.m_bgm));
                    }
                }
            }
            else
            {
                if (m_canAfferd)
                {
                    Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                    m_pxProfile.SpendMoney(Cost);
                    m_buildVO.AddItemLis(m_gtidItemList);
                    SendNotification("22-01", new MissionTriggerVO(23, m_gtidItemList.Count));
                    SendNotification("22-01", new MissionTriggerVO(24, 1, m_currentBuildItem.m_id));
                    SendNotification("17-01", new EventsInfo("SetMapGarnish", m_gtidItemList[0].name + m_price));
                    if (m_currentBuildItem.m_music != null)
                    {
                        m_buildVO.m_bgm = m_currentBuildItem.m_music;
                        PlayerPrefs.SetString("LastPlayBGM", m_buildVO.m_bgm);
                        SendNotification("17-01", new EventsInfo("ChangeMusic", m_buildVO.m_bgm));
                    }
                    int concertCount = 0;
                    foreach (var item in m_buildVO.m_item)
                    {
                        if (item.name == "Concert")
                        {
                            concertCount++;
                        }
                    }
                    if (concertCount == 0)
                    {
                        m_buildVO.m_bgm = "Haywire";
                        PlayerPrefs.SetString("LastPlayBGM", m_buildVO.m_bgm);
                        AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
                        SendNotification("17-01", new EventsInfo("ChangeMusic", m_buildVO.m_bgm));
                    }
                }
                else
                {
                    foreach (var itemm in m_gtidItemList)
                    {
                        m_pxHospital.TILE_MAP.SetDecoration(itemm.x, itemm.y, itemm.prename);
                    }
                    Price Cost = new Price(m_price, m_isCoin ? GameEnum.Unit.Coin : Price.PriceType.GEM);
                    SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_wfjs"), Cost.ToString()), null, null, false));
                }
                AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
            }
        }));

        m_ui.GetWidget<UISprite>("btnYes").color = Color.gray;
        m_ui.GetWidget<Transform>("btnYes").GetComponent<BoxCollider2D>().enabled = false;
        m_ui.GetWidget<UILabel>("name").text = m_currentBuildItem.m_displayName + "x0";
        if (m_currentBuildItem.m_coinCost == 0 && m_currentBuildItem.m_gemCost == 0)
        {
            m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
            m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
        }
        else if (m_currentBuildItem.m_gemCost > 0 && !m_buildVO.m_itemNeedCan.Contains(m_currentBuildItem.m_id))
        {
            m_ui.GetWidget<UISprite>("icon").spriteName = "can";
            m_ui.GetWidget<UILabel>("price").text = 0 + "";
        }
        else if (m_currentBuildItem.m_coinCost > 0)
        {
            m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
            m_ui.GetWidget<UILabel>("price").text = 0 + "";
        }
    }
    /// <summary>
    /// Keeps a single pending statue placement. Tapping a cell that already shows this prefab does
    /// nothing. Tapping another cell first restores the last pending cell to its previous
    /// decoration and empties the list, then records and previews the new cell. Example: tapping A
    /// and then B leaves A as before and one entry for B, with the count still 1.
    /// </summary>
    void BuildStatues(ItemOnGrid iog)
    {
        if (iog.m_decoPrefabName != m_currentBuildItem.m_prefabName)
        {
            m_buildItemNum = 1;
        }
        else
        {
            return;
        }
        AudioMgr.SharedInstance.PlayButtonClickSE();
        if (m_curBuildingStatueIOG != null)
        {
            m_gtidItemList.Clear();
            m_pxHospital.TILE_MAP.ChangeDecoration(m_curBuildingStatueIOG, m_curBuildingStatueIOGbefore);
        }

        m_gtidItemList.Add(new GridItemVO(iog.m_staticItemVO.m_x, iog.m_staticItemVO.m_y, m_currentBuildItem.m_prefabName, iog.m_decoPrefabName));
        // An empty prefab on the cell means there is nothing to restore later, so the stored
        // decoration is null.
        if (string.IsNullOrEmpty(iog.m_decoPrefabName))
        {
            m_curBuildingStatueIOGbefore = null;
        }else
        {
            m_curBuildingStatueIOGbefore = new DecorationVO(iog.m_staticItemVO.m_height, iog.m_staticItemVO.m_width, iog.m_decoPrefabName, false);
        }
        m_curBuildingStatueIOG = iog;
        if (m_currentBuildItem.m_prefabName == null)
        {
            m_pxHospital.TILE_MAP.ChangeDecoration(iog, null);
        }else
        {
            m_pxHospital.TILE_MAP.ChangeDecoration(iog, new DecorationVO(iog.m_staticItemVO.m_height, iog.m_staticItemVO.m_width, m_currentBuildItem.m_prefabName, false));
        }
        
        m_ui.GetWidget<UILabel>("name").text = m_currentBuildItem.m_displayName + "x" + m_buildItemNum;
        if (m_currentBuildItem.m_coinCost == m_currentBuildItem.m_gemCost)
        {
            m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
            m_ui.GetWidget<UILabel>("price").text = Localization.Get("text_352");
        }
        else if (m_currentBuildItem.m_coinCost > 0)
        {
            // The price is one statue's cost, with the same "Discount<id>" percentage applied as
            // for items.
            int discountValue = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + m_currentBuildItem.m_id, -99);
            int coin = m_currentBuildItem.m_coinCost;
            if (discountValue != -99)
            {
                coin = (int)(coin * ((float)discountValue / 100f));
            }
            m_ui.GetWidget<UISprite>("icon").spriteName = "icon_money";
            m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(coin * m_buildItemNum, 0);
            if (coin * m_buildItemNum <= m_pxProfile.PROFILE_VO.m_coin)
            {
                m_ui.GetWidget<UILabel>("price").color = Color.white;
                m_canAfferd = true;
            }
            else
            {
                m_ui.GetWidget<UILabel>("price").color = Color.red;
                m_canAfferd = false;
            }
            m_isCoin = true;
            m_price = coin * m_buildItemNum;
        }
        else if (m_currentBuildItem.m_gemCost > 0)
        {
            int discountValue = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + m_currentBuildItem.m_id, -99);
            int gem = m_currentBuildItem.m_gemCost;
            if (discountValue != -99)
            {
                gem = (int)(gem * ((float)discountValue / 100f));
            }
            m_ui.GetWidget<UISprite>("icon").spriteName = "can";
            m_ui.GetWidget<UILabel>("price").text = ChineseNumberConvert.ToNumber(gem * m_buildItemNum, 0);
            if (gem * m_buildItemNum <= m_pxProfile.PROFILE_VO.getGemNum(false))
            {
                m_ui.GetWidget<UILabel>("price").color = Color.white;
                m_canAfferd = true;
            }
            else
            {
                m_ui.GetWidget<UILabel>("price").color = Color.red;
                m_canAfferd = false;
            }
            m_isCoin = false;
            m_price = gem * m_buildItemNum;
        }

        m_ui.GetWidget<UISprite>("btnYes").color = new Color(25.0f / 255.0f, 212.0f / 255.0f, 65.0f / 255.0f);
        m_ui.GetWidget<Transform>("btnYes").GetComponent<BoxCollider2D>().enabled = true;
        if (m_currentBuildItem.m_music != null)
        {
            AudioMgr.SharedInstance.PlayMusic(m_currentBuildItem.m_music);
        }
        else
        {
            AudioMgr.SharedInstance.PlayMusic(m_buildVO.m_bgm);
        }
    }
    /// <summary>
    /// Opens the detail screen for a statue level record. It shows name, level step, description,
    /// coin and research-point costs, up to five material needs, the upgrade button and a preview
    /// model. Any shortfall turns that figure red and disables upgrading, and null input returns at
    /// once.
    /// </summary>
    protected void showStatueDetail(StatueItemVO statueVO)
    {
        if (statueVO == null) return;
        string AvatarID = statueVO.m_StatueAvatar;
        int nowLevel = m_pxStatue.GetStatueLevel(AvatarID);

        m_isStatueDetail = true;
        SetUIType("StDetailUI");
        m_ui.GetWidget("StatueName").SetValue(statueVO.m_StatueName);
        // At max level the level text is followed by text_105; otherwise it shows the step from
        // m_Level-1 to m_Level.
        if (nowLevel >= statueVO.m_MaxLevel)
        {
            m_ui.GetWidget("StatueLevel").SetValue(string.Format("{0} {1}", getStatueLevelString(statueVO.m_Level), Localization.Get("text_105")));
        }
        else
        {
            m_ui.GetWidget("StatueLevel").SetValue(string.Format("{0} -> {1}", getStatueLevelString(statueVO.m_Level-1), getStatueLevelString(statueVO.m_Level))); 
        }
        m_ui.GetWidget("StatueDetail").SetValue(statueVO.m_StatueDesc);

        m_ui.GetWidget("matNameTips").SetEnable(false);
        bool upgradeable = true;
        if (m_pxProfile.PROFILE_VO.m_coin < statueVO.m_CoinCost)
        {
            upgradeable = false;
            // [FF5555]...[-] is NGUI color markup that paints the figure red.
            m_ui.GetWidget("StDetailPrice").SetValue(string.Format("[FF5555]{0}[-]", statueVO.m_CoinCost.ToString("N0")));
        }
        else
        {
            m_ui.GetWidget("StDetailPrice").SetValue(statueVO.m_CoinCost.ToString("N0"));
        }
        if (m_pxProfile.PROFILE_VO.m_researchPoint < statueVO.m_RpCost)
        {
            upgradeable = false;
            m_ui.GetWidget("StDetailButter").SetValue(string.Format("[FF5555]{0}[-]", statueVO.m_RpCost.ToString("N0")));
        }
        else
        {
            m_ui.GetWidget("StDetailButter").SetValue(statueVO.m_RpCost.ToString("N0"));
        }

        // m_Materials is a comma list of "id:count" pairs. Only the first five get icons, and
        // icons past the end of the list are hidden. Example: "61001:3,60002:1" shows the
        // material_rock icon needing 3 and the buleprint2 icon needing 1, with icons 3 to 5
        // hidden.
        string[] matSTR = statueVO.m_Materials.Split(',');
        for (int i=0; i<5; i++)
        {
            int idx = i + 1;
            bool enableMat = i < matSTR.Length;
            m_ui.GetWidget("matIcon" + idx).SetEnable(enableMat);
            if (enableMat)
            {

                string[] matData = matSTR[i].Split(':');
                int matID = int.Parse(matData[0]);
                int matNum = int.Parse(matData[1]);
                int currentNum = 0;
                string sp = string.Empty;
                string matName = string.Empty;
                // The ids 60001 to 60006 and 61001 to 61015 map to the same counts, sprites and
                // names as onSetMaterialIcon; an unknown id shows no sprite and a held count of 0.
                switch (matID)
                {
                    case 60001:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece1;
                        sp = "buleprint1";
                        matName = "rw_060";
                        break;
                    case 60002:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece2;
                        sp = "buleprint2";
                        matName = "rw_061";
                        break;
                    case 60003:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece3;
                        sp = "buleprint3";
                        matName = "rw_062";
                        break;
                    case 60004:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece4;
                        sp = "buleprint4";
                        matName = "rw_063";
                        break;
                    case 60005:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece5;
                        sp = "buleprint5";
                        matName = "rw_064";
                        break;
                    case 60006:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece6;
                        sp = "buleprint6";
                        matName = "rw_065";
                        break;
                    case 61001:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialRock;
                        sp = "material_rock";
                        matName = "rw_066";
                        break;
                    case 61002:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialWood;
                        sp = "material_wood";
                        matName = "rw_067";
                        break;
                    case 61003:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialMetal;
                        sp = "material_metal";
                        matName = "rw_068";
                        break;
                    case 61004:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialJade;
                        sp = "material_marble";
                        matName = "rw_069";
                        break;
                    case 61005:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialNanmu;
                        sp = "material_nanmu";
                        matName = "rw_070";
                        break;
                    case 61006:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialJewel;
                        sp = "material_jewelry";
                        matName = "rw_071";
                        break;
                    case 61007:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialSucker;
                        sp = "material_tentacle";
                        matName = "rw_072";
                        break;
                    case 61008:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialHair;
                        sp = "material_hair";
                        matName = "rw_073";
                        break;
                    case 61009:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialFluid;
                        sp = "material_mucus";
                        matName = "rw_074";
                        break;
                    case 61010:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialColorfulGlass;
                        sp = "material_glass";
                        matName = "rw_075";
                        break;
                    case 61011:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintWhite;
                        sp = "material_paint1";
                        matName = "rw_076";
                        break;
                    case 61012:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintBlack;
                        sp = "material_paint2";
                        matName = "rw_077";
                        break;
                    case 61013:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintRed;
                        sp = "material_paint3";
                        matName = "rw_078";
                        break;
                    case 61014:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintYellow;
                        sp = "material_paint4";
                        matName = "rw_079";
                        break;
                    case 61015:
                        currentNum = m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintBlue;
                        sp = "material_paint5";
                        matName = "rw_080";
                        break;
                }
                UISprite sprite = m_ui.GetWidget<UISprite>("matIcon" + idx);
                sprite.spriteName = sp;
                sprite.MakePixelPerfect();
                // Holding fewer than required paints the held count red and blocks the upgrade;
                // e.g. 2 held of 3 shows a red "2" over 3.
                if (currentNum < matNum)
                {
                    // no enough material
                    upgradeable = false;
                    m_ui.GetWidget("matNum" + idx).SetValue(string.Format("[FF5555]{0}[-]/{1}", currentNum, matNum));
                }
                else
                {
                    m_ui.GetWidget("matNum" + idx).SetValue(string.Format("{0}/{1}", currentNum, matNum));
                }
                // Pressing an icon shows its name tip and releasing hides it; each lambda captures
                // its own matName.
                UIEventTrigger et = m_ui.GetWidget<UIEventTrigger>("matIcon" + idx);
                et.onPress.Clear();
                et.onPress.Add(new EventDelegate(() =>
                {
                    m_ui.GetWidget("matNameTips").SetEnable(true);
                    m_ui.GetWidget("matNameLabel").SetValue(Localization.Get(matName));
                }));
                et.onRelease.Clear();
                et.onRelease.Add(new EventDelegate(() =>
                {
                    m_ui.GetWidget("matNameTips").SetEnable(false);
                    m_ui.GetWidget("matNameLabel").SetValue(Localization.Get(matName));
                }));
            }
        }
       
        
        m_ui.GetWidget("btnDBack").SetButtonCallback(()=>
        {
            RefreshStatueUI();
        });

        // The label is ew_160 at level 0 and ew_163 otherwise; at max level the button is disabled
        // and labelled text_105 whatever the costs.
        m_ui.GetWidget("btnD1txt").SetValue(nowLevel==0?Localization.Get("ew_160"): Localization.Get("ew_163"));
        m_ui.GetWidget<UIButton>("btnD1").isEnabled = upgradeable;
        if (nowLevel == statueVO.m_MaxLevel) {
            m_ui.GetWidget<UIButton>("btnD1").isEnabled = false;
            m_ui.GetWidget("btnD1txt").SetValue(Localization.Get("text_105"));
        }
        m_ui.GetWidget("btnD1").SetButtonCallback(()=>
        {
            // bDetailUpdated blocks repeat taps until the delayed statue refresh sets it back.
            if (!bDetailUpdated) return;
            bDetailUpdated = false;
            // Costs are taken as negative updates: coins first, then research points through
            // UpdateButter, then each listed material from MaterialDropped.
            m_pxProfile.UpdateCoin(-1*statueVO.m_CoinCost);
            m_pxProfile.UpdateButter(-1 * statueVO.m_RpCost);

            // Every listed material is deducted, not only the first five that have icons.
            for (int i = 0; i < matSTR.Length; i++)
            {
                string[] matData = matSTR[i].Split(':');
                int matID = int.Parse(matData[0]);
                int matNum = int.Parse(matData[1]);
                switch (matID)
                {
                    case 60001:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece1 -= matNum;
                        break;
                    case 60002:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece2 -= matNum;
                        break;
                    case 60003:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece3 -= matNum;
                        break;
                    case 60004:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece4 -= matNum;
                        break;
                    case 60005:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece5 -= matNum;
                        break;
                    case 60006:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numBlueprintPiece6 -= matNum;
                        break;
                    case 61001:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialRock -= matNum;
                        break;
                    case 61002:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialWood -= matNum;
                        break;
                    case 61003:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialMetal -= matNum;
                        break;
                    case 61004:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialJade -= matNum;
                        break;
                    case 61005:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialNanmu -= matNum;
                        break;
                    case 61006:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialJewel -= matNum;
                        break;
                    case 61007:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialSucker -= matNum;
                        break;
                    case 61008:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialHair -= matNum;
                        break;
                    case 61009:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialFluid -= matNum;
                        break;
                    case 61010:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialColorfulGlass -= matNum;
                        break;
                    case 61011:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintWhite -= matNum;
                        break;
                    case 61012:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintBlack -= matNum;
                        break;
                    case 61013:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintRed -= matNum;
                        break;
                    case 61014:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintYellow -= matNum;
                        break;
                    case 61015:
                        m_pxEastWorldMissionProxy.MaterialDropped.m_numMaterialPaintBlue -= matNum;
                        break;
                }
            }
            // On success the detail reopens for the next level, and after 0.05 seconds every
            // StatueControl in the scene is updated and the guard released; otherwise the statue
            // list is shown.
            bool isUpdateStatue = m_pxStatue.UpgradeStatue(statueVO.m_StatueAvatar);
            if (isUpdateStatue)
            {
                StatueItemVO nextStatueVO = m_pxStatue.GetNextStatueItemVOByID(statueVO.m_StatueAvatar);
                showStatueDetail(nextStatueVO);
                
                SendNotification("01-07", new DelayActionInfo(()=>
                {
                    var allStatue = GameObject.FindObjectsOfType<StatueControl>();
                    foreach (var item in allStatue)
                    {
                        StatueControl sc = item;
                        if (sc != null)
                        {
                            sc.UpdateStatue();
                        }
                    }
                    bDetailUpdated = true;
                }, 0.05f));
            }
            else
            {
                RefreshStatueUI();
            }
        });

        // Only one preview exists at a time, so the old one is destroyed first.
        if (statuePreview != null)
        {
            GameObject.Destroy(statuePreview);
        }
        // Loads the statue prefab from Resources by its avatar name, switches it to UI mode and
        // parents it under StDetailUI.
        string str = string.Format("Prefabs/StaticItem/{0}", statueVO.m_StatueAvatar);
        statuePreview = GameObject.Instantiate(Resources.Load<GameObject>(str));
        statuePreview.GetComponent<StatueControl>().SetAsUIMode();
        statuePreview.transform.parent = m_ui.GetWidget<Transform>("StDetailUI");
        // Position is the base offset (-550, 0, 0) plus an optional "x,y" m_UIOffset; e.g.
        // "40,-20" places it at (-510, -20, 0). Scale is halved on x and y.
        Vector3 sgUIOffset = new Vector3(-550, 0, 0);
        if (!string.IsNullOrEmpty(statueVO.m_UIOffset))
        {
            string[] offsetSTR = statueVO.m_UIOffset.Split(',');
            int x = int.Parse(offsetSTR[0]);
            int y = int.Parse(offsetSTR[1]);
            sgUIOffset = sgUIOffset + new Vector3(x, y, 0);
        }
        statuePreview.transform.localPosition = sgUIOffset;
        statuePreview.transform.localScale = new Vector3(0.5f, 0.5f,1f);
    }
    /// <summary>
    /// Shows the materials screen with 21 cells in Scroll View4, each filled by onSetMaterialIcon.
    /// </summary>
    protected void RefreshMaterialsUI()
    {
        SetUIType("Type4UI");
        m_ui.GetWidget("Level").SetEnable(false);
        m_ui.GetWidget("Title").SetValue(Localization.Get("ew_173"));
        Loader ls = m_ui.GetWidget<Loader>("Scroll View4");
        ls.Load(21, onSetMaterialIcon, null, false, true);
        ls.GetComponent<UIScrollView>().ResetPosition();
    }
    #endregion
}
