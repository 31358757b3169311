/*
 * Serializable record of one clothing set: avatar part names for body, arm, foot and two ornament
 * slots, plus weight, icon, price, display name, designer ID and unlock switch.
 */
using System;

[Serializable]
public class ClothingGroupVO
{
    public string m_id;
    public string m_avatarBody;
    public string m_avatarArm;
    public string m_avatarFoot;
    public string m_avatarHeadOrnaments;
    public string m_avatarBodyOrnaments;
    public int m_weight;

    public string m_icon;
    public int m_price;
    //名称
    public LabelString m_displayName;
    //版权ID
    public string m_designerID;
    public string m_unlockSwitch;
}
