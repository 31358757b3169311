/*
 * Serializable record tying an ID and a GameEnums type to one string.
 */
using System;

[Serializable]
public class MeotterStrVO
{
    public string m_id;
    public GameEnums m_type;
    public string m_string;
}
