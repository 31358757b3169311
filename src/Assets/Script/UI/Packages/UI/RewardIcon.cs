/*
 * Shows one reward as an icon with an optional count badge, and a hint popup while pressed.
 * SetReward loads the icon's atlas when needed, sets the sprite and badge, and stores the hint
 * text that onPress later shows.
 */
using UnityEngine;


/// <summary>
/// 奖励图标及数量集合
/// </summary>
public class RewardIcon : MonoBehaviour
{
    //奖励图标，占位用
    public UISprite m_icon;
    //奖励角标
    public UILabel m_txtBadge;

    //长按显示的widget
    public GameObject m_pressShowObj;
    //显示的文本
    public UILabel m_txtPressShowText;

    //奖励
    protected RewardVO m_reward;
    //奖励说明文本;
    protected string m_hint;

    public void Show(bool show)
    {
        this.gameObject.SetActive(show);
    }

    /// <summary>
    /// 设置奖励图标
    /// </summary>
    /// <param name="reward"></param>
    public void SetReward(RewardVO reward)
    {
        // A null reward only hides the icon; the previous reward, hint and badge are kept.
        if (reward == null)
        {
            Debug.LogWarning("SetRewardFailed  reward null");
            m_icon.gameObject.SetActive(false);
            return;
        }
        m_reward = reward;

        int count = 0;
        string spriteName, atlasName;
        reward.GetIcon(out spriteName, out atlasName);
        // The atlas is loaded only when the icon has none or a different one; an empty atlas name
        // keeps the current atlas.
        if(m_icon.atlas == null  || m_icon.atlas.name != atlasName)
        {
            if(!string.IsNullOrEmpty(atlasName))
            {
                UIAtlas atlas = ResourceCache.Load<UIAtlas>("Atlas/" + atlasName, true);
                m_icon.atlas = atlas;
            }
        }
        string name, desc;
        // Fills m_hint and the count; name and desc are not used here.
        GameUtils.GetRewardInfo(reward, out name, out desc, out m_hint, out count);
        m_icon.spriteName = spriteName;
        m_icon.MakePixelPerfect();

        // A count of 1 or less hides the badge, so single rewards show no number.
        if (count > 1)
        {
            m_txtBadge.gameObject.SetActive(true);
            m_txtBadge.text = count.ToString();
        }
        else
        {
            m_txtBadge.gameObject.SetActive(false);
        }
        //藏品类奖励不显示徽标
        if (reward.m_rewardType == RewardType.MATERIAL_REWARD_SMALL
            || reward.m_rewardType == RewardType.MATERIAL_REWARD_MIDDLE
            || reward.m_rewardType == RewardType.MATERIAL_REWARD_BIG
            || reward.m_rewardType == RewardType.SPECIAL_DOCTOR_RANDOM_PROP
        )
        {
            m_txtBadge.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 长按显示
    /// </summary>
    public void onPress()
    {
        if (m_pressShowObj == null)
        {
            return;
        }
        
        // Shows the hint from the most recent successful SetReward, or null if none has run.
        m_txtPressShowText.text = m_hint;
        m_pressShowObj.SetActive(true);
        
    }

    public void onRelease()
    {
        if (m_pressShowObj == null)
        {
            return;
        }

        m_pressShowObj.SetActive(false);
    }
    
}
