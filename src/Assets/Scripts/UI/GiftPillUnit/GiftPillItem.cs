/*
 * Fills an icon and a count label for either a collectible gift or a pill, reading the count from
 * a proxy fetched from GameFacade.
 */
using UnityEngine;

public class GiftPillItem : MonoBehaviour
{
    //icon
    public UISprite icon;
    public UILabel num;

    protected CollectibleGiftVO m_giftVO;
    protected PatientGiftProxy pxGift;
    protected PillVO m_pillVO;
    protected PillProxy pxPill;

    public void Init(CollectibleGiftVO gift)
    {
        // Null input leaves the icon and label unchanged.
        if (gift == null)
            return;

        m_giftVO = gift;
        icon.spriteName = gift.m_icon;
        pxGift = GameFacade.Instance.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
        int count = pxGift.GetGiftCount(m_giftVO.m_id);
        num.text = count.ToString();
    }

    public void Init(PillVO pill)
    {
        if (pill == null)
            return;

        m_pillVO = pill;
        // Pills switch the icon to the pill atlas; the gift overload keeps whatever atlas is
        // already set.
        icon.atlas = ResourceCache.Load<UIAtlas>("Atlas/PillAtlas");
        icon.spriteName = m_pillVO.m_icon;
        pxPill = GameFacade.Instance.RetrieveProxy("proxy_pill") as PillProxy;
        int count = pxPill.GetPillCount(m_pillVO.m_id);
        num.text = count.ToString();
    }
}
