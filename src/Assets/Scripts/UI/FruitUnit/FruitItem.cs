/*
 * Shows one stat-item cell with its owned count. Calling setIcon with an id binds the cell to that
 * id and hides its frame. Calling it with no argument refreshes the count and icon for the id
 * already stored. The item id maps to a reward type, whose RewardVO supplies the icon's atlas and
 * sprite. OnClickItem runs single selection across cells that all receive the same clicked id.
 */
using UnityEngine;
using System.Collections.Generic;
using Robust;

public class FruitItem : MonoBehaviour
{
    public GameObject kuang;
    public UILabel num;
    public UISprite uiicon;
    /// <summary>
    /// One grey shared by every cell, used to mark items with none owned.
    /// </summary>
    static Color m_grayColor = new Color(0.2f, 0.2f, 0.2f);
    protected string m_itemId;
    public bool canUse;

    /// <summary>
    /// "HAYWIRE" is the default that means "keep the stored id and only refresh"; any other value
    /// rebinds the cell.
    /// </summary>
    public void setIcon(string _id = "HAYWIRE")
    {
        if (_id != "HAYWIRE")
        {
            this.m_itemId = _id;
            this.kuang.SetActive(false);
        }

        ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
        num.text = profileProxy.GetBookNumById(m_itemId).ToString();

        // A count of zero or less greys the icon and sets canUse false; any positive count
        // restores white and sets canUse true.
        if (profileProxy.GetBookNumById(m_itemId) <= 0)
        {
            uiicon.color = m_grayColor;
            canUse = false;
        }
        else
        {
            uiicon.color = UnityEngine.Color.white;
            canUse = true;
        }

        string atlasName = string.Empty;
        string imgName = string.Empty;

        RewardVO t_reward = new RewardVO();
        int rewardType = 0;

        // An id not listed here leaves rewardType at 0, and that is what GetIcon receives.
        switch (m_itemId)
        {
            case "30101":
                rewardType = RewardType.POPULAR_SCROLL_SMALL;
                break;
            case "30102":
                rewardType = RewardType.POPULAR_SCROLL_MID;
                break;
            case "30103":
                rewardType = RewardType.POPULAR_SCROLL_BIG;
                break;
            case "30111":
                rewardType = RewardType.INTELLEGENT_SCROLL_SMALL;
                break;
            case "30112":
                rewardType = RewardType.INTELLEGENT_SCROLL_MID;
                break;
            case "30113":
                rewardType = RewardType.INTELLEGENT_SCROLL_BIG;
                break;
            case "30121":
                rewardType = RewardType.STRENGTH_SCROLL_SMALL;
                break;
            case "30122":
                rewardType = RewardType.STRENGTH_SCROLL_MID;
                break;
            case "30123":
                rewardType = RewardType.STRENGTH_SCROLL_BIG;
                break;
            case "30201":
                rewardType = RewardType.POPULAR_FRUIT;
                break;
            case "30211":
                rewardType = RewardType.INTELLECT_FRUIT;
                break;
            case "30221":
                rewardType = RewardType.STRENGTH_FRUIT;
                break;
            case "30301":
                rewardType = RewardType.POPULAR_MOONCAKE;
                break;
            case "30311":
                rewardType = RewardType.INTELLECT_MOONCAKE;
                break;
            case "30321":
                rewardType = RewardType.STRENGTH_MOONCAKE;
                break;
            case "30401":
                rewardType = RewardType.POPULAR_CHRISTMAS;
                break;
            case "30411":
                rewardType = RewardType.INTELLECT_CHRISTMAS;
                break;
            case "30421":
                rewardType = RewardType.STRENGTH_CHRISTMAS;
                break;
            case "30422":
                rewardType = RewardType.POPULAR_CHOCOLATE;
                break;
        }
        t_reward.m_rewardType = rewardType;
        t_reward.GetIcon(out imgName, out atlasName);
        // When GetIcon returns an empty atlas name, the icon keeps its previous atlas and sprite.
        if (atlasName != string.Empty)
        {
            UIAtlas atlas = ResourceCache.Load<UIAtlas>("Atlas/" + atlasName);
            uiicon.atlas = atlas;
            uiicon.spriteName = imgName;
            uiicon.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 单选逻辑处理
    /// </summary>
    /// <param name="clickId"></param>
    public void OnClickItem(string clickId)
    {
        // Every cell hides its frame first, so after one click only the cell whose id matches
        // shows it.
        this.kuang.SetActive(false);
        if (clickId == m_itemId)
        {
            kuang.SetActive(true);
        }
    }
}
