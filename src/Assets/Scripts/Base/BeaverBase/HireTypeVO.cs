/// <summary>
/// Data record for one hire option. GetPrice returns a Price tagged with m_hireMoneyType, valued
/// m_hireCoinCost when that type is 0 and m_hireGemCost for any other type, so type 1 with gem cost
/// 50 yields value 50.
/// </summary>
public class HireTypeVO
{
    public string m_id;
    public LabelString m_displayName;
    public GameEnums m_unlockFunction;
    public string m_icon;
    public LabelString m_hireDesc;
    public string m_doctorGroup;
    public int m_hireCoinCost;
    public int m_hireGemCost;
    public int m_hireMoneyType;
    public int m_whiteNumber;
    public int m_greenNumber;
    public int m_goldNumber;
    public int m_orangeNumber;
    public int m_purpleNumber;

    public Price GetPrice()
    {
        Price price = new Price(0, m_hireMoneyType);
        if (m_hireMoneyType == 0)
        {
            price._value = m_hireCoinCost;
        } else
        {
            price._value = m_hireGemCost;
        }
        return price;
    }
}
