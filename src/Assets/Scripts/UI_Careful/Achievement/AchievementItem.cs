/*
 * Shows one row of the achievement list. A caller fills the labels, icon, progress bar and three
 * crown slots through the setters, and switches between the claim button and the already-done
 * label. Start wires the button to onGetReward, which sends achievementType to GameFacade as
 * notification "24-02". A claim can only be sent once achievementType is set to something other
 * than -1.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
    public UILabel name;
    public UILabel description;
    public UILabel expBarText;
    public UILabel rewardNumText;
    public UILabel alreadyDoneText;
    public UILabel txtAlreadyGot;
    public UILabel txtGet;

    public UISprite icon;
    public UISprite crownDisable1;
    public UISprite crownFinish1;

    public UISprite crownDisable2;
    public UISprite crownFinish2;

    public UISprite crownDisable3;
    public UISprite crownFinish3;

    public UIButton uiBtn;

    public UISlider expBar;

    /// <summary>
    /// A value of -1 means the type is not set, and onGetReward logs an error instead of sending.
    /// </summary>
    public int achievementType = -1;

    public GameObject rewardInfo;

    // Use this for initialization
    void Start()
    {
        // Clearing first removes any onClick handlers set in the inspector, so onGetReward is the
        // only handler.
        uiBtn.onClick.Clear();
        uiBtn.onClick.Add(new EventDelegate(onGetReward));
    }

    /// <summary>
    /// Each crown has a disabled sprite and a finished sprite, and exactly one of the pair is
    /// active after this call.
    /// </summary>
    public void SetAchievement1CrownStatus(bool enable)
    {
        if (enable)
        {
            crownDisable1.gameObject.SetActive(false);
            crownFinish1.gameObject.SetActive(true);
        }
        else
        {
            crownDisable1.gameObject.SetActive(true);
            crownFinish1.gameObject.SetActive(false);
        }
    }

    public void SetAchievement2CrownStatus(bool enable)
    {
        if (enable)
        {
            crownDisable2.gameObject.SetActive(false);
            crownFinish2.gameObject.SetActive(true);
        }
        else
        {
            crownDisable2.gameObject.SetActive(true);
            crownFinish2.gameObject.SetActive(false);
        }
    }

    public void SetAchievement3CrownStatus(bool enable)
    {
        if (enable)
        {
            crownDisable3.gameObject.SetActive(false);
            crownFinish3.gameObject.SetActive(true);
        }
        else
        {
            crownDisable3.gameObject.SetActive(true);
            crownFinish3.gameObject.SetActive(false);
        }
    }

    public void SetAchievementItemIcon(string name)
    {
        icon.spriteName = name;
        // Resizes the sprite to its native pixel size so a new sprite with different dimensions is
        // not stretched.
        icon.MakePixelPerfect();
    }

    /// <summary>
    /// The button stays visible in both states, unlike HideBtn. Only its enabled flag changes, and
    /// txtGet and txtAlreadyGot swap places.
    /// </summary>
    public void SetBtnEnable(bool enable)
    {
        if (enable)
        {
            uiBtn.isEnabled = true;
            txtGet.gameObject.SetActive(true);
            txtAlreadyGot.gameObject.SetActive(false);
        }
        else
        {
            uiBtn.isEnabled = false;
            txtGet.gameObject.SetActive(false);
            txtAlreadyGot.gameObject.SetActive(true);
        }
    }

    public void HideBtn()
    {
        uiBtn.gameObject.SetActive(false);
        rewardInfo.SetActive(false);
        alreadyDoneText.gameObject.SetActive(true);
    }

    public void HideExpBar()
    {
        expBar.gameObject.SetActive(false);
    }

    public void ShowExpBar()
    {
        expBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores the button and hides alreadyDoneText but leaves rewardInfo in whatever state
    /// HideBtn left it.
    /// </summary>
    public void ShowBtn()
    {
        uiBtn.gameObject.SetActive(true);
        alreadyDoneText.gameObject.SetActive(false);
    }

    public void SetBtnText(int value)
    {
        // For example, a value of 50 makes the label read +50.
        rewardNumText.text = "+" + value.ToString();
    }

    public void SetExpBarValue(float value)
    {
        // UISlider values run from 0 to 1, so callers pass progress as a fraction.
        expBar.value = value;
    }

    public void SetExpBarText(string str)
    {
        expBarText.text = str;
    }

    public void onGetReward()
    {
        if (achievementType == -1)
        {
            Debug.LogError("AchievementItem:" + name.text + "'s Type Error!");
            return;
        }

        GameFacade.Instance.SendNotification("24-02", achievementType);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
