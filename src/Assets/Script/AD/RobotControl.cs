/*
 * Picks a quest group from a RandomCardStack, shows the matching left and right icons, stores the
 * group in QUEST_GROUP and then runs the onTrigger delegates, so listeners can read it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotControl : MonoBehaviour {
    public Sprite[] LeftGroup;
    public Sprite[] RightGroup;
    public SpriteRenderer LeftIconSprite;
    public SpriteRenderer RightIconSprite;

    public bool DoRandomOnShow;

    public List<EventDelegate> onTrigger = new List<EventDelegate>();
    public int QUEST_GROUP { get; set; }
    
    RandomCardStack m_stack;

    void Awake()
    {
        // The stack is sized from LeftGroup alone, as LeftGroup.Length - 1.
        m_stack = new RandomCardStack(LeftGroup.Length-1, 3);
    }

    void OnEnable()
    {
        if (DoRandomOnShow)
        {
            RandomQuest();
        }
    }

    public void RandomQuest()
    {
        var rand = m_stack.NextValue;

        // Bounds are checked per array, so a value outside RightGroup still updates the left icon.
        if (LeftIconSprite != null && rand >= 0 && rand < LeftGroup.Length)
        {
            LeftIconSprite.sprite = LeftGroup[rand];
        }
        if (RightIconSprite != null && rand >= 0 && rand < RightGroup.Length)
        {
            RightIconSprite.sprite = RightGroup[rand];
        }

        QUEST_GROUP = rand;
        EventDelegate.Execute(onTrigger);

    }
    
}
