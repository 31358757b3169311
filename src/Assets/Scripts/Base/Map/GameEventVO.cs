/*
 * Serializable record for one map event: activation conditions, a trigger, an expiry condition,
 * repeat and open flags, a picture and text, and two choice texts with their reward lists.
 */
using System;

[Serializable]
public class GameEventVO
{
    public string m_id;
    public GameEventConditionVO[] m_activeConditions;
    public GameEnums m_trigger;
    public GameEventConditionVO m_overdueCondition;
    public bool m_canRepeat;
    public string m_displayPicture;
    public LabelString m_displayText;
    public bool m_multipleChoice;
    public LabelString m_choiceAText;
    public LabelString m_choiceBText;
    public RewardVO[] m_choiceAReward;
    public RewardVO[] m_choiceBReward;
    public bool m_open;
}
