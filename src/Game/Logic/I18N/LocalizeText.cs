/// <summary>
/// A string key that turns into text when converted to string. If a LocalizeTextGroup is set, it
/// looks the key up in that group. Otherwise it returns the raw key.
/// </summary>
public class LocalizeText
{
    protected LocalizeTextGroup m_localizeGroup;

    protected string m_key;

    public LocalizeText()
    {
        m_localizeGroup = null;
        m_key = null;
    }

    public LocalizeTextGroup LOCALIZE_GROUP
    {
        set
        {
            m_localizeGroup = value;
        }
    }

    public string KEY
    {
        set
        {
            m_key = value;
        }
    }

    public static implicit operator string(LocalizeText lt)
    {
        if (lt.m_localizeGroup == null)
        {
            return lt.m_key;
        }
        return lt.m_localizeGroup.GetString(lt.m_key);
    }
}
