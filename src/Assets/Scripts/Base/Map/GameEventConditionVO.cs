/*
 * Serializable condition with a type code, target ID and count; TryParse fills one from a
 * dash-separated string such as TYPE-target-3.
 */
using System;

[Serializable]
public class GameEventConditionVO
{
    public int m_conditionType;
    public string m_targetID;
    public int m_times;

    public static bool TryParse(string s, out GameEventConditionVO result)
    {
        // Empty or null input returns true with a null result, so callers must null-check result
        // even on success.
        if (string.IsNullOrEmpty(s))
        {
            result = null;
            return true;
        }
        result = new GameEventConditionVO();
        string[] split = s.Split('-');
        string type = split[0];
        if (split.Length >= 2)
        {
            result.m_targetID = split[1];
        }
        if (split.Length >= 3)
        {
            result.m_times = Int32.Parse(split[2]);
        }
        GameEnums e;
        // Only the first part decides the return value; when it fails, result is still the partly
        // filled object, not null.
        if (GameEnums.TryParse(type, out e))
        {
            result.m_conditionType = e.m_value;
            return true;
        }
        else
        {
            return false;
        }
    }
}
