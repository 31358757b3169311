using UnityEngine;
using System.Collections.Generic;
using Robust;

public class FruitItem : MonoBehaviour
{
    public GameObject kuang;
    public UILabel num;
    public UISprite uiicon;
    static Color m_grayColor = new Color(0.2f, 0.2f, 0.2f);
    protected string m_itemId;
    public bool canUse;

    public void setIcon(string _id = "HAYWIRE")
    {
        if (_id != "HAYWIRE")
        {
            this.m_itemId = _id;
            this.kuang.gameObject.SetActive(false);
        }

        ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
        num.text = profileProxy.GetBookNumById(m_itemId).ToString();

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

        switch (m_itemId)
        {
            case "30101":
                rewardType = 35;
                break;
            case "30102":
                rewardType = 36;
                break;
            case "30103":
                rewardType = 37;
                break;
            case "30111":
                rewardType = 38;
                break;
            case "30112":
                rewardType = 39;
                break;
            case "30113":
                rewardType = 40;
                break;
            case "30121":
                rewardType = 41;
                break;
            case "30122":
                rewardType = 42;
                break;
            case "30123":
                rewardType = 43;
                break;
            case "30201":
                rewardType = 44;
                break;
            case "30211":
                rewardType = 45;
                break;
            case "30221":
                rewardType = 46;
                break;
            case "30301":
                rewardType = 50;
                break;
            case "30311":
                rewardType = 51;
                break;
            case "30321":
                rewardType = 52;
                break;
            case "30401":
                rewardType = 81;
                break;
            case "30411":
                rewardType = 82;
                break;
            case "30421":
                rewardType = 83;
                break;
            case "30422":
                rewardType = 86;
                break;
        }
        t_reward.m_rewardType = rewardType;
        t_reward.GetIcon(out imgName, out atlasName);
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
        this.kuang.gameObject.SetActive(false);
        if (clickId == m_itemId)
        {
            kuang.gameObject.SetActive(true);
        }
    }
}
