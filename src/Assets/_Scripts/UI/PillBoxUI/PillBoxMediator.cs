/*
 * Drives a four-tab pill window: picking a known pill, combining four collectible gifts into a
 * research formula, showing the outcome, and giving pills to a patient. Incoming notifications
 * choose the tab, and button and list-item callbacks move between tabs, most of them back to the
 * pill list. The tabs share the four-slot m_curSelectGift array and m_curMakePill. The research
 * tab fills the slots by hand and the make path fills them from a saved formula, then the result
 * notifications read the slots back as gift ids. Pill, gift, patient, profile, config and ad data
 * all come from proxy calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using PureMVC.Interfaces;

public class PillBoxMediator : BaseMediator
{
    //道具集合
    protected List<CollectibleGiftVO> m_giftList = new List<CollectibleGiftVO>();
    //已经装备的配方道具数组
    protected CollectibleGiftVO[] m_curSelectGift = new CollectibleGiftVO[4];

    /// <summary>
    /// Reassigned by ShowPillList and ShowPillPatient; onSetIcon indexes it by scroll item index.
    /// </summary>
    protected List<PillVO> m_pillList;
    /// <summary>
    /// When non-null the research tab is in make mode: slots are locked against taps and per-gift
    /// counts are shown.
    /// </summary>
    protected PillVO m_curMakePill;

    /// <summary>
    /// Only pills with a nonzero count, indexed by onSetPillPatientItem.
    /// </summary>
    protected List<PillVO> m_patientPillList;
    /// <summary>
    /// Instantiated copy of the patient map item, destroyed and replaced by loadPatient.
    /// </summary>
    protected GameObject m_curPatient;
    protected string m_curPatientID;

    /// <summary>
    /// Drop group of the current patient, set by showGift and cleared at the start of each
    /// ShowPillPatient; when non-empty it is sent with 32-15 on leaving the patient tab.
    /// </summary>
    protected string m_curDropID;

    /// <summary>
    /// True while the _PillResearch coroutine runs; slot taps are ignored meanwhile.
    /// </summary>
    protected bool m_isResearching;

    /// <summary>
    /// Tab currently shown; Hide is only the starting value, and each other value maps to one TAB_
    /// name below.
    /// </summary>
    protected enum UIType
    {
        Hide = -1,
        PillSelect,
        PillResearch,
        PillResult,
        PillPatient
    }
    protected UIType mType = UIType.Hide;

    protected const string TAB_PILL_SELECT = "PillSelect";
    protected const string TAB_PILL_RESEARCH = "PillResearch";
    protected const string TAB_PILL_RESULT = "PillResult";
    protected const string TAB_PILL_PATIENT = "PillPatient";


    public PillBoxMediator(GameObject viewComponent)
        : base("PillBoxUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }


    /// <summary>
    /// Every name listed here has a case in HandleNotification, though 01-09's case does nothing.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>() {
            "05-06",
            "05-12",
            "05-09",
            "05-17",
            "05-14",
            "05-16",
            "11-18",
            "01-08",
            "01-09",
		};
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {

            case "05-06":
                {
                    ShowPillList();
                    break;
                }
            case "05-12":
                {
                    // An "as" cast yields null when the body is of another type, so each case
                    // receives null rather than an exception on a mismatched body.
                    StaticMapItem sm = notification.Body as StaticMapItem;
                    ShowPillPatient(sm);
                    break;
                }
            case "05-14":
                {
                    string patientID = notification.Body as string;
                    showGift(patientID);
                    break;
                }
			case "05-09":
				{
					PillVO pillVO = notification.Body as PillVO;
					// The notification Type carries the pill count; a missing or non-integer Type
					// falls back to 1.
					int pillCount = 0;
					if (!int.TryParse (notification.Type, out pillCount)) {
						pillCount = 1;
					}
					// Gift ids of all four slots, in slot order, to show the formula just used.
					string[] giftIds = new string[m_curSelectGift.Length];
					for (int i = 0; i < 4; i++) {
						giftIds [i] = m_curSelectGift [i].m_id;
					}
					// If the pill already has a saved formula, the compare view shows new and
					// saved formulas side by side; otherwise the single view offers to save.
					if (pillVO != null) {
						string[] savedFormula = m_pxPill.GetPillFormula (pillVO.m_id);
						if (savedFormula != null) {
							ShowPillResultB (giftIds, pillVO, pillCount, savedFormula);
						} else {
							ShowPillResultA (giftIds, pillVO, pillCount, false);
						}
					}
				
					break;
				}
			case "05-17":
                {
                    // Same count and id handling as 05-09, but always the single view with bMake
                    // true, which hides the top label.
                    PillVO pillVO = notification.Body as PillVO;
                    int pillCount = 0;
                    if (!int.TryParse(notification.Type, out pillCount))
                    {
                        pillCount = 1;
                    }
                    string[] giftIds = new string[m_curSelectGift.Length];
                    for (int i = 0; i < 4; i++)
                    {
                        giftIds[i] = m_curSelectGift[i].m_id;
                    }
                    ShowPillResultA(giftIds, pillVO, pillCount, true);
                    break;
                }
			case "05-16":
			case "11-18":
				{
					//返回制药界面
					if (m_isHide)
                    {
						this.resumeUI();
						ShowPillList();
					}
					break;
				}
			case "01-08":
                {
                    // Only acts while shown, and only on the select and patient tabs; the research
                    // and result tabs ignore this notification.
                    if (m_isShow)
                    {
                        if (mType == UIType.PillSelect)
                        {
                            returnUI("05-07", true);
                        }
                        else if (mType == UIType.PillPatient)
                        {
                            returnUI("05-13", true);
				
							// A drop recorded by showGift is still sent if the player leaves by
							// this route instead of tapping Gift.
							if (!string.IsNullOrEmpty(m_curDropID)) {
								SendNotification ("32-15", new string[]{ m_curDropID });
							}
                        }
                    }
                    break;
                }
			case "01-09":
                {
                    break;
                }
        }

    }

    public override void OnRegister()
    {
        // Sets up the view, then requests the five proxies by name that the methods below read
        // from.
        initUI(false, true);
        initProxy(new string[] { "proxy_profile",
            "proxy_pill",
            "proxy_patient_gift",
            "proxy_remote_config",
            "proxy_ad"
        });
    }

    /// <summary>
    /// Opens the window first if needed, records the type, then shows the matching tab; Hide shows
    /// no tab.
    /// </summary>
    protected void showWindowType(UIType eType)
    {
        if (!m_isShow)
        {
            showUI(true, true);
        }
        mType = eType;
        switch (eType)
        {
            case UIType.PillSelect:
                {
                    this.m_ui.ShowTab(TAB_PILL_SELECT);
                    break;
                }
            case UIType.PillResearch:
                {
                    this.m_ui.ShowTab(TAB_PILL_RESEARCH);
                    break;
                }
            case UIType.PillResult:
                {
                    this.m_ui.ShowTab(TAB_PILL_RESULT);
                    break;
                }
			case UIType.PillPatient:
				{
					this.m_ui.ShowTab(TAB_PILL_PATIENT);
					break;
				}
        }
    }

    /// <summary>
    /// Leaves make mode, reloads the pill grid from the proxy, scrolls it to the top and rebinds
    /// btnOk to research and btnInRest to hide the window and send 05-15.
    /// </summary>
    public void ShowPillList()
    {
		this.showWindowType(UIType.PillSelect);
		this.m_curMakePill = null;
		BaseContainer bContainer = m_ui.GetPanel(TAB_PILL_SELECT);
        m_pillList = m_pxPill.GetPillList();
        var loader = bContainer.GetWidget<Loader>("Scroll View");
        loader.Load(m_pillList.Count, onSetIcon);
        loader.gameObject.GetComponent<UIScrollView>().ResetPosition();
		m_ui.GetPanel (TAB_PILL_SELECT).GetWidget<UILabel> ("txtButton").text = Localization.Get ("pil_001");
		// The research cooldown decides which of the two bottom buttons is enabled.
		refreshInRestButton ();

        bContainer.GetWidget("btnOk").SetButtonCallback(() => {
            ShowPillResearch();
        });

        bContainer.GetWidget("btnInRest").SetButtonCallback(() =>
		{
            hideUI();
            SendNotification("05-15");
        });
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/btn_click"), 0.5f, 1f);
    }

    /// <summary>
    /// Called per scroll item with its index; existing click handlers are cleared first so a reused
    /// item doesn't also fire the previous pill's handler.
    /// </summary>
    protected void onSetIcon(GameObject go, int index)
    {
        PillVO pillVO = m_pillList[index];
        PillBoxItem pillItem = go.GetComponent<PillBoxItem>();
        pillItem.Init(pillVO);

        UIEventTrigger ui = go.GetComponent<UIEventTrigger>();
        ui.onClick.Clear();
        ui.onClick.Add(new EventDelegate(() =>
        {
            // Locked pills clear the selection and do nothing; unlocked ones open the make view
            // for that pill.
            if (!m_pxPill.IsPillUnlocked(pillVO.m_id))
			{
				m_curMakePill = null;
                return;
            }
			else
			{
				m_curMakePill = pillVO;
				ShowPillMake (m_curMakePill);
				AudioMgr.SharedInstance.PlayButtonClickSE ();
			}
        })
        );
    }

	/// <summary>
	/// Elapsed time is profile time minus last research time. Example with the fallback cooldown
	/// 7200: elapsed 1800 gives remaining 5400, split into hours and minutes for the label, and a
	/// bar at 1800/7200 = 0.25. Once elapsed reaches the cooldown, btnOk is enabled and btnInRest
	/// disabled.
	/// </summary>
	protected void refreshInRestButton(){
		double subTime = m_pxProfile.PROFILE_VO.m_time - m_pxPill.GetResearchTime ();
		int coolDown = m_pxRemoteConfig.GetNumParam1ToInt ("PillColldown", 7200);
		if (subTime >= coolDown) 
		{
			m_ui.GetWidget ("btnOk").SetEnable (true);
			m_ui.GetWidget ("btnInRest").SetEnable (false);
		}
		else 
		{
			m_ui.GetWidget ("btnOk").SetEnable (false);
			m_ui.GetWidget ("btnInRest").SetEnable (true);
			double costTime = coolDown - subTime;
			int hour = 0;
			int minute = 0;
			GameUtils.SecondToTimeFormat ((float)costTime, out hour, out minute);
			string timeText = GameUtils.GetTimeString (0, minute, hour);
			// The flag is shown only when the ad proxy reports a video ad can be watched for this
			// reset.
			m_ui.GetWidget ("txtFreeSpeedUpFlag").SetEnable(m_pxAd.CanWatchVideoAd (2, true, "ResetTraining"));

			m_ui.GetWidget ("txtTrainCooldownTime").SetValue (string.Format(Localization.Get ("pil_016"), timeText));
			m_ui.GetWidget<UISlider> ("barTrainCoolfown").value = (float)subTime / coolDown;
		}
	}

    /// <summary>
    /// Enters free research mode: clears the make pill and all four slots, shows the research
    /// controls, lists only gifts with a nonzero count and binds each slot to clear itself on tap.
    /// </summary>
    public void ShowPillResearch()
    {
		this.showWindowType(UIType.PillResearch);
		m_curMakePill = null;
		m_isResearching = false;
		for (int i = 0; i < m_curSelectGift.Length; i++) {
			m_curSelectGift [i] = null;	
		}
		BaseContainer bContainer = m_ui.GetPanel (TAB_PILL_RESEARCH);
		bContainer.GetWidget ("btnMake").SetEnable (false);
		bContainer.GetWidget ("btnCancel").SetEnable (false);
		bContainer.GetWidget ("uiBottom").SetEnable (true);
		bContainer.GetWidget ("uiBottom2").SetEnable (false);
		bContainer.GetWidget ("progress").SetEnable (false);
		bContainer.GetWidget ("btnResearch").SetEnable (true);
		bContainer.GetWidget("btnResearch").SetButtonCallback(() =>
			{
				// Runs the shared progress coroutine with bMake false, so it finishes by sending
				// the slot array.
				startCoroutine(_PillResearch(false));
			});
		m_giftList.Clear ();

		foreach (var gift in m_pxPatientGift.m_collectibleGiftList) {
			int nCount = m_pxPatientGift.GetGiftCount (gift.m_id);
			if (nCount == 0) {
				continue;
			}
			m_giftList.Add (gift);
		}

		var loader = bContainer.GetWidget<LScrollView> ("ScrollView1");
		loader.Load (m_giftList.Count,onSetGiftPillItem);
		loader.gameObject.GetComponent<UIScrollView> ().ResetPosition ();

		for (int i = 1; i <= 4; i++) {
			// Copied into a local per iteration so each callback keeps its own slot index rather
			// than the final loop value.
			int index = i - 1;
			bContainer.GetWidget ("PillItem" + i).SetTriggerCallback (() => {
				// Taps do nothing in make mode, where slots come from a saved formula, or while
				// the progress bar runs.
				if(m_curMakePill != null || m_isResearching)
				{
					return;
				}
				if (m_curSelectGift [index] != null) {
					m_curSelectGift [index] = null;
					refreshPillResearchUp ();
				}
			});
		}
 		refreshPillResearchUp ();

		//返回
		bContainer.GetWidget("btnBlank").SetButtonCallback(() =>
            {
				ShowPillList();
            });
	}

	//设置道具材料面板
	protected void onSetGiftPillItem(GameObject go,int index)
	{
		CollectibleGiftVO gift = m_giftList [index];
		GiftPillItem giftItem = go.GetComponent<GiftPillItem> ();
		giftItem.Init (gift);
		UIEventTrigger ui = go.GetComponent<UIEventTrigger>();
		ui.onClick.Clear();
		ui.onClick.Add(new EventDelegate(() =>
			{
				int nCount = m_pxPatientGift.GetGiftCount(gift.m_id);
				//检测现在是不是已经超过了数量
				int nUsedCount = checkCurGiftCount(gift);
				if(nUsedCount >= nCount)
				{
					//超过了最大值
					return;
				}
				addCurGift(gift);
				refreshPillResearchUp();
				//道具减去一
				GiftPillItem giftPillUI = go.GetComponent<GiftPillItem>();
				int remaining = nCount - nUsedCount - 1;
				giftPillUI.num.text = remaining.ToString();
				AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Di"), 0.5f, 1f);
			}
			)
		);
	}

	//刷新上面的配方材料
	protected void refreshPillResearchUp()
	{
		BaseContainer bContainer = m_ui.GetPanel (TAB_PILL_RESEARCH);
		bool bRefreshNum = (m_curMakePill != null);

		int nCurCount = 0;
		for (int i = 0; i < m_curSelectGift.Length; i++) {
			int nWidgetIndex = i + 1;
			bContainer.GetWidget ("LabelNum"+nWidgetIndex).SetEnable (bRefreshNum);
			if (m_curSelectGift [i] == null) {
				bContainer.GetWidget<UISprite> ("pillSprite"+nWidgetIndex).spriteName = string.Empty;
				bContainer.GetWidget ("LabelNum"+nWidgetIndex).SetEnable (false);
			}
			else {
				bContainer.GetWidget<UISprite> ("pillSprite"+nWidgetIndex).spriteName = m_curSelectGift [i].m_icon;
				nCurCount++;
				if(bRefreshNum)
				{
					int nHave = m_pxPatientGift.GetGiftCount (m_curSelectGift [i].m_id);
					int nUse =checkCurGiftCount(m_curSelectGift [i]);
					string strNumber = string.Format(Localization.Get("pil_011"), nHave);
					if(nHave < nUse)
					{
						strNumber = string.Format("[ff3333]{0}[-]",strNumber);
					}
					bContainer.GetWidget<UILabel>("LabelNum"+nWidgetIndex).text = strNumber;
				}
			}
		}
		// Shows the filled count out of four, and research is enabled only when all four slots are
		// filled.
		bContainer.GetWidget ("formulaNumber").SetValue(string.Format("({0}/4)", nCurCount));
		bContainer.GetWidget ("btnResearch").SetButtonEnable (nCurCount == 4);
	}

	//检测道具被用了几次
	protected int checkCurGiftCount(CollectibleGiftVO gift)
	{
		int nCount = 0;
		for (int i = 0; i < m_curSelectGift.Length; i++) {
			if(m_curSelectGift [i] == null)
			{
				continue;
			}
			if (m_curSelectGift [i].m_id == gift.m_id) {
				nCount++;
			}
		}
		return nCount;
	}

	//设置研发配方的其中缘由
	protected void addCurGift(CollectibleGiftVO gift)
	{
		for (int i = 0; i < m_curSelectGift.Length; i++) {
			if (m_curSelectGift [i] == null) {
				m_curSelectGift [i] = gift;
				break;
			}
		}
	}

	/// <summary>
	/// Enters make mode for a pill with a saved formula, loading its gifts into the slots; without
	/// a formula it returns after showing the tab, leaving the buttons as they were.
	/// </summary>
	public void ShowPillMake(PillVO pill)
	{
		this.showWindowType(UIType.PillResearch);
		BaseContainer bContainer = m_ui.GetPanel (TAB_PILL_RESEARCH);
		m_curMakePill = pill;

		string[] formula = m_pxPill.GetPillFormula (pill.m_id);
		if (formula == null) {
			return;
		}
		bContainer.GetWidget ("btnResearch").SetEnable (false);
		bContainer.GetWidget ("btnMake").SetEnable (true);
		bContainer.GetWidget ("btnMake").SetButtonEnable (true);
		bContainer.GetWidget ("btnCancel").SetEnable (true);
		bContainer.GetWidget ("uiBottom").SetEnable (false);
		bContainer.GetWidget ("uiBottom2").SetEnable (true);
		bContainer.GetWidget ("progress").SetEnable (false);
		bContainer.GetWidget ("btnInRest").SetEnable (false);
		bContainer.GetWidget ("btnMake").SetButtonCallback(()=>{
			startCoroutine(_PillResearch(true));
		});
		bContainer.GetWidget ("btnCancel").SetButtonCallback (() => {
			ShowPillList ();
		});
		for (int i = 0; i < formula.Length; i++) {
			CollectibleGiftVO gift = m_pxPatientGift.GetCollectibleGiftById(formula[i]);
			m_curSelectGift[i] = gift;
		}

		// One gift needed more times than owned is enough to disable btnMake for the whole
		// formula.
		foreach (var gift in m_curSelectGift) {
			int nCount = m_pxPatientGift.GetGiftCount (gift.m_id);
			int nUseCount = checkCurGiftCount(gift);
			if(nUseCount > nCount)
			{
				bContainer.GetWidget ("btnMake").SetButtonEnable (false);
			}
		}

		refreshPillResearchUp ();
		bContainer.GetWidget<UISprite> ("pillSprite").spriteName = pill.m_icon;
		bContainer.GetWidget<UILabel> ("pillName").text = pill.m_name;
		bContainer.GetWidget<UILabel> ("pillDesc").text = pill.m_desc;

	}

	/// <summary>
	/// Coroutine shared by research and make: locks the controls, fills the bar in 0.03-second
	/// steps, pauses 0.1 seconds, then sends 05-10 with the pill when making or 05-08 with the slot
	/// array when researching.
	/// </summary>
	public IEnumerator _PillResearch(bool bMake)
	{
		BaseContainer bContainer = m_ui.GetPanel (TAB_PILL_RESEARCH);
		m_isResearching = true;

		bContainer.GetWidget ("btnResearch").SetEnable (false);
		bContainer.GetWidget ("btnMake").SetEnable (false);
		bContainer.GetWidget ("btnCancel").SetEnable (false);
		bContainer.GetWidget ("progress").SetEnable (true);
	
		bool progressDone = false;

		float fTimeElaspe = 0;


		UIProgressBar slide = bContainer.GetWidget<UIProgressBar>("progress");

		AudioMgr.SharedInstance.PlaySound (ResourceCache.Load<AudioClip> ("Sounds/Heal4"), 0.5f, 1f);	
		slide.value = 0;
		while (!progressDone)
		{
			yield return new WaitForSeconds(0.03f);
			fTimeElaspe += 0.03f;
			slide.value = fTimeElaspe / 2f;
			
			// The loop ends on the first step past 2, about 67 steps of 0.03, so the bar reaches
			// about 2 / 2 = 1.
			if (fTimeElaspe > 2)
			{
				progressDone = true;
			}
		}
		yield return new WaitForSeconds(0.1f);
		AudioMgr.SharedInstance.PlaySound (ResourceCache.Load<AudioClip> ("Sounds/Bell3"), 0.65f, 1f);
		if (bMake) {
			GameFacade.Instance.SendNotification ("05-10", m_curMakePill);
		}
		else {
			GameFacade.Instance.SendNotification ("05-08", m_curSelectGift);
		}
		// Cleared only after the send, so slot taps stay blocked until the result has been sent.
		m_isResearching = false;
	}

	//使用现存配方进行配置药剂
	public void ShowPillResultA(string[] formula,PillVO pill,int pillCount,bool bMake)
	{
		if (formula == null || pill == null) {
			return;
		}
		this.showWindowType(UIType.PillResult);
		BaseContainer bContainer = m_ui.GetPanel (TAB_PILL_RESULT);
		bContainer.GetWidget ("btnSave").SetEnable (true);
		bContainer.GetWidget ("btnNew").SetEnable (false);
		bContainer.GetWidget ("btnOld").SetEnable (false);
		bContainer.GetWidget ("uiBottom").SetEnable (false);
		string topText = string.Format ("[FFFF44]{0}[-]", Localization.Get ("pil_015"));
		bContainer.GetWidget<UILabel> ("labelTop").text = topText;
		bContainer.GetWidget ("labelTop").SetEnable (!bMake);
		// An id the gift proxy doesn't know leaves that slot's sprite unchanged.
		for (int i = 0; i < formula.Length; i++) {
			CollectibleGiftVO gift = m_pxPatientGift.GetCollectibleGiftById (formula [i]);
			if (gift == null) {
				continue;
			}
			int widgetIndex = i + 1;
			bContainer.GetWidget<UISprite> ("pillSpriteT" + widgetIndex).spriteName = gift.m_icon;
		}

		bContainer.GetWidget<UISprite> ("pillSprite").spriteName = pill.m_icon;
		bContainer.GetWidget<UILabel> ("pillName").text = pill.m_name;
		bContainer.GetWidget<UILabel> ("labelNum").text = pillCount.ToString();

		bContainer.GetWidget ("btnSave").SetButtonCallback (() => {
			m_pxPill.SavePillFormula(pill.m_id,formula);
			ShowPillList();
		});
	
		bContainer.GetWidget ("btnBlank").SetButtonCallback (() => {
			m_pxPill.SavePillFormula(pill.m_id,formula);
			ShowPillList();
		});
	}

	//进行药剂全新研发
	public void ShowPillResultB(string[] formulaNew,PillVO pill,int pillCount,string[] formulaOld)
	{
		if (formulaNew == null || pill == null || formulaOld == null) {
			return;
		}

		this.showWindowType(UIType.PillResult);
		BaseContainer bContainer = m_ui.GetPanel (TAB_PILL_RESULT);
		bContainer.GetWidget ("btnSave").SetEnable (false);
		bContainer.GetWidget ("btnNew").SetEnable (true);
		bContainer.GetWidget ("btnOld").SetEnable (true);
		bContainer.GetWidget ("uiBottom").SetEnable (true);
		bContainer.GetWidget<UILabel> ("labelTop").text = Localization.Get ("pil_005");
		for (int i = 0; i < formulaNew.Length; i++) {
			CollectibleGiftVO gift = m_pxPatientGift.GetCollectibleGiftById (formulaNew [i]);
			if (gift == null) {
				continue;
			}
			int widgetIndex = i + 1;
			bContainer.GetWidget<UISprite> ("pillSpriteT" + widgetIndex).spriteName = gift.m_icon;
		}
		for (int i = 0; i < formulaOld.Length; i++) {
			CollectibleGiftVO gift = m_pxPatientGift.GetCollectibleGiftById (formulaOld [i]);
			if (gift == null) {
				continue;
			}
			int widgetIndex = i + 1;
			bContainer.GetWidget<UISprite> ("pillSpriteB" + widgetIndex).spriteName = gift.m_icon;
		}
	
		bContainer.GetWidget<UISprite> ("pillSprite").spriteName = pill.m_icon;
		bContainer.GetWidget<UILabel> ("pillName").text = pill.m_name;

		bContainer.GetWidget<UILabel> ("labelNum").text = pillCount.ToString();
		bContainer.GetWidget ("btnNew").SetButtonCallback (() => {
			m_pxPill.SavePillFormula(pill.m_id,formulaNew);
			ShowPillList();
		});
		bContainer.GetWidget ("btnOld").SetButtonCallback (() => {
			ShowPillList();
		});
		bContainer.GetWidget ("btnBlank").SetButtonCallback (() => {
			ShowPillList();
		});
	}


    /// <summary>
    /// A null item returns null without touching the current patient; otherwise the previous copy
    /// is destroyed before a fresh copy is instantiated.
    /// </summary>
    protected GameObject loadPatient(StaticMapItem smi)
    {
        if (smi == null)
        {
            return null;
        }
        if (m_curPatient != null)
        {
            GameObject.Destroy(m_curPatient);
        }
        return GameObject.Instantiate<GameObject>(smi.gameObject);
    }

    /// <summary>
    /// Shows the patient tab, resolves the patient id from the map item, places a copy of the item
    /// in the panel and lists the pills the player holds. With no patient id or no copy it returns
    /// after showing the tab.
    /// </summary>
    protected void ShowPillPatient(StaticMapItem smi)
    {
		m_curDropID = string.Empty;

        showWindowType(UIType.PillPatient);
        BaseContainer pillPatient = m_ui.GetPanel(TAB_PILL_PATIENT);

        m_curPatientID = m_pxPill.GetPatientIDBySMI(smi);
        if (string.IsNullOrEmpty(m_curPatientID))
        {
            return;
        }

        m_curPatient = loadPatient(smi);

        if (m_curPatient == null)
        {
            return;
        }

		// Every child, inactive ones included, is moved to the panel's layer so the copy renders
		// with the UI panel.
		foreach (Transform trans in m_curPatient.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = pillPatient.gameObject.layer;
		}
        m_curPatient.transform.SetParent(pillPatient.transform, false);

        // Fixed placement and scale of the copy inside the panel's local space.
        m_curPatient.transform.localPosition = new Vector3(220, -85, 0);
        m_curPatient.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

        var itemGroup = m_curPatient.GetComponent<StaticMapItemGroup>();
        itemGroup.SetZOrder(10000);

        var popEmoji = m_curPatient.GetComponent<StaticItemPopEmoji>();
        if (popEmoji != null)
        {
            // The copy's emoji pop node is hidden inside the panel.
            popEmoji.m_popNode.gameObject.SetActive(false);
        }

        pillPatient.GetWidget<UILabel>("LabelTalk").text = m_pxPill.GetRandomPillPatientTalk(m_curPatientID);
		// Gift stays hidden until showGift reveals it.
		pillPatient.GetWidget ("Gift").SetEnable (false);

        m_pillList = m_pxPill.GetPillList();
        m_patientPillList = new List<PillVO>();

        foreach(PillVO pill in m_pillList)
        {
            int nCount = m_pxPill.GetPillCount(pill.m_id);
            if(nCount == 0)
            {
                continue;
            }
            m_patientPillList.Add(pill);
        }

		var loader = pillPatient.GetWidget<LScrollView> ("ScrollView1");
		loader.Load (m_patientPillList.Count, onSetPillPatientItem);
		loader.gameObject.GetComponent<UIScrollView> ().ResetPosition ();
        refreshPatientUI();
    }

    /// <summary>
    /// A tap uses one pill only when a patient is set, the pill count is positive and severity is
    /// below 1. The label is then set from the locally decremented count, the bar refreshed, and
    /// the value UsePill returns is shown beside the pill icon.
    /// </summary>
    protected void onSetPillPatientItem(GameObject go, int index)
	{
		PillVO pill = m_patientPillList[index];
        GiftPillItem giftItem = go.GetComponent<GiftPillItem>();
        giftItem.Init(pill);
        UIEventTrigger ui = go.GetComponent<UIEventTrigger>();
        ui.onClick.Clear();
        ui.onClick.Add(new EventDelegate(() =>
        {
            if (string.IsNullOrEmpty(m_curPatientID))
            {
                return;
            }
            int nCount = m_pxPill.GetPillCount(pill.m_id);
            if(nCount <= 0)
            {
                return;
            }
            double dSeverity = m_pxPill.GetSeverity(m_curPatientID);
            // Severity at or above 1 stops further use, matching a full bar in refreshPatientUI.
            if (dSeverity >= 1)
            {
                //痊愈了
                return;
            }
            int nValue = m_pxPill.UsePill(pill, m_curPatientID);
            nCount -= 1;
            giftItem.num.text = nCount.ToString();
            refreshPatientUI();
            //播放动画加数值
            m_ui.GetPanel(TAB_PILL_PATIENT).GetWidget<UISprite>("pillTex").spriteName = pill.m_icon;
            m_ui.GetPanel(TAB_PILL_PATIENT).GetWidget<UILabel>("healNumber").text = string.Format("+{0}", nValue);
            PlayPillAnimation();

			AudioMgr.SharedInstance.PlaySound (ResourceCache.Load<AudioClip>("Sounds/Item2"), 0.5f, 1f);

        })
        );

    }

    /// <summary>
    /// Severity goes straight into the slider, e.g. 0.4 shows the bar 40 percent full; with no
    /// patient set the bar is left as it was.
    /// </summary>
    protected void refreshPatientUI()
    {
        if (string.IsNullOrEmpty(m_curPatientID))
        {
            return;
        }

        double dSeverity = m_pxPill.GetSeverity(m_curPatientID);

        BaseContainer pillPatient = m_ui.GetPanel(TAB_PILL_PATIENT);
        pillPatient.GetWidget<UISlider>("slide2").value = (float)dSeverity;
    }
	//触发掉落
    protected void showGift(string patientID)
    {
        if (string.IsNullOrEmpty(patientID))
        {
            return;
        }

		PillPatientVO pillPatient = m_pxPill.GetPillPatientVOByPatientID (patientID);
		m_curDropID = pillPatient.m_dropGroupID;
		m_ui.GetPanel (TAB_PILL_PATIENT).GetWidget ("Gift").SetEnable (true);
		m_ui.GetPanel (TAB_PILL_PATIENT).GetWidget ("Gift").SetTriggerCallback (() => {
			//返回
			returnUI("05-13", true);
			SendNotification ("32-15",new string[]{m_curDropID});
		});
    }
	

    /// <summary>
    /// Shows the pill and NPC widgets, then plays the "Play" state on the patient panel's Animator.
    /// </summary>
    protected void PlayPillAnimation()
    {
        BaseContainer pillPatient = m_ui.GetPanel(TAB_PILL_PATIENT);
        pillPatient.GetWidget("pillTex").SetEnable(true);
        pillPatient.GetWidget("NPC").SetEnable(true);
        pillPatient.GetComponent<Animator>().Play("Play");
    }
    

}
