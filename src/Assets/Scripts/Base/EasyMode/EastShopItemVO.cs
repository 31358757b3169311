/// <summary>
/// Data record for one shop entry: cost type and count, item type and count, and a label.
/// </summary>
public class EastShopItemVO
{
    public int m_id;
    public int m_costType;
    public int m_costCount;
    public int m_itemType;
    public int m_itemCount;
    public LabelString m_shopLabel;
}
