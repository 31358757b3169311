/*
 * Shows one patient gift cell with selection handling. Init binds a CollectibleGiftVO, or reuses
 * the stored one when called with no argument. Because it reads m_cvo and the proxy, it must first
 * run with a non-null gift before InitNum, OnClickItem or canClick. Locked gifts show a black icon
 * and no count. Selecting fades in the frame and use button and sets canUse.
 */
using UnityEngine;
using Robust;

public class GiftBoxItem : MonoBehaviour
{
    public UISprite icon;
    public GameObject useobj2;
    public UILabel num;
    public GameObject kuang;
    public GameObject numobj;
    public GameObject newFlag;
    protected string m_id;
    protected PatientGiftProxy pxPatientGift;
    public bool canUse;
    protected CollectibleGiftVO m_cvo;
    public UISprite NumberBackground;

    public void Init(CollectibleGiftVO cvo = null)
    {
        if (cvo != null)
        {
            m_cvo = cvo;
        }
        pxPatientGift = GameFacade.Instance.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
        m_id = m_cvo.m_id;
        icon.spriteName = m_cvo.m_icon;
        icon.MakePixelPerfect();
        kuang.SetActive(false);
        // Alpha is zeroed as well as deactivated so the next fade-in starts fully transparent.
        kuang.GetComponent<UIWidget>().alpha = 0;
        useobj2.SetActive(false);
        useobj2.GetComponent<UIWidget>().alpha = 0;

        if (pxPatientGift.isLocked(m_cvo.m_id))
        {
            icon.color = Color.black;
            numobj.SetActive(false);
        }
        else
        {
            icon.color = Color.white;
            numobj.SetActive(true);
            num.text = pxPatientGift.GetGiftNum(m_cvo.m_id).ToString();
        }

        newFlag.SetActive(pxPatientGift.isNewItem(m_cvo.m_id));
        // Drop rarity 2 gives a green badge and 3 a yellow one with yellow text; anything else
        // gives cyan.
        switch (m_cvo.m_dropRare)
        {
            case 2:
                NumberBackground.color = NGUIText.ParseColor("04FE82");
                num.color = Color.white;
                break;
            case 3:
                NumberBackground.color = NGUIText.ParseColor("FEE204");
                num.color = NumberBackground.color;
                break;
            default:
                NumberBackground.color = NGUIText.ParseColor("04F5FE");
                num.color = Color.white;
                break;
        }
    }

    public void InitNum()
    {
        if (!pxPatientGift.isLocked(m_cvo.m_id))
        {
            num.text = pxPatientGift.GetGiftNum(m_cvo.m_id).ToString();

            if(pxPatientGift.GetGiftNum(m_cvo.m_id)==0)
            {
                // When the count hits zero, Init with no argument re-runs on the stored gift,
                // which also hides the frame and use button.
                Init();
            }
        }
    }

    /// <summary>
    /// 单选逻辑处理
    /// </summary>
    /// <param name="clickId"></param>
    public void OnClickItem(string clickId = null)
    {
        // Locked or empty gifts ignore clicks and keep their current frame and canUse.
        if (pxPatientGift.isLocked(m_id) || pxPatientGift.GetGiftNum(m_id) <= 0)
        {
            return;
        }

        if (clickId == m_id)
        {
            kuang.SetActive(true);
            // Fades from 0 to full alpha over 0.25 seconds.
            TweenAlpha.Begin(kuang, 0.25f, 1f).from = 0;
            useobj2.SetActive(true);
            TweenAlpha.Begin(useobj2, 0.25f, 1f).from = 0;
            AudioMgr.SharedInstance.PlayButtonClickSE();
            canUse = true;
        }
        else
        {
            kuang.SetActive(false);
            kuang.GetComponent<UIWidget>().alpha = 0;
            useobj2.SetActive(false);
            useobj2.GetComponent<UIWidget>().alpha = 0;
            canUse = false;
        }
    }

    public bool canClick()
    {
        // Uses the same locked and count test that guards OnClickItem.
        if (!pxPatientGift.isLocked(m_id) && pxPatientGift.GetGiftNum(m_id) > 0)
        {
            return true;
        }
        return false;
    }
}
