/*
 * Keeps the player's patient-gift collection and the drop tables that produce random rewards.
 * SetData must run first: it stores the three config lists, points the id, count and new-id lists
 * at the lists held by the saved PatientGiftVO so that edits here change that save object, and
 * caches the proxies used by checkCureNum and canGiveGift. GetFinalRandomReward chains
 * GetRandomItem, a weighted pick of groups without repeats followed by one entry per group, with
 * _GetFinalRandomReward, which turns one entry into a RewardVO. Failed attempts are retried, with
 * a fixed coin reward as the last resort. AddGift updates counts, sends a GetPatientGift event and
 * counts patient cures toward a cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatientGiftProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "proxy_patient_gift";

    public List<CollectibleGiftVO> m_collectibleGiftList;
    public List<DroppedGroupVO> m_droppedGroupList;
    public List<DroppedItemVO> m_droppedItemList;

    /// <summary>
    /// m_GiftId and m_GiftNum are parallel lists: the count for m_GiftId[i] is stored as a decimal
    /// string at m_GiftNum[i].
    /// </summary>
    protected List<string> m_GiftId;
    /// <summary>
    /// Ids first collected since the last clearNew.
    /// </summary>
    protected List<string> m_newGiftId;
    protected List<string> m_GiftNum;

    /// <summary>
    /// Cures counted since the last cooldown; it is reset by SetData and after every third cure,
    /// and it is not part of the save object.
    /// </summary>
    protected int m_curePatientNum;
    /// <summary>
    /// Retry counter for _GetReward, reset by each GetFinalRandomReward call.
    /// </summary>
    private int m_iFinalRewardCount;

    public PatientGiftProxy() : base(NAME) { }

    public void SetData(List<CollectibleGiftVO> _collectibleGift,List<DroppedGroupVO> _droppedGroup, List<DroppedItemVO> _droppedItem)
    {
        m_collectibleGiftList = _collectibleGift;
        m_droppedGroupList = _droppedGroup;
        m_droppedItemList = _droppedItem;

        SaveDataProxy saveProxy = GameFacade.Instance.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        PatientGiftVO giftSave = saveProxy.m_allSavedata.m_patientGiftVO;

        m_GiftId = giftSave.m_GiftId;
        m_GiftNum = giftSave.m_GiftNums;
        m_newGiftId = giftSave.m_newGiftId;
        m_curePatientNum = 0;
        m_pxRemoteConfig = Facade.RetrieveProxy(RemoteConfigProxy.NAME) as RemoteConfigProxy;
        m_pxProfile = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
    }

    /// <summary>
    /// Patients are added without duplicates; removeAllGift later walks this list.
    /// </summary>
    public List<Patient> m_curePatient = new List<Patient>();
    public void AddCurePatient (Patient _patient)
    {
        if (!m_curePatient.Contains(_patient))
            m_curePatient.Add(_patient);
    }
    /// <summary>
    /// Linear search that returns null when no gift set has the id.
    /// </summary>
    public CollectibleGiftVO GetCollectibleGiftById (string _id)
    {
        foreach (CollectibleGiftVO giftSetVo in m_collectibleGiftList)
        {
            if (giftSetVo.m_id == _id)
                return giftSetVo;
        }

        return null;
    }

    public int CollectibleMax
    {
        get { return m_collectibleGiftList.Count; }
    }

    /// <summary>
    /// A known id has its string count parsed and incremented, e.g. "4" becomes "5". A new id is
    /// appended to all three lists with count "1". The event payload is the id plus "-Add" or
    /// "-New".
    /// </summary>
    public void AddGift (string id,bool fromPatient = true)
    {
        if (m_GiftId.Contains(id))
        {
            string num = m_GiftNum[m_GiftId.IndexOf(id)];
            int numInt = int.Parse(num);
            numInt++;
            m_GiftNum[m_GiftId.IndexOf(id)] = numInt.ToString();
            SendNotification("17-01", new EventsInfo("GetPatientGift", id + "-Add"));
        }
        else
        {
            m_GiftId.Add(id);
            m_newGiftId.Add(id);
            m_GiftNum.Add("1");
            SendNotification("17-01", new EventsInfo("GetPatientGift", id + "-New"));
        }
        //病人获得奖励的才计数
        if (fromPatient)
        {
            checkCureNum();
        }
    }

    /// <summary>
    /// Expects the id to be present: an unknown id gives IndexOf -1, and indexing with it throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void ReduceGift(string id)
    {
        string num = m_GiftNum[m_GiftId.IndexOf(id)];
        int numInt = int.Parse(num);
        numInt--;
        m_GiftNum[m_GiftId.IndexOf(id)] = numInt.ToString();
    }

    /// <summary>
    /// Throws on unknown ids like ReduceGift; GetGiftCount returns 0 instead.
    /// </summary>
    public int GetGiftNum(string id)
    {
        return int.Parse(m_GiftNum[m_GiftId.IndexOf(id)]);
    }

    /// <summary>
    /// Locked means the id has never been collected.
    /// </summary>
    public bool isLocked(string id)
    {
        if (m_GiftId.Contains(id))
            return false;
        return true;
    }

    public bool isNewItem(string id)
    {
        if (m_newGiftId.Contains(id))
            return true;
        return false;
    }

    /// <summary>
    /// Only the new markers are cleared; collected ids and counts stay.
    /// </summary>
    public void clearNew()
    {
        m_newGiftId.Clear();
    }

    public bool isNew()
    {
        if (m_newGiftId.Count > 0)
            return true;
        return false;
    }

	public DroppedGroupVO GetDropGroupById (string _id)
	{
		foreach (DroppedGroupVO vo in m_droppedGroupList)
		{
			if (vo.m_id == _id)
				return vo;
		}
		return null;
	}

    /**
     *  根据掉落ID 获取掉落Item 对象
     * 
     **/
	public DroppedItemVO GetDropItemById (string _id)
	{
        if (string.IsNullOrEmpty(_id))
            return null;
		foreach (DroppedItemVO vo in m_droppedItemList)
		{
			if (vo.m_id == _id)
				return vo;
		}
		return null;
	}

    /// <summary>
    /// Groups with positive weight are candidates. From them, min(m_maxDropCount, candidates)
    /// distinct groups are drawn by weight, and one entry is taken uniformly from each drawn group.
    /// E.g. weights 5,0,3,2,0 with m_maxDropCount 2 leave three candidates, of which two are drawn.
    /// </summary>
    public List<DroppedItemSetVO> GetRandomItem(string _id)
    {
        DroppedGroupVO vo = GetDropGroupById(_id);

        if (vo == null)
        {
            Debug.LogWarning("PatientGiftProxy GetRandomItem Failed  " + _id);
            return null;
        }

        List<DroppedItemSetVO[]> groubLis = new List<DroppedItemSetVO[]>();
        List<int> weightLis = new List<int>();
        List<DroppedItemSetVO[]> pickLis = new List<DroppedItemSetVO[]>();

        int allGroup = 0;
        int pickGroup = 0;
        if (vo.m_group1Weight > 0)
        {
            groubLis.Add(vo.m_group1Items);
            weightLis.Add(vo.m_group1Weight);
            allGroup++;
        }
        if (vo.m_group2Weight > 0)
        {
            groubLis.Add(vo.m_group2Items);
            weightLis.Add(vo.m_group2Weight);
            allGroup++;
        }
        if (vo.m_group3Weight > 0)
        {
            groubLis.Add(vo.m_group3Items);
            weightLis.Add(vo.m_group3Weight);
            allGroup++;
        }
        if (vo.m_group4Weight > 0)
        {
            groubLis.Add(vo.m_group4Items);
            weightLis.Add(vo.m_group4Weight);
            allGroup++;
        }
        if (vo.m_group5Weight > 0)
        {
            groubLis.Add(vo.m_group5Items);
            weightLis.Add(vo.m_group5Weight);
            allGroup++;
        }

        if (vo.m_maxDropCount > allGroup)
        {
            pickGroup = allGroup;
        }
        else
        {
            pickGroup = vo.m_maxDropCount;
        }

        for (int i = 0; i < pickGroup; i++)
        {
            int idx = GameUtils.GetRandomIndexByWeights(weightLis);
            pickLis.Add(groubLis[idx]);

            // Removing from both lists at the same index keeps weights aligned with their groups
            // and stops a group from being drawn twice.
            groubLis.RemoveAt(idx);
            weightLis.RemoveAt(idx);
        }

        List<DroppedItemSetVO> finalPick = new List<DroppedItemSetVO>();
        for (int i = 0; i < pickLis.Count; i++)
        {
            finalPick.Add(pickLis[i][Random.Range(0, pickLis[i].Length)]);
        }
        return finalPick;
    }

    /// <summary>
    /// An idx of -999 picks a random entry; any other negative idx, or an idx at or past the list
    /// end, returns null. A null entry yields a RewardVO whose m_rewardType is the negated index,
    /// which _GetReward treats as an error when negative.
    /// </summary>
    protected RewardVO _GetFinalRandomReward (List<DroppedItemSetVO> itemLis,int idx)
    {
        RewardVO reward = new RewardVO();
        if (itemLis == null || itemLis.Count == 0 || itemLis.Count <= idx)
            return null;
        if (idx == -999)
            idx = UnityEngine.Random.Range(0, itemLis.Count);
        if (idx >= itemLis.Count)
            idx = 0;
        if (idx < 0)
            return null;
        if (itemLis[idx] == null)
        {
            reward.m_rewardType = -idx;
            return reward;
        }
        DroppedItemVO groupFinalItem = GetDropItemById(itemLis[idx].m_droppedItemId);
        if (groupFinalItem == null)
        {
            Debug.LogError("GetFinalRandomReward Failed  ");
            return null;
        }
        //enum DrapIteam 掉落类型 值
        switch (groupFinalItem.m_type.m_value)
        {
            case 4:
                // reward now refers to the drop item's stored RewardVO, so setting m_count writes
                // into that object.
                reward = groupFinalItem.m_reward;
                reward.m_count = itemLis[idx].m_count;
                break;
            case 0:
                reward.m_rewardType = RewardType.REWARD_COIN;
                // m_pram is read as "min~max", and +1 makes max inclusive because int Random.Range
                // excludes its upper bound, e.g. "10~20" gives 10 to 20.
                int coinMin = int.Parse(groupFinalItem.m_pram.Split('~')[0]);
                int coinMax = int.Parse(groupFinalItem.m_pram.Split('~')[1]);
                reward.m_count = UnityEngine.Random.Range(coinMin, coinMax+1);
                break;
            case 1:
                reward.m_rewardType = RewardType.REWARD_BUTTER;
                int butterMin = int.Parse(groupFinalItem.m_pram.Split('~')[0]);
                int butterMax = int.Parse(groupFinalItem.m_pram.Split('~')[1]);
                reward.m_count = UnityEngine.Random.Range(butterMin, butterMax+1);
                break;
            case 2:
                reward.m_rewardType = RewardType.REWARD_GEM;
                int gemMin = int.Parse(groupFinalItem.m_pram.Split('~')[0]);
                int gemMax = int.Parse(groupFinalItem.m_pram.Split('~')[1]);
                reward.m_count = UnityEngine.Random.Range(gemMin, gemMax+1);
                break;
            case 3:
            case 7:     // 加钞券
                // m_pram is a comma list of "dropId-weight" pairs, e.g. "a-3,b-1" picks a three
                // times as often as b. The chosen item's reward is used with count 1.
                string[] randomConfig = groupFinalItem.m_pram.Split(',');

                List<int> weightLis = new List<int>();
                List<string> droppedIdLis = new List<string>();
                for (int i = 0; i < randomConfig.Length; i++)
                {
                    droppedIdLis.Add(randomConfig[i].Split('-')[0]);
                    weightLis.Add(int.Parse(randomConfig[i].Split('-')[1]));
                }

                int randomIdx = GameUtils.GetRandomIndexByWeights(weightLis);
                reward = GetDropItemById(droppedIdLis[randomIdx]).m_reward;
                reward.m_count = 1;
                break;
            case 5:
                // GeneratePuzzlePiece returns a piece index and writes through its out argument
                // into levelIdx, which becomes the count; the target is the index plus one. A
                // negative index falls back to the previous entry, and from entry 0 that leads to
                // idx -1 and a null result.
                int levelIdx = int.Parse(groupFinalItem.m_pram);
                EastWorldMissionProxy ewProxy = Facade.RetrieveProxy(EastWorldMissionProxy.NAME) as EastWorldMissionProxy;
                int itemIdx = ewProxy.GeneratePuzzlePiece(levelIdx, out levelIdx);
                if (itemIdx > -1)
                {
                    reward.m_rewardType = RewardType.LT_PUZZLE_PIECE;
                    reward.m_count = levelIdx;
                    reward.m_target = (itemIdx + 1).ToString();
                }
                else
                {
                    return _GetFinalRandomReward(itemLis, idx - 1);
                }
                break;
            case 6: // 特定拼图
                // m_pram is read as "count,pieceIdx".
                string[] piecePs = groupFinalItem.m_pram.Split(',');
                int count = int.Parse(piecePs[0]);
                int pieceIdx = int.Parse(piecePs[1]);

                reward.m_rewardType = RewardType.LT_PUZZLE_PIECE;
                reward.m_count = count;
                reward.m_target = pieceIdx.ToString();
                break;
        }
        // Drop types without a case return the freshly created, unfilled RewardVO.
        return reward;
    }
    /// <summary>
    /// Resets the retry counter, and when every attempt fails returns a coin reward of 1000.
    /// </summary>
    public RewardVO GetFinalRandomReward(string _id)
    {
        m_iFinalRewardCount = 0;
        RewardVO reward = _GetReward(_id);
        if (reward == null)
        {
            Debug.LogError("GetFinalRandomRewardFailed   " + _id);
            reward = new RewardVO(RewardType.REWARD_COIN, 1000);
        }
        return reward;
    }
    /// <summary>
    /// Every call rolls the groups again. A null reward is retried until the counter passes 10,
    /// i.e. at most 11 attempts, while an unknown group id returns null at once.
    /// </summary>
    RewardVO _GetReward(string _id)
    {
        List<DroppedItemSetVO> itemLis = GetRandomItem(_id);
        if (itemLis == null)
        {
            Debug.LogWarning("GetFinalRandomReward Failed!!!  " + _id);
            return null;
        }

        RewardVO reward = _GetFinalRandomReward(itemLis, -999);
        if (reward == null)
        {
            m_iFinalRewardCount++;
            if (m_iFinalRewardCount > 10)
            {                
                return null;
            }
            return _GetReward(_id);
        }
        else if (reward.m_rewardType < 0) 
        {
            Debug.LogError(string.Format("_GetRewardError   ID:{0},  Idx:{1}", _id, -reward.m_rewardType));
            return null;
        }
        return reward;
    }

    /// <summary>
    /// Calls AddFinishEmoji(true) on every tracked patient; the list itself is not cleared.
    /// </summary>
    public void removeAllGift()
    {
        foreach (Patient patient in m_curePatient)
        {
            patient.AddFinishEmoji(true);
        }
    }

    /// <summary>
    /// Adds to the session and daily totals. The third cure ends the round and sets the next appear
    /// time to now plus the remote cooldown (default 1800), e.g. m_time 5000 gives 6800.
    /// </summary>
    protected void checkCureNum ()
    {
        m_curePatientNum ++;
        m_pxProfile.PROFILE_VO.m_todayGiftnum++;
        if (m_curePatientNum >= 3)
        {
            removeAllGift();
            
            int cooldown = m_pxRemoteConfig.GetNumParam1ToInt("PatientGiftCooldown", 1800);
            m_pxProfile.PROFILE_VO.m_PatientGiftAppearTime = m_pxProfile.PROFILE_VO.m_time + cooldown;
            m_curePatientNum = 0;
        }
    }

    /// <summary>
    /// True once the appear time is reached and today's count is below the daily limit (default
    /// 15), e.g. 14 gifts given gives true and 15 gives false.
    /// </summary>
    public bool canGiveGift()
    {
        int canGiveNum = m_pxRemoteConfig.GetNumParam1ToInt("PatientGiftDayLimit", 15);
        if (m_pxProfile.PROFILE_VO.m_time - m_pxProfile.PROFILE_VO.m_PatientGiftAppearTime >= 0 && canGiveNum > m_pxProfile.PROFILE_VO.m_todayGiftnum)
            return true;
        return false;
    }

    /// <summary>
    /// Returns 0 for an unknown id, a missing count entry, a null count or one that does not parse.
    /// </summary>
    public int GetGiftCount(string id)
    {
        if (!m_GiftId.Contains(id))
        {
            return 0;
        }
        int num;
        int index = m_GiftId.IndexOf(id);
        if (m_GiftNum.Count <= index)
        {
            return 0;
        }
        if (m_GiftNum[index] == null || !int.TryParse(m_GiftNum[index], out num))
        {
            return 0;
        }
        return num;
    }

    /// <summary>
    /// Assigned in SetData, so checkCureNum, canGiveGift and AddGift need SetData to have run.
    /// </summary>
    protected RemoteConfigProxy m_pxRemoteConfig; 
    protected ProfileProxy m_pxProfile; 
}
