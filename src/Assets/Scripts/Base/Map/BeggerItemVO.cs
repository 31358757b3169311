/*
 * Serializable record of one trade: pay money type and amount, gain money type and amount, two
 * weights and a type.
 */
using System;

[Serializable]
public class BeggerItemVO
{
    public string m_id;
    public int m_payMoneyType;
    public int m_payNumber;
    public int m_gainMoneyType;
    public int m_gainNumber;
    public int m_weight;
    public int m_weight2;
    public int m_type;
}
