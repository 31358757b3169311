/// <summary>
/// Data record for one face option: display name, avatar and icon names, price, designer ID and
/// unlock switch.
/// </summary>
public class FaceAvatarVO
{
    public string m_id;
    public LabelString m_displayName;
    public string m_avatar;
    public string m_icon;
    public int m_price;
    public string m_designerID;
    public string m_unlockSwitch;
}
