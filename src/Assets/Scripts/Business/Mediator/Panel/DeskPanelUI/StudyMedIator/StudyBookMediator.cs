/*
 * Drives the panel where a player feeds books and fruit items to one doctor to raise its
 * popularity, intellect and strength. A "11-116" notification carries the doctor in, and Init
 * fills the panel. newFruitItems builds the ordered item list that the scroll view reads by row
 * index. A row click selects an item, and setUse fills the detail node and wires its use button. A
 * use calls the profile proxy and runs the refreshUI coroutine, which animates from the values
 * endRefresh last stored in the n_* fields. refreshUI then calls endRefresh again to store the new
 * values. canClick blocks row clicks while that animation runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class StudyBookMediator : BaseMediator
{
    /// <summary>
    /// Doctor shown in the panel, set from the "11-116" notification body. Init, setUse, refreshUI
    /// and endRefresh all read it, so none of them may run before that notification.
    /// </summary>
    protected DoctorVO m_doctorVO;

    /// <summary>
    /// Ids shown in the scroll view, in display order. Row index i of the scroll view maps to
    /// itemIds[i], so the list must not change between Load and the row clicks without reloading
    /// the view.
    /// </summary>
    protected List<string> itemIds = new List<string>();

    /// <summary>
    /// Id of the currently selected item, or an empty string when nothing is selected. The click
    /// handler, the "01-08" back handling and the use button all read it to decide what to do.
    /// </summary>
    public string n_itemid;

    /// <summary>
    /// Experience values saved by endRefresh from the doctor. refreshUI uses them as the "before"
    /// values and compares them with the doctor's values after a use. The use button may overwrite
    /// one of them with 1 just before the animation starts.
    /// </summary>
    public int n_popularExp;
    public int n_intellectExp;
    public int n_strengthExp;
    /// <summary>
    /// Caps saved by endRefresh, each being the base value plus the added value. refreshUI uses
    /// them as the old cap when it shows the "+N" gain and animates the cap label.
    /// </summary>
    public int n_popularMax;
    public int n_intellectMax;
    public int n_strengthMax;

    /// <summary>
    /// Set by the use button when the used id is one of the fruit or festival items. refreshUI
    /// reads it to choose between the fruit talk lines and the book talk lines.
    /// </summary>
    public bool isFruit;
    /// <summary>
    /// False while refreshUI is animating, so row clicks are ignored until endRefresh sets it back
    /// to true.
    /// </summary>
    public bool canClick;

    public StudyBookMediator(GameObject viewComponent)
        : base("StudyBookUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }
    /// <summary>
    /// The mediator listens for two notifications: "11-116" opens the panel for a doctor, and
    /// "01-08" is handled as a two-step back action.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        var interests = new List<string>();
        interests.Add("11-116");
        interests.Add("01-08");
        return interests;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        switch (notification.Name)
        {
            // The panel is shown before the doctor is assigned, and Init then fills it. Init
            // dereferences m_doctorVO, so the body must be a DoctorVO; the "as" cast gives null
            // for any other type.
            case "11-116":
                showUI(true, true);
                m_doctorVO = notification.Body as DoctorVO;
                Init();
                break;
            case "01-08":
                // First press with an item selected only closes the detail node and clears the
                // selection. A press with nothing selected leaves the panel.
                if (n_itemid != string.Empty)
                {
                    n_itemid = string.Empty;
                    m_ui.GetWidget("FruitNode").SetEnable(false);
                }
                else
                {
                    // The full-screen ad is requested only when the panel is currently shown.
                    // Leaving the panel through "11-117" happens in either case.
                    if (m_isShow)
                    {
                        m_pxAd.ShowFullScreenAd();
                    }
                    returnUI("11-117", true);
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        // Prepares the view and the named proxies. The panel content is not built here and waits
        // for Init on "11-116".
        initUI(false, true);
        initProxy(new string[] { "proxy_patient_gift", "proxy_profile", "proxy_remote_config", "proxy_ad" });
    }

    protected void Init()
    {
        // Resets the selection so that a doctor opened earlier does not leave its item or detail
        // node visible.
        n_itemid = string.Empty;
        m_ui.GetWidget("FruitNode").SetEnable(false);
        m_ui.GetWidget<DoctorUI>("UI2DSpriteDoctor").SetAvatar(m_doctorVO);
        // Rarity values 0 to 4 each get a name colour. Any other value leaves the label colour as
        // it was from the previous doctor.
        if (m_doctorVO.m_rare == 4)
        {
            m_ui.GetWidget<UILabel>("txtName").color = NGUIText.ParseColor("F43AFF", 0);
        }
        else if (m_doctorVO.m_rare == 3)
        {
            m_ui.GetWidget<UILabel>("txtName").color = NGUIText.ParseColor("FF7900", 0);
        }
        else if (m_doctorVO.m_rare == 2)
        {
            m_ui.GetWidget<UILabel>("txtName").color = NGUIText.ParseColor("FFD800", 0);
        }
        else if (m_doctorVO.m_rare == 1)
        {
            m_ui.GetWidget<UILabel>("txtName").color = NGUIText.ParseColor("10D900", 0);
        }
        else if (m_doctorVO.m_rare == 0)
        {
            m_ui.GetWidget<UILabel>("txtName").color = NGUIText.ParseColor("C1C1C1", 0);
        }
        m_ui.GetWidget("txtName").SetValue("[" + m_doctorVO.GetDisplayName() + "]");
        // newFruitItems must run before Load, because Load takes itemIds.Count as the row count
        // and onSetFruitIcon indexes into itemIds.
        newFruitItems();
        m_ui.GetWidget<LScrollView>("ScrollView").Load(itemIds.Count, onSetFruitIcon);
        m_ui.GetWidget("txtLabel").SetValue(Localization.Get("lzl_lb"));
        // endRefresh fills every bar and label and saves the n_* snapshot that the first use will
        // animate from.
        endRefresh();
    }

    /// <summary>
    /// Rebuilds itemIds from scratch. The twelve base ids are always present. Each festival id is
    /// added only when the player owns at least one of it, or when its remote-config switch is on.
    /// With the ChristmasStocking switch off and two "30411" owned, "30411" is listed but "30401"
    /// and "30421" are not, unless they are owned too.
    /// </summary>
    protected void newFruitItems()
    {
        // Clearing first keeps repeated Init calls from appending duplicates.
        itemIds.Clear();

        itemIds.Add("30101");
        itemIds.Add("30102");
        itemIds.Add("30103");
        itemIds.Add("30111");
        itemIds.Add("30112");
        itemIds.Add("30113");
        itemIds.Add("30121");
        itemIds.Add("30122");
        itemIds.Add("30123");
        itemIds.Add("30201");
        itemIds.Add("30211");
        itemIds.Add("30221");
        //节日食物
        bool isOpenMidAutumnFestival = m_pxRemoteConfig.IsEnable("MidAutumnFestival", false);
        if (m_pxProfile.GetBookNumById("30301") > 0 || isOpenMidAutumnFestival == true)
        {
            itemIds.Add("30301");
        }
        if (m_pxProfile.GetBookNumById("30311") > 0 || isOpenMidAutumnFestival == true)
        {
            itemIds.Add("30311");
        }
        if (m_pxProfile.GetBookNumById("30321") > 0 || isOpenMidAutumnFestival == true)
        {
            itemIds.Add("30321");
        }
        //圣诞节食物
        bool isOpenChristmasStocking = m_pxRemoteConfig.IsEnable("ChristmasStocking", false);
        if (m_pxProfile.GetBookNumById("30401") > 0 || isOpenChristmasStocking == true)
        {
            itemIds.Add("30401");
        }
        if (m_pxProfile.GetBookNumById("30411") > 0 || isOpenChristmasStocking == true)
        {
            itemIds.Add("30411");
        }
        if (m_pxProfile.GetBookNumById("30421") > 0 || isOpenChristmasStocking == true)
        {
            itemIds.Add("30421");
        }
        //情人节巧克力
        bool isOpenValentinesDaySwitch = m_pxRemoteConfig.IsEnable("ValentinesDaySwitch", false);
        if (m_pxProfile.GetBookNumById("30422") > 0 || isOpenValentinesDaySwitch == true)
        {
            itemIds.Add("30422");
        }

        //排序
        itemIds.Sort((a, b) =>
        {
            // Items the player owns none of go after all owned items. Within each group, order
            // comes from m_bookSortID. For example, if "30101" has count 0 and "30102" has count
            // 3, then "30102" sorts first even though its sort id is higher.
            int aNum = m_pxProfile.GetBookNumById(a);
            int bNum = m_pxProfile.GetBookNumById(b);
            if (aNum == 0 && bNum != 0)
            {
                return 1;
            }
            if (aNum != 0 && bNum == 0)
            {
                return -1;
            }
            // Every id added above has an entry in m_bookSortID. A new id added without one would
            // make this Dictionary indexer throw KeyNotFoundException during the sort.
            return m_bookSortID[a].CompareTo(m_bookSortID[b]);
        });
    }

    /// <summary>
    /// Called by the scroll view for each row. It sets the icon from itemIds[index] and attaches a
    /// click handler that closes over the same index.
    /// </summary>
    protected void onSetFruitIcon(GameObject go, int index)
    {
        go.GetComponent<FruitItem>().setIcon(itemIds[index]);
        // The handler toggles the selection. Clicking a new item selects it and fills the detail
        // node. Clicking the selected item again clears the selection and hides the node.
        go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
            {
                if (go.GetComponent<FruitItem>().canUse == true)//那些使用数量为0的道具是不允许使用
                {
                    // Ignored while refreshUI is animating, so a second item cannot be selected or
                    // used mid-animation.
                    if (!canClick)
                        return;
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    // Every FruitItem under the scroll view is told the clicked id, so each item
                    // can update its own selected look.
                    FruitItem[] fruts = m_ui.GetWidget<Transform>("ScrollView").GetComponentsInChildren<FruitItem>();
                    foreach (FruitItem fruit in fruts)
                    {
                        fruit.OnClickItem(itemIds[index]);
                    }
                    if (n_itemid != itemIds[index])
                    {
                        n_itemid = itemIds[index];
                        GameObject fruitnode = m_ui.GetWidget<Transform>("FruitNode").gameObject;
                        // The fade-in runs only when the node was hidden. Switching between items
                        // while it is open keeps it fully visible and only refreshes its content.
                        if (!fruitnode.activeSelf)
                        {
                            fruitnode.SetActive(true);
                            fruitnode.GetComponent<UIWidget>().alpha = 0;
                            TweenAlpha.Begin(fruitnode, 0.25f, 1);
                        }
                        setUse(itemIds[index]);
                    }
                    else
                    {
                        // Same item clicked twice: the selection is cleared and the detail node is
                        // hidden.
                        n_itemid = string.Empty;
                        m_ui.GetWidget("FruitNode").SetEnable(false);
                    }
                }
            }));
    }

    /// <summary>
    /// 获取道具信息
    /// </summary>
    protected void setUse(string _id)
    {
        // An id that matches no case leaves the name and description empty, the reward type 0 and
        // canUse true, so the use button stays enabled.
        string funame = string.Empty;
        string euname = string.Empty;
        RewardVO iconReward = new RewardVO();
        int rewardType = 0;
        string atlasName = string.Empty;
        string spriteName = string.Empty;
        bool canUse = true;

        switch (_id)
        {
            case "30101":
                funame = Localization.Get("item_popular_1");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jyz") + "+25";
                rewardType = RewardType.POPULAR_SCROLL_SMALL;
                // An item is blocked once the stat's added value reaches 15% of its base,
                // truncated to int. Base 200 gives (int)(30.0) = 30, so the button is disabled
                // when the added value is 30 or more. Every case below uses the same rule on its
                // own stat.
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
            case "30102":
                funame = Localization.Get("item_popular_2");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jyz") + "+50";
                rewardType = RewardType.POPULAR_SCROLL_MID;
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
            case "30103":
                funame = Localization.Get("item_popular_3");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jyz") + "+75";
                rewardType = RewardType.POPULAR_SCROLL_BIG;
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
            case "30111":
                funame = Localization.Get("item_intellect_1");
                euname = Localization.Get("text_29") + " " + Localization.Get("lzl_jyz") + "+25";
                rewardType = RewardType.INTELLEGENT_SCROLL_SMALL;
                if ((int)(m_doctorVO.m_intellectSlationary * 0.15f) <= m_doctorVO.m_intellectAdd)
                    canUse = false;
                break;
            case "30112":
                funame = Localization.Get("item_intellect_2");
                euname = Localization.Get("text_29") + " " + Localization.Get("lzl_jyz") + "+50";
                rewardType = RewardType.INTELLEGENT_SCROLL_MID;
                if ((int)(m_doctorVO.m_intellectSlationary * 0.15f) <= m_doctorVO.m_intellectAdd)
                    canUse = false;
                break;
            case "30113":
                funame = Localization.Get("item_intellect_3");
                euname = Localization.Get("text_29") + " " + Localization.Get("lzl_jyz") + "+75";
                rewardType = RewardType.INTELLEGENT_SCROLL_BIG;
                if ((int)(m_doctorVO.m_intellectSlationary * 0.15f) <= m_doctorVO.m_intellectAdd)
                    canUse = false;
                break;
            case "30121":
                funame = Localization.Get("item_strength_1");
                euname = Localization.Get("text_30") + " " + Localization.Get("lzl_jyz") + "+25";
                rewardType = RewardType.STRENGTH_SCROLL_SMALL;
                if ((int)(m_doctorVO.m_strengthSlationary * 0.15f) <= m_doctorVO.m_strengthAdd)
                    canUse = false;
                break;
            case "30122":
                funame = Localization.Get("item_strength_2");
                euname = Localization.Get("text_30") + " " + Localization.Get("lzl_jyz") + "+50";
                rewardType = RewardType.STRENGTH_SCROLL_MID;
                if ((int)(m_doctorVO.m_strengthSlationary * 0.15f) <= m_doctorVO.m_strengthAdd)
                    canUse = false;
                break;
            case "30123":
                funame = Localization.Get("item_strength_3");
                euname = Localization.Get("text_30") + " " + Localization.Get("lzl_jyz") + "+75";
                rewardType = RewardType.STRENGTH_SCROLL_BIG;
                if ((int)(m_doctorVO.m_strengthSlationary * 0.15f) <= m_doctorVO.m_strengthAdd)
                    canUse = false;
                break;
            case "30201":
                funame = Localization.Get("item_popular_fruit");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jysx") + "+1~5";
                rewardType = RewardType.POPULAR_FRUIT;
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
            case "30211":
                funame = Localization.Get("item_intellect_fruit");
                euname = Localization.Get("text_29") + " " + Localization.Get("lzl_jysx") + "+1~5";
                rewardType = RewardType.INTELLECT_FRUIT;
                if ((int)(m_doctorVO.m_intellectSlationary * 0.15f) <= m_doctorVO.m_intellectAdd)
                    canUse = false;
                break;
            case "30221":
                funame = Localization.Get("item_strength_fruit");
                euname = Localization.Get("text_30") + " " + Localization.Get("lzl_jysx") + "+1~5";
                rewardType = RewardType.STRENGTH_FRUIT;
                if ((int)(m_doctorVO.m_strengthSlationary * 0.15f) <= m_doctorVO.m_strengthAdd)
                    canUse = false;
                break;
            //中秋月饼
            case "30301":
                funame = Localization.Get("item_popular_mooncake");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jysx") + "+2~6";
                rewardType = RewardType.POPULAR_MOONCAKE;
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
            case "30311":
                funame = Localization.Get("item_intellect_mooncake");
                euname = Localization.Get("text_29") + " " + Localization.Get("lzl_jysx") + "+2~6";
                rewardType = RewardType.INTELLECT_MOONCAKE;
                if ((int)(m_doctorVO.m_intellectSlationary * 0.15f) <= m_doctorVO.m_intellectAdd)
                    canUse = false;
                break;
            case "30321":
                funame = Localization.Get("item_strength_mooncake");
                euname = Localization.Get("text_30") + " " + Localization.Get("lzl_jysx") + "+2~6";
                rewardType = RewardType.STRENGTH_MOONCAKE;
                if ((int)(m_doctorVO.m_strengthSlationary * 0.15f) <= m_doctorVO.m_strengthAdd)
                    canUse = false;
                break;
            //圣诞袜子
            case "30401":
                funame = Localization.Get("item_popular_christmas");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jysx") + "+2~6";
                rewardType = RewardType.POPULAR_CHRISTMAS;
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
            case "30411":
                funame = Localization.Get("item_intellect_christmas");
                euname = Localization.Get("text_29") + " " + Localization.Get("lzl_jysx") + "+2~6";
                rewardType = RewardType.INTELLECT_CHRISTMAS;
                if ((int)(m_doctorVO.m_intellectSlationary * 0.15f) <= m_doctorVO.m_intellectAdd)
                    canUse = false;
                break;
            case "30421":
                funame = Localization.Get("item_strength_christmas");
                euname = Localization.Get("text_30") + " " + Localization.Get("lzl_jysx") + "+2~6";
                rewardType = RewardType.STRENGTH_CHRISTMAS;
                if ((int)(m_doctorVO.m_strengthSlationary * 0.15f) <= m_doctorVO.m_strengthAdd)
                    canUse = false;
                break;
            //情人节巧克力
            case "30422":
                funame = Localization.Get("item_popular_chocolate");
                euname = Localization.Get("text_28") + " " + Localization.Get("lzl_jysx") + "+3";
                rewardType = RewardType.POPULAR_CHOCOLATE;
                if ((int)(m_doctorVO.m_popularSlationary * 0.15f) <= m_doctorVO.m_popularAdd)
                    canUse = false;
                break;
        }

        //按钮置灰
        if (!canUse)
        {
            // Disabling the BoxCollider2D as well as greying the sprite stops the button from
            // receiving clicks.
            m_ui.GetWidget<UISprite>("btnUse").color = Color.gray;
            m_ui.GetWidget<BoxCollider2D>("btnUse").enabled = false;
        }
        else
        {
            m_ui.GetWidget<UISprite>("btnUse").color = Color.white;
            m_ui.GetWidget<BoxCollider2D>("btnUse").enabled = true;
        }

        m_ui.GetWidget("FruitName").SetValue(funame);
        m_ui.GetWidget("FruitDescribe").SetValue(euname);
        iconReward.m_rewardType = rewardType;
        iconReward.GetIcon(out spriteName, out atlasName);
        // The icon is replaced only when RewardVO names an atlas. Otherwise the sprite keeps
        // whatever the previously selected item set.
        if (atlasName != string.Empty)
        {
            UIAtlas atlas = ResourceCache.Load<UIAtlas>("Atlas/" + atlasName);
            m_ui.GetWidget<UISprite>("FruitIcon").atlas = atlas;
            m_ui.GetWidget<UISprite>("FruitIcon").spriteName = spriteName;
            m_ui.GetWidget<UISprite>("FruitIcon").MakePixelPerfect();
        }
        // setUse runs on every new selection, so the old handler is cleared first. Without this,
        // one press would use every item selected before.
        m_ui.GetWidget<UIEventTrigger>("btnUse").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("btnUse").onClick.Add(new EventDelegate(() =>
            {
                // The use goes through the profile proxy with the doctor. The detail node is
                // hidden and the scroll items refreshed before the animation starts.
                m_pxProfile.useBookById(_id, m_doctorVO);
                m_ui.GetWidget("FruitNode").SetEnable(false);

                refreshScroll();
                // For the fruit and festival ids, the matching experience snapshot is overwritten
                // with 1. refreshUI then compares the doctor's new experience with 1 instead of
                // the value endRefresh saved, which decides which animation branch that stat
                // takes.
                isFruit = false;
                if (n_itemid == "30201")
                {
                    n_popularExp = 1;
                    isFruit = true;
                }
                else if (n_itemid == "30211")
                {
                    n_intellectExp = 1;
                    isFruit = true;
                }
                else if (n_itemid == "30221")
                {
                    n_strengthExp = 1;
                    isFruit = true;
                }
                //节日食物
                if (n_itemid == "30301")
                {
                    n_popularExp = 1;
                    isFruit = true;
                }
                else if (n_itemid == "30311")
                {
                    n_intellectExp = 1;
                    isFruit = true;
                }
                else if (n_itemid == "30321")
                {
                    n_strengthExp = 1;
                    isFruit = true;
                }
                //圣诞袜子
                if (n_itemid == "30401")
                {
                    n_popularExp = 1;
                    isFruit = true;
                }
                else if (n_itemid == "30411")
                {
                    n_intellectExp = 1;
                    isFruit = true;
                }
                else if (n_itemid == "30421")
                {
                    n_strengthExp = 1;
                    isFruit = true;
                }
                //情人节，巧克力
                if (n_itemid == "30422")
                {
                    n_popularExp = 1;
                    isFruit = true;
                }
                // The coroutine runs on GameFacade.Instance. The selection is cleared right after
                // it starts, and refreshUI does not read n_itemid.
                GameFacade.Instance.StartCoroutine(refreshUI());
                n_itemid = string.Empty;
            }));
    }

    /// <summary>
    /// Display order for newFruitItems' sort: lower numbers come first within the owned and unowned
    /// groups. It must hold a key for every id newFruitItems can add.
    /// </summary>
    static Dictionary<string, int> m_bookSortID = new Dictionary<string, int>
    {
        {"30101", 1},{"30102", 2},{"30103", 3},{"30201", 4},
        {"30111", 5},{"30112", 6},{"30113", 7},{"30211", 8},
        {"30121", 9},{"30122", 10},{"30123", 11},{"30221", 12},
        {"30301", 13},{"30311", 14},{"30321", 15},
        {"30401", 16},{"30411", 17},{"30421", 18},
        {"30422", 19}
    };

    static List<string> m_useBookTalk = new List<string>() { "leo_324", "leo_325", "leo_326", "leo_327", "leo_328", "leo_329" };

    private void RefreshEatBookTalk()
    {
        // UnityEngine's int Random.Range excludes its upper bound, so with six keys the index
        // falls in 0 to 5.
        TweenTextLabel.Begin(m_ui.GetWidget<Transform>("txtLabel").gameObject, 0.5f, Localization.Get(m_useBookTalk[Random.Range(0, m_useBookTalk.Count)]));
    }

    /// <summary>
    /// Fruit talk lines, chosen the same way as the book lines: three keys give an index of 0 to 2.
    /// </summary>
    static List<string> m_useFruitTalk = new List<string>() { "leo_330", "leo_331", "leo_332" };

    private void RefreshEatFruitTalk()
    {
        TweenTextLabel.Begin(m_ui.GetWidget<Transform>("txtLabel").gameObject, 0.5f, Localization.Get(m_useFruitTalk[Random.Range(0, m_useFruitTalk.Count)]));
    }
    /// <summary>
    /// Animates each stat in turn from the n_* snapshot to the doctor's new values, then calls
    /// endRefresh to snap all widgets to their final state. Stats run one after another because of
    /// the yields, so they can share the single popNum label.
    /// </summary>
    private IEnumerator refreshUI()
    {
        // Blocks row clicks until endRefresh runs at the end of this coroutine.
        canClick = false;
        if (isFruit)
        {
            RefreshEatFruitTalk();
        }
        else
        {
            RefreshEatBookTalk();
        }
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/get_coin"), 0.8f);
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Heal6"), 0.4f);
        //Popular
        if (n_popularExp < m_doctorVO.m_popularExp)
        {
            // Plain gain: experience rose without wrapping. The label and bar tween from the old
            // value to the new one over 1 second. The 1.1 second wait lets the tween finish before
            // the next stat starts.
            TweenNumberLabel tweennum = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("processPopularValue").gameObject, 1, m_doctorVO.m_popularExp);
            tweennum.formater = "{0} / 100";
            tweennum.from = n_popularExp;

            TweenProgress tween = TweenProgress.Begin(m_ui.GetWidget<UISlider> ("processPopular").gameObject, 1, m_doctorVO.m_popularExp / 100f);
            tween.from = n_popularExp / 100f;
            yield return new WaitForSeconds(1.1f);
        }
        else if (n_popularExp > m_doctorVO.m_popularExp)
        {
            // Experience dropped below its snapshot, so it wrapped past 100 and the cap rose. The
            // label and bar first run up to 100, then the bar flashes white and back to green.
            TweenNumberLabel tweennum = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("processPopularValue").gameObject, 1, 100);
            tweennum.formater = "{0} / 100";
            tweennum.from = n_popularExp;
            TweenProgress tween = TweenProgress.Begin(m_ui.GetWidget<UISlider>("processPopular").gameObject, 1, 1);
            tween.from = n_popularExp / 100f;

            //满经验动画
            yield return new WaitForSeconds(1f);
            TweenColor.Begin(m_ui.GetWidget<Transform>("processPopular").gameObject, 0.25f, Color.white);
            yield return new WaitForSeconds(0.26f);
            TweenColor.Begin(m_ui.GetWidget<Transform>("processPopular").gameObject, 0.25f, new Color(4 / 255f, 204 / 255f, 97 / 255f));
            yield return new WaitForSeconds(0.26f);

            // popNum is moved onto the cap label and a fixed-update step passes before it is given
            // text and shown.
            m_ui.GetWidget<Transform>("popNum").localPosition = m_ui.GetWidget<Transform>("txtPopularValue").localPosition;
            yield return new WaitForFixedUpdate();
            m_ui.GetWidget<UILabel>("popNum").alpha = 1;
            // Shows the cap gain as the new cap minus the saved one. An old cap of 210 and a new
            // cap of 212 show "+2".
            m_ui.GetWidget<UILabel>("popNum").text = "+" + (m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd - n_popularMax);
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Item2"), 0.65f);
            TweenScaleEx scale = TweenScaleEx.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 0.5f, new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, 0.5f);
            scale.from = Vector3.zero;
            // Popularity's popNum rises from the cap label to 100 units above it. The intellect
            // and strength branches below use their own start and end offsets.
            TweenPosition pos = TweenPosition.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 1.5f, m_ui.GetWidget<Transform>("txtPopularValue").localPosition + new Vector3(0, 100, 0));
            pos.from = m_ui.GetWidget<Transform>("txtPopularValue").localPosition;
            m_ui.GetWidget<Transform>("popNum").gameObject.SetActive(true);

            yield return new WaitForSeconds(1);
            TweenAlpha.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 0.5f, 0).from = 1;
            // The cap label counts from the old cap to the new one. Its left part is fixed to the
            // doctor's current value.
            TweenNumberLabel tweenmax = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtPopularValue").gameObject, 1, m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd);
            tweenmax.formater = m_doctorVO.m_popular + " / {0}";
            tweenmax.from = n_popularMax;
            yield return new WaitForSeconds(0.6f);

            // The bar drains to 0 only if the stat has not reached its 1.15× ceiling. At the
            // ceiling, endRefresh shows the bar full with the locked text instead.
            int addMaxPopular = (int)(m_doctorVO.m_popularSlationary * 1.15f);
            if (addMaxPopular != m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd)
                TweenProgress.Begin(m_ui.GetWidget<UISlider>("processPopular").gameObject, 0.25f, 0);
        }
        //Intellect
        if (n_intellectExp < m_doctorVO.m_intellectExp)
        {
            // Same gain and wrap handling as popularity, applied to the intellect widgets.
            TweenNumberLabel tweennum = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("processIntelletValue").gameObject, 1, m_doctorVO.m_intellectExp);
            tweennum.formater = "{0} / 100";
            tweennum.from = n_intellectExp;
            TweenProgress tween = TweenProgress.Begin(m_ui.GetWidget<UISlider>("processIntellet").gameObject, 1, m_doctorVO.m_intellectExp / 100f);
            tween.from = n_intellectExp / 100f;
            yield return new WaitForSeconds(1.1f);
        }
        else if (n_intellectExp > m_doctorVO.m_intellectExp)
        {
            TweenNumberLabel tweennum = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("processIntelletValue").gameObject, 1, 100);
            tweennum.formater = "{0} / 100";
            tweennum.from = n_intellectExp;
            TweenProgress tween = TweenProgress.Begin(m_ui.GetWidget<UISlider>("processIntellet").gameObject, 1, 1);
            tween.from = n_intellectExp / 100f;

            yield return new WaitForSeconds(1f);
            TweenColor.Begin(m_ui.GetWidget<Transform>("processIntellet").gameObject, 0.25f, Color.white);
            yield return new WaitForSeconds(0.26f);
            TweenColor.Begin(m_ui.GetWidget<Transform>("processIntellet").gameObject, 0.25f, new Color(4 / 255f, 204 / 255f, 97 / 255f));
            yield return new WaitForSeconds(0.26f);
            m_ui.GetWidget<Transform>("popNum").localPosition = m_ui.GetWidget<Transform>("txtIntelletValue").localPosition;
            yield return new WaitForFixedUpdate();
            
            m_ui.GetWidget<UILabel>("popNum").alpha = 1;
            m_ui.GetWidget<UILabel>("popNum").text = "+" + (m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd - n_intellectMax);
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Item2"), 0.65f);
            TweenScaleEx scale = TweenScaleEx.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 0.5f, new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, 0.5f);
            scale.from = Vector3.zero;
            // Intellect's popNum rises from 100 units below its cap label up to the label.
            TweenPosition pos = TweenPosition.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 1.5f, m_ui.GetWidget<Transform>("txtIntelletValue").localPosition + new Vector3(0, 0, 0));
            pos.from = m_ui.GetWidget<Transform>("txtIntelletValue").localPosition + new Vector3(0, -100, 0);
            m_ui.GetWidget<Transform>("popNum").gameObject.SetActive(true);

            yield return new WaitForSeconds(1);
            TweenAlpha.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 0.5f, 0).from = 1;
            TweenNumberLabel tweenmax = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtIntelletValue").gameObject, 1, m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd);
            tweenmax.formater = m_doctorVO.m_intellect + " / {0}";
            tweenmax.from = n_intellectMax;
            yield return new WaitForSeconds(0.6f);

            int addMaxIntellect = (int)(m_doctorVO.m_intellectSlationary * 1.15f);
            if (addMaxIntellect != m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd)
                TweenProgress.Begin(m_ui.GetWidget<UISlider>("processIntellet").gameObject, 0.25f, 0);
        }
        //Strength
        if (n_strengthExp < m_doctorVO.m_strengthExp)
        {
            // Same gain and wrap handling as popularity, applied to the strength widgets.
            TweenNumberLabel tweennum = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("processStrengthValue").gameObject, 1, m_doctorVO.m_strengthExp);
            tweennum.formater = "{0} / 100";
            tweennum.from = n_strengthExp;
            TweenProgress tween = TweenProgress.Begin(m_ui.GetWidget<UISlider>("processStrength").gameObject, 1, m_doctorVO.m_strengthExp / 100f);
            tween.from = n_strengthExp / 100f;
            yield return new WaitForSeconds(1.1f);
        }
        else if (n_strengthExp > m_doctorVO.m_strengthExp)
        {
            TweenNumberLabel tweennum = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("processStrengthValue").gameObject, 1, 100);
            tweennum.formater = "{0} / 100";
            tweennum.from = n_strengthExp;
            TweenProgress tween = TweenProgress.Begin(m_ui.GetWidget<UISlider>("processStrength").gameObject, 1, 1);
            tween.from = n_strengthExp / 100f;

            yield return new WaitForSeconds(1f);
            TweenColor.Begin(m_ui.GetWidget<Transform>("processStrength").gameObject, 0.25f, Color.white);
            yield return new WaitForSeconds(0.26f);
            TweenColor.Begin(m_ui.GetWidget<Transform>("processStrength").gameObject, 0.25f, new Color(4 / 255f, 204 / 255f, 97 / 255f));
            yield return new WaitForSeconds(0.26f);
            m_ui.GetWidget<Transform>("popNum").localPosition = m_ui.GetWidget<Transform>("txtStrengthValue").localPosition;
            yield return new WaitForFixedUpdate();
            
            m_ui.GetWidget<UILabel>("popNum").alpha = 1;
            m_ui.GetWidget<UILabel>("popNum").text = "+" + (m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd - n_strengthMax);
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Item2"), 0.65f);
            TweenScaleEx scale = TweenScaleEx.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 0.5f, new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, 0.5f);
            scale.from = Vector3.zero;
            // Strength's popNum rises from 200 units below its cap label to 100 units below it.
            TweenPosition pos = TweenPosition.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 1.5f, m_ui.GetWidget<Transform>("txtStrengthValue").localPosition + new Vector3(0, -100, 0));
            pos.from = m_ui.GetWidget<Transform>("txtStrengthValue").localPosition + new Vector3(0, -200, 0);
            m_ui.GetWidget<Transform>("popNum").gameObject.SetActive(true);

            yield return new WaitForSeconds(1);
            TweenAlpha.Begin(m_ui.GetWidget<Transform>("popNum").gameObject, 0.5f, 0).from = 1;
            TweenNumberLabel tweenmax = TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtStrengthValue").gameObject, 1, m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd);
            tweenmax.formater = m_doctorVO.m_strength + " / {0}";
            tweenmax.from = n_strengthMax;
            yield return new WaitForSeconds(0.6f);

            int addMaxStrength = (int)(m_doctorVO.m_strengthSlationary * 1.15f);
            if (addMaxStrength != m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd)
                TweenProgress.Begin(m_ui.GetWidget<UISlider>("processStrength").gameObject, 0.25f, 0);
        }
        
        // Final values are written even after the tweens, so every widget ends on the doctor's
        // real values.
        endRefresh();
    }
    /// <summary>
    /// Re-enables clicks and hides popNum. It then saves the doctor's experience and caps as the
    /// n_* snapshot that the next refreshUI compares against, and writes all labels and bars. It
    /// must run after m_doctorVO is set.
    /// </summary>
    protected void endRefresh()
    {
        canClick = true;
        m_ui.GetWidget<Transform>("popNum").gameObject.SetActive(false);
        n_popularExp = m_doctorVO.m_popularExp;
        n_intellectExp = m_doctorVO.m_intellectExp;
        n_strengthExp = m_doctorVO.m_strengthExp;
        n_popularMax = m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd;
        n_intellectMax = m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd;
        n_strengthMax = m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd;
        m_ui.GetWidget("txtPopularValue").SetValue(m_doctorVO.m_popular + " / " + (m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd));
        m_ui.GetWidget("txtIntelletValue").SetValue(m_doctorVO.m_intellect + " / " + (m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd));
        m_ui.GetWidget("txtStrengthValue").SetValue(m_doctorVO.m_strength + " / " + (m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd));

        // Each bar's full length is the base value × 1.15, truncated. Base 200 gives 230.
        int addMaxPopular = (int)(m_doctorVO.m_popularSlationary * 1.15);
        int addMaxIntellect = (int)(m_doctorVO.m_intellectSlationary * 1.15);
        int addMaxStrength = (int)(m_doctorVO.m_strengthSlationary * 1.15);
        // The current bar is the stat value over that ceiling. A value of 150 with base 200 gives
        // 150 / 230 ≈ 0.65.
        m_ui.GetWidget<UISlider>("barPopularCurrent").value = (float)m_doctorVO.m_popular / (float)addMaxPopular;
        m_ui.GetWidget<UISlider>("barIntelletCurrent").value = (float)m_doctorVO.m_intellect / (float)addMaxIntellect;
        m_ui.GetWidget<UISlider>("barStrengthCurrent").value = (float)m_doctorVO.m_strength / (float)addMaxStrength;
        // The middle bar is the current cap (base plus added) over the ceiling. A cap of 215 with
        // base 200 gives 215 / 230 ≈ 0.93.
        m_ui.GetWidget<UISlider>("barPopularMiddle").value = (float)(m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd) / (float)addMaxPopular;
        m_ui.GetWidget<UISlider>("barIntelletMiddle").value = (float)(m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd) / (float)addMaxIntellect;
        m_ui.GetWidget<UISlider>("barStrengthMiddle").value = (float)(m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd) / (float)addMaxStrength;

        m_ui.GetWidget("processPopularValue").SetValue(m_doctorVO.m_popularExp + " / 100");
        m_ui.GetWidget("processIntelletValue").SetValue(m_doctorVO.m_intellectExp + " / 100");
        m_ui.GetWidget("processStrengthValue").SetValue(m_doctorVO.m_strengthExp + " / 100");

        m_ui.GetWidget<UISlider>("processPopular").value = m_doctorVO.m_popularExp / 100f;        
        m_ui.GetWidget<UISlider>("processIntellet").value = m_doctorVO.m_intellectExp / 100f;
        m_ui.GetWidget<UISlider>("processStrength").value = m_doctorVO.m_strengthExp / 100f;
        //满级锁定
        if (addMaxPopular == m_doctorVO.m_popularSlationary + m_doctorVO.m_popularAdd)
        {
            // When the cap equals the ceiling (for example 230 with base 200), the experience
            // label shows the localized "leo_344" text and the bar is forced full. This replaces
            // the experience readout written just above.
            m_ui.GetWidget("processPopularValue").SetValue(Localization.Get("leo_344") + " / 100");
            m_ui.GetWidget<UISlider>("processPopular").value = 1;
        }
        if (addMaxIntellect == m_doctorVO.m_intellectSlationary + m_doctorVO.m_intellectAdd)
        {
            m_ui.GetWidget("processIntelletValue").SetValue(Localization.Get("leo_344") + " / 100");
            m_ui.GetWidget<UISlider>("processIntellet").value = 1;
        }
        if (addMaxStrength == m_doctorVO.m_strengthSlationary + m_doctorVO.m_strengthAdd)
        {
            m_ui.GetWidget("processStrengthValue").SetValue(Localization.Get("leo_344") + " / 100");
            m_ui.GetWidget<UISlider>("processStrength").value = 1;
        }
    }

    /// <summary>
    /// Runs after a use so the scroll items refresh without reloading the list.
    /// </summary>
    protected void refreshScroll()
    {
        FruitItem[] fruts = m_ui.GetWidget<Transform>("ScrollView").GetComponentsInChildren<FruitItem>();
        foreach (FruitItem fruit in fruts)
        {
            // Every FruitItem gets the same fixed argument instead of its own id. What that
            // argument does is decided inside FruitItem.
            fruit.setIcon("HAYWIRE");
        }
    }
}
