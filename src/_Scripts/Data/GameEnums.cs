using System;
using System.Reflection;

/// <summary>
/// A value of one of the game's enumerations as the settings data give it (mission, reward, unlock, gift pack,
/// story node types ...): a number, or the name of a constant of one of the NAMED types, e.g. "REWARD_COIN".
/// </summary>
[Serializable]
public class GameEnums
{
    public int m_value;

    // mission types of the mission boards (MissionBoardVO.m_missions): the numbers MissionTriggerVO carries
    public static class MissionType
    {
        public const int BUILD_SICKROOM = 1;    // BuildingSickroomCmd: a sickroom was built
        public const int FIRST_DOCTOR = 4;      // HireDoctorCmd: a doctor was hired
    }

    /// <summary>
    /// Searched in this order, and the first type with a constant of that name wins; MissionType
    /// here is the nested class, searched before global::MissionType.
    /// </summary>
    static readonly Type[] NAMED = { typeof(MissionType), typeof(global::MissionType), typeof(RewardType) };

    public static bool TryParse(string s, out GameEnums result)
    {
        result = null;
        int value;
        // A numeral is read as a number before any name lookup; one outside int range fails both
        // and gives false.
        if (!int.TryParse(s, out value) && !tryGetNamed(s, out value))
        {
            return false;
        }
        result = new GameEnums();
        result.m_value = value;
        return true;
    }

    // settings JSON (Newtonsoft) gives the value as a name or a number
    public static implicit operator GameEnums(string s)
    {
        GameEnums result;
        if (!TryParse(s, out result))
        {
            throw new FormatException("not a GameEnums value: " + s);
        }
        return result;
    }

    public static implicit operator GameEnums(long value)
    {
        GameEnums result = new GameEnums();
        result.m_value = (int)value;
        return result;
    }

    static bool tryGetNamed(string name, out int value)
    {
        value = 0;
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        foreach (Type t in NAMED)
        {
            // The name must match in case: "reward_coin" finds nothing.
            FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (f != null)
            {
                // Convert.ToInt32 takes an enum member as well as an int constant.
                value = Convert.ToInt32(f.GetValue(null));
                return true;
            }
        }
        return false;
    }
}
