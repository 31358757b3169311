/*
 * Tracks story nodes and timeline rewards. The static configuration comes from SetStoryNodeData
 * and the player's progress from LoadSaveData. Each saved list is mirrored by a HashSet for fast
 * lookup, and the mutating methods update both. Unlocking a node also flags it as new; that and
 * clearing the new flags both send notification "10-14". A timeline reward can be fetched once all
 * its linked nodes are unlocked, and is visible once any of them is.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using HospitalMap;
using UnityEngine;

public class TimelineProxy : Proxy
{
    protected List<StoryNodeVO> m_storyNodeList;
    protected List<StoryTimeLineVO> m_storyTimelineList;
    protected List<string> m_unlockedStoryNode;
    protected List<string> m_newStoryNode;
    protected List<string> m_fetchedTimeline;
    protected AllSaveData m_allSaveData;

    protected Dictionary<string, StoryNodeVO> m_storyNodeDic;
    protected Dictionary<string, StoryTimeLineVO> m_storyTimelineDic;
    protected HashSet<string> m_unlockedStoryNodeSet;
    protected HashSet<string> m_newStoryNodeSet;
    protected HashSet<string> m_fetchedTimelineSet;

    /// <summary>
    /// root的上一个节点，如果BegerID没有被解锁，则任何节点都不会被刷出来
    /// </summary>
    private const string BeggerID = "0";

    public TimelineProxy() : base("proxy_timeline") { }

    /// <summary>
    /// Dictionary.Add throws if two nodes or two timelines share an id.
    /// </summary>
    public void SetStoryNodeData(List<StoryNodeVO> storyNodes, List<StoryTimeLineVO> storyTimeline)
    {
        m_storyNodeList = storyNodes;
        m_storyTimelineList = storyTimeline;
        m_storyNodeDic = new Dictionary<string, StoryNodeVO>();
        m_storyTimelineDic = new Dictionary<string, StoryTimeLineVO>();

        for (int i = 0; i < m_storyNodeList.Count; i++)
        {
            m_storyNodeDic.Add(m_storyNodeList[i].m_id, m_storyNodeList[i]);
        }
        for (int i = 0; i < m_storyTimelineList.Count; i++)
        {
            m_storyTimelineDic.Add(m_storyTimelineList[i].m_id, m_storyTimelineList[i]);
        }
    }

    public void LoadSaveData(AllSaveData saveData)
    {
        m_allSaveData = saveData;
        // Null lists are replaced inside the save object itself, so later additions through these
        // fields are written into the save.
        if (saveData.m_unlockedStoryNode == null)
            saveData.m_unlockedStoryNode = new List<string>();
        if (saveData.m_newStoryNode == null)
            saveData.m_newStoryNode = new List<string>();
        if (saveData.m_fetchedTimeline == null)
            saveData.m_fetchedTimeline = new List<string>();

        m_unlockedStoryNode = saveData.m_unlockedStoryNode;
        m_newStoryNode = saveData.m_newStoryNode;
        m_fetchedTimeline = saveData.m_fetchedTimeline;

        m_unlockedStoryNodeSet = new HashSet<string>();
        m_newStoryNodeSet = new HashSet<string>();
        m_fetchedTimelineSet = new HashSet<string>();

        foreach (string unlocked in m_unlockedStoryNode)
        {
            m_unlockedStoryNodeSet.Add(unlocked);
        }

        foreach (string newItem in m_newStoryNode)
        {
            m_newStoryNodeSet.Add(newItem);
        }
        
        for (int i = 0; i < m_fetchedTimeline.Count; i++)
        {
            m_fetchedTimelineSet.Add(m_fetchedTimeline[i]);
        }
    }

    public void UnlockTimeline()
    {
        m_allSaveData.m_profileVO.m_timelineAvailable = true;
    }

    public bool IS_TIMELINE_AVAILABLE
    {
        get { return m_allSaveData.m_profileVO.m_timelineAvailable; }
    }

    public List<string> UNLOCKED_STORY_NODE
    {
        get { return m_unlockedStoryNode; }
    }

    public List<StoryTimeLineVO> STORY_TIME_LINES
    {
        get { return m_storyTimelineList; }
    }

    /// <summary>
    /// Returns every node not yet unlocked, ignoring preconditions.
    /// </summary>
    public List<StoryNodeVO> AVAILABLE_STORY_NODE
    {
        get
        {
            List<StoryNodeVO> result = new List<StoryNodeVO>();

            for (int i = 0; i < m_storyNodeList.Count; i++)
            {
                var node = m_storyNodeList[i];
                if (!m_unlockedStoryNodeSet.Contains(node.m_id))
                {
                    result.Add(node);
                }
            }
            return result;
        }
    }

    public List<StoryNodeVO> AVAILABLE_BEGGAR_STORY_NODE
    {
        get
        {
            List<StoryNodeVO> result = new List<StoryNodeVO>();

            for (int i = 0; i < m_storyNodeList.Count; i++)
            {
                var node = m_storyNodeList[i];
                if (!m_unlockedStoryNodeSet.Contains(node.m_id))
                {
                    // Only the first precondition is checked, so every listed node needs at least
                    // one.
                    if (node.m_preConditions[0].m_conditionNodeID == BeggerID)
                    {
                        result.Add(node);
                    }

                }
            }
            return result;
        }
    }

    /// <summary>
    /// 当前可以被抽出的剧情节点,诊室额外处理
    /// </summary>
    public List<StoryNodeVO> CURRENT_DROPABLE_STORY_NODE
    {
        get
        {
            List<StoryNodeVO> result = null;

            SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
            List<StoryNodeVO> availableNodes = AVAILABLE_STORY_NODE;
            result = new List<StoryNodeVO>();

            for (int i = 0; i < availableNodes.Count; i++)
            {
                StoryNodeVO node = availableNodes[i];
                bool conditionPass = true;
                // Type 0 needs the node unlocked. Type 2 needs it not unlocked. Type 3 needs the
                // sickroom with that id past DONT_UNLOCK. Type 4 always excludes the node. Other
                // types are ignored. A node is kept only if every condition passes.
                foreach (StoryPreConditionVO condition in node.m_preConditions)
                {
                    switch (condition.m_preConditionType)
                    {
                        case 0:
                            if (!HasStoryUnlocked(condition.m_conditionNodeID))
                            {
                                conditionPass = false;
                            }
                            break;
                        case 3:
                            if (sickroomProxy.GetSickroomStatusById(condition.m_conditionNodeID).m_status == SickroomStatusVO.DONT_UNLOCK)
                            {
                                conditionPass = false;
                            }
                            break;
                        case 2:
                            if (HasStoryUnlocked(condition.m_conditionNodeID))
                            {
                                conditionPass = false;
                            }
                            break;
                        case 4:
                            conditionPass = false;
                            break;
                        default:
                            break;
                    }
                }
                if (conditionPass)
                {
                    result.Add(node);
                }
            }

            return result;
        }
    }

    public bool HasStoryUnlocked(string id)
    {
        return m_unlockedStoryNodeSet.Contains(id);
    }

    public bool HasTimelineFetched(string id)
    {
        return m_fetchedTimelineSet.Contains(id);
    }

    public void UnlockStoryNode(string id)
    {
        //存在则抛出异常，玩家资料已损坏，
        if (m_unlockedStoryNodeSet.Contains(id))
        {
            throw new System.Exception("[TimelineProxy]: UnlockStoryNode, the story node already unlocked.");
        }

        // The id goes into the saved unlocked list and the saved new list, each with its matching
        // set.
        m_unlockedStoryNode.Add(id);
        m_unlockedStoryNodeSet.Add(id);

        m_newStoryNode.Add(id);
        m_newStoryNodeSet.Add(id);

        // 通知timeline没有读取的剧情数量
        SendNotification("10-14");
    }

    public void FetchTimelineReward(string id)
    {
        // This method does not check for an earlier fetch; IsTimelineCanBeFetch does.
        m_fetchedTimeline.Add(id);
        m_fetchedTimelineSet.Add(id);

        RewardVO reward = new RewardVO();
        // A single gem reward, sized by the timeline's configured gem count, is sent with
        // notification "07-02".
        reward.m_count = GetTimeLineById(id).m_gemReward;
        reward.m_rewardType = RewardType.REWARD_GEM;
        SendNotification("07-02", new RewardVO[] { reward }, "Timeline");
        SendNotification("10-09", null, id);
    }

    public bool HasStoryNode(string id)
    {
        return m_storyNodeDic.ContainsKey(id);
    }

    public StoryNodeVO GetStoryNodeById(string id)
    {
        if (!m_storyNodeDic.ContainsKey(id))
        {
            Debug.LogError("can not find node: " + id);
        }
        // A missing id is logged, then the indexer throws KeyNotFoundException.
        return m_storyNodeDic[id];
    }

    public StoryTimeLineVO GetTimeLineById(string id)
    {
        return m_storyTimelineDic[id];
    }

    public bool HasNewStoryNode()
    {
        return m_newStoryNodeSet.Count > 0;
    }

    public bool IsNewStoryNode(string node)
    {
        return m_newStoryNodeSet.Contains(node);
    }

    public void CleanNewStoryNodeFlag(string storyNodeId)
    {
        // The Contains checks make clearing an id that is not flagged a no-op, though the
        // notification is still sent.
        if (m_newStoryNode.Contains(storyNodeId))
            m_newStoryNode.Remove(storyNodeId);
        if (m_newStoryNodeSet.Contains(storyNodeId))
            m_newStoryNodeSet.Remove(storyNodeId);
        // 通知timeline没有读取的剧情数量
        SendNotification("10-14");
    }

    public void CleanAllNewStoryNodeFlag()
    {
        m_newStoryNode.Clear();
        m_newStoryNodeSet.Clear();
        // 通知timeline没有读取的剧情数量
        SendNotification("10-14");
    }

    public bool IsTimelineCanBeFetch(string id)
    {
        // A fetched timeline is refused first. Then every linked node must be unlocked, so an
        // empty link array returns true.
        if(HasTimelineFetched(id))
        {
            return false;
        }
        StoryTimeLineVO vo = GetTimeLineById(id);
        for (int i = 0; i < vo.m_linkedNodes.Length; i++)
        {
            if (!HasStoryUnlocked(vo.m_linkedNodes[i]))
            {
                return false;
            }
        }
        return true;
    }

    public bool IsTimelineVisiable(string id)
    {
        // Any one unlocked linked node is enough, so an empty link array returns false.
        StoryTimeLineVO vo = GetTimeLineById(id);
        for (int i = 0; i < vo.m_linkedNodes.Length; i++)
        {
            if (HasStoryUnlocked(vo.m_linkedNodes[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsNextAge()
    {
        // Checks a single fixed node id in the unlocked list.
        return UNLOCKED_STORY_NODE.Contains("StoryItem95");
    }
}
