/*
 * Tracks each configured game event through three numeric states (0, 1 and 2) and keeps an index
 * of which events are listening for which condition type. SetEvents must run first: it keeps only
 * open events and fills m_eventDic. LoadSaveData then binds to the saved status list and builds
 * the condition index from each event's current state. TriggerEvent uses that index to bump
 * counters and move events forward, and GetEventReward sends a reward and completes an event.
 * Status objects are the same instances held in the save data's list, so every change lands
 * directly in what gets saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventProxy : PureMVC.Patterns.Proxy {
    /// <summary>
    /// After SetEvents this holds only open events. It is the same list instance the caller passed,
    /// so closed events are also removed from the caller's list.
    /// </summary>
    protected List<GameEventVO> m_eventList;

    protected List<EventStatusVO> m_eventStatusList;
    protected Dictionary<string, EventStatusVO> m_eventStatusDic;

    /// <summary>
    /// Maps a condition type to the ids of events currently listening for it. An event in state 0
    /// is listed under each of its active condition types, one in state 1 only under its overdue
    /// condition type, and one in state 2 under none.
    /// </summary>
    protected Dictionary<int, List<string>> m_eventCondictionDic;
    protected Dictionary<string, GameEventVO> m_eventDic;

    public new const string NAME = "proxy_event";
    public EventProxy() : base("proxy_event")
    { }

    public void SetEvents(List<GameEventVO> eventData)
    {
        m_eventList = eventData;
        m_eventDic = new Dictionary<string, GameEventVO>();
        // Closed events are collected here and removed after the loop, because removing from
        // m_eventList while enumerating it with foreach would throw InvalidOperationException.
        List<GameEventVO> rmlist = new List<GameEventVO>();
        foreach(var e in m_eventList)
        {
            // Dictionary.Add throws if two open events share an id.
            if (e.m_open)
                m_eventDic.Add(e.m_id, e);
            else
                rmlist.Add(e);
        }
        foreach(var e in rmlist)
        {
            m_eventList.Remove(e);
        }
    }

    public void LoadSaveData(AllSaveData saveData)
    {
        // A null list is replaced on the save data object itself, so statuses created later by
        // GetEventStatusById are stored with the save data.
        if (saveData.m_eventStatus == null)
            saveData.m_eventStatus = new List<EventStatusVO>();
        m_eventStatusList = saveData.m_eventStatus;
        m_eventStatusDic = new Dictionary<string, EventStatusVO>();
        for(int i = 0; i < m_eventStatusList.Count; ++i)
        {
            string key = m_eventStatusList[i].m_id;
            // For a duplicate id the first entry wins; later duplicates are only logged and stay
            // in the list.
            if (m_eventStatusDic.ContainsKey(key))
            {
                Debug.LogWarning("The key already exist: " + key);
            }
            else
                m_eventStatusDic.Add(key, m_eventStatusList[i]);
        }

        // This step reads m_eventList and m_eventDic, so SetEvents must have run first.
        m_eventCondictionDic = new Dictionary<int, List<string>>();
        for(int i = 0; i < m_eventList.Count; ++i)
        {
            var ge = m_eventList[i];
            // An open event with no saved status gets a fresh state-0 status here. New events
            // therefore start listening on their active conditions.
            var egs = GetEventStatusById(ge.m_id);
            if (egs.m_status == 2)
                continue;

            if(egs.m_status == 0)
            {
                for (int j = 0; j < ge.m_activeConditions.Length; ++j)
                    addEventCondiction(ge.m_activeConditions[j].m_conditionType, ge.m_id);
            }
            else if(egs.m_status == 1)
            {
                addEventCondiction(ge.m_overdueCondition.m_conditionType, ge.m_id);
            }
        }
    }

    public List<EventStatusVO> EVENT_STATUS_LIST
    {
        get
        {
            return m_eventStatusList;
        }
    }

    public GameEventVO GetEventById(string id)
    {
        return m_eventDic[id];
    }

    /// <summary>
    /// Returns null for an id that is not an open event. Otherwise it returns the saved status, or
    /// creates one with one zero counter per active condition and appends it to both the list and
    /// the dictionary, so it persists.
    /// </summary>
    public EventStatusVO GetEventStatusById(string id)
    {
        EventStatusVO vo = null;
        if(m_eventDic.ContainsKey(id))
        {
            var gev = m_eventDic[id];
            if (m_eventStatusDic.ContainsKey(id))
                vo = m_eventStatusDic[id];
            else
            {
                vo = new EventStatusVO();
                vo.m_id = id;
                vo.m_status = 0;
                vo.m_choosedReward = 0;
                vo.m_finishCount = new List<int>();
                for(int i = 0; i < gev.m_activeConditions.Length; ++i)
                {
                    vo.m_finishCount.Add(0);
                }
                vo.m_overdueFinishCount = 0;
                m_eventStatusList.Add(vo);
                m_eventStatusDic.Add(id, vo);
            }
        }
        return vo;
    }

    public void TriggerEvent(int type, string target)
    {
        if (!m_eventCondictionDic.ContainsKey(type))
            return;

        // The list is copied because state changes inside the loop add and remove ids in the same
        // index list. Walking the live list by index would skip or revisit entries.
        List<string> checkEvents = new List<string>(m_eventCondictionDic[type]);
        for(int i = 0; i < checkEvents.Count; ++i)
        {
            var gce = GetEventById(checkEvents[i]);
            var esv = GetEventStatusById(checkEvents[i]);
            if (esv.m_status == 0)
            {
                for (int j = 0; j < gce.m_activeConditions.Length; ++j)
                {
                    var gec = gce.m_activeConditions[j];
                    // Only the target is compared; each active condition whose m_targetID equals
                    // target is counted, and the condition's own m_conditionType is not checked
                    // against type. One trigger can bump several counters.
                    if(target == gec.m_targetID)
                    {
                        esv.m_finishCount[j]++;
                        // Example: conditions needing 3 and 1 with counts [3,0] give false; a
                        // trigger that raises the second counter to [3,1] gives true. The event
                        // then switches to state 1.
                        if (isFinishActiveCondictions(gce.m_activeConditions, esv.m_finishCount))
                        {
                            esv.m_status = 1;
                            for (int k = 0; k < gce.m_activeConditions.Length; ++k)
                                removeEventCondiction(gce.m_activeConditions[k].m_conditionType, gce.m_id);
                            addEventCondiction(gce.m_overdueCondition.m_conditionType, gce.m_id);
                            // Sent with notification name "08-01", the event as body and its id as
                            // the type.
                            SendNotification("08-01", gce, gce.m_id);
                        }
                    }
                }
            }
            else if(esv.m_status == 1)
            {
                //活动进行时
                if(target == gce.m_overdueCondition.m_targetID)
                {
                    esv.m_overdueFinishCount++;
                    // The counter rises by one per matching trigger, so equality fires exactly
                    // once when it reaches m_times. makeEventDone resets the counter for
                    // repeatable events.
                    if(esv.m_overdueFinishCount == gce.m_overdueCondition.m_times)
                    {
                        makeEventDone(gce, esv);
                    }
                }
            }
        }
    }

    /// <summary>
    /// isRewardA chooses m_choiceAReward, otherwise m_choiceBReward. The array is sent as "07-02"
    /// with type "GameEvent", and the event is then completed whatever its current state.
    /// </summary>
    public void GetEventReward(string eventId, bool isRewardA = true)
    {
        GameEventVO gev = GetEventById(eventId);
        RewardVO[] rewardList = null;
        if (isRewardA)
            rewardList = gev.m_choiceAReward;
        else
            rewardList = gev.m_choiceBReward;
        SendNotification("07-02", rewardList, "GameEvent");
        EventStatusVO esv = GetEventStatusById(eventId);
        makeEventDone(gev, esv);
    }

    /// <summary>
    /// Creates the id list for a condition type on first use. Ids are not duplicated, so an event
    /// with two active conditions of the same type appears once.
    /// </summary>
    protected void addEventCondiction(int condiction, string eventId)
    {
        List<string> eventList = null;
        if (m_eventCondictionDic.ContainsKey(condiction))
            eventList = m_eventCondictionDic[condiction];
        else
        {
            eventList = new List<string>();
            m_eventCondictionDic.Add(condiction, eventList);
        }
        if (!eventList.Contains(eventId))
            eventList.Add(eventId);
    }

    /// <summary>
    /// The Dictionary indexer throws KeyNotFoundException if this condition type was never
    /// registered.
    /// </summary>
    protected void removeEventCondiction(int condiction, string eventId)
    {
        List<string> eventList = m_eventCondictionDic[condiction];
        eventList.Remove(eventId);
    }

    /// <summary>
    /// Stops listening on the overdue condition. A repeatable event goes back to state 0 with fresh
    /// zero counters and listens on its active condition types again. Any other event stays in
    /// state 2 and listens on nothing.
    /// </summary>
    protected void makeEventDone(GameEventVO gev, EventStatusVO esv)
    {
        List<string> eventList = m_eventCondictionDic[gev.m_overdueCondition.m_conditionType];
        eventList.Remove(gev.m_id);
        if (gev.m_canRepeat)
        {
            esv.m_status = 0;
            esv.m_finishCount.Clear();
            esv.m_overdueFinishCount = 0;
            for (int j = 0; j < gev.m_activeConditions.Length; ++j)
            {
                esv.m_finishCount.Add(0);
                addEventCondiction(gev.m_activeConditions[j].m_conditionType, gev.m_id);
            }
        }
        else
        {
            esv.m_status = 2;
        }
    }

    /// <summary>
    /// Returns true only when every counter has reached its condition's m_times. An empty condition
    /// array returns true, and status must have at least as many entries as gecv.
    /// </summary>
    protected bool isFinishActiveCondictions(GameEventConditionVO[] gecv, List<int> status)
    {
        bool result = true;
        for(int i = 0; i < gecv.Length; ++i)
        {
            if (status[i] < gecv[i].m_times)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
