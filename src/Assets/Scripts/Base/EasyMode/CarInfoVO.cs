/// <summary>
/// Data record for one car: ID, level, name and description, two integer rates, and a ticket name.
/// </summary>
public class CarInfoVO
{
    public string m_ID;
    public int m_CarLevel;
    public LabelString m_CarName;
    public int m_Rate;
    public int m_NpcRate;
    public string m_CarTicket;
    public LabelString m_CarDescription;
}
