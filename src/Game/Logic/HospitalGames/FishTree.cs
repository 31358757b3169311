/*
 * Runs a tree on the map that moves through timed growth states. Its creation time, normal flag
 * and reap flag are saved as a temp-data record keyed by grid cell, so the tree resumes its state
 * after the item is rebuilt. UpdateFishTree loads or creates that record on its first call and
 * then picks a state from the tree's age. A click on a ripe tree reaps it: the reap time replaces
 * the creation time and a delayed reward notification is sent. A static count, mirrored to temp
 * data, limits how many normal trees get chosen.
 */
using System;
using DataTable;
using UnityEngine;

public class FishTree : StaticMapItemGroup
{
    /// <summary>
    /// Shared by every FishTree instance, this counts normal trees that have been initialised and
    /// not yet destroyed, and each change is saved to "FishTreeCount".
    /// </summary>
    static protected int m_iNormalTreeCount = 0;

    /// <summary>
    /// Indexed by tree state, so this array and treeFake need an entry for every state from 0 to 5.
    /// </summary>
    [SerializeField]
    protected GameObject[] treeNormal;

    [SerializeField]
    protected GameObject[] treeFake;

    protected bool m_bInit;

    protected bool m_bNormal;

    protected bool m_bReap;

    protected double m_fTimeCreate;

    /// <summary>
    /// -1 matches no real state, so the first UpdateFishTree call always runs setTreeState.
    /// </summary>
    protected int m_iTreeState = -1;


    public override void onSMICreate()
    {
        base.onSMICreate();

        // These resets make the next UpdateFishTree call load or create the saved record, and they
        // are the values kept if a saved record fails to parse into three fields.
        m_bInit = false;
        m_bNormal = false;
        m_bReap = false;
        m_fTimeCreate = 0;
        m_iTreeState = -1;

        HospitalMediator hm = GameFacade.Instance.RetrieveMediator("mediator_hospital") as HospitalMediator;
        hm.RegistFishTree(this);

        ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
        UpdateFishTree(profileProxy.PROFILE_VO.m_time);
    }

    public override void onSMIDestroy()
    {
        base.onSMIDestroy();
        HospitalMediator hm = GameFacade.Instance.RetrieveMediator("mediator_hospital") as HospitalMediator;
        hm.UnregistFishTree(this);

        TempDataProxy tempDataProxy = GameFacade.Instance.RetrieveProxy("proxy_temp_data") as TempDataProxy;
        // Dropping the record lets a tree later created on the same grid cell start fresh.
        tempDataProxy.RemoveTmpData(getFishTreeDataKey());

        // Only normal trees were added to the count in UpdateFishTree, so only they are subtracted
        // here.
        if (m_bNormal)
        {
            m_iNormalTreeCount--;
            tempDataProxy.SaveTmpData("FishTreeCount", m_iNormalTreeCount.ToString());
        }
    }

    public void UpdateFishTree(double curTime)
    {
        // Only the first call touches temp data; later calls just recompute the state from
        // curTime.
        if (!m_bInit)
        {
            string key = getFishTreeDataKey();
            TempDataProxy tempDataProxy = GameFacade.Instance.RetrieveProxy("proxy_temp_data") as TempDataProxy;
            string data = tempDataProxy.GetTmpData(key);

            if (string.IsNullOrEmpty(data))
            {
                // Rounding keeps the saved text free of a fractional part.
                m_fTimeCreate = Math.Round(curTime);
                m_bNormal = getIsNormalTree();

                data = getFishTreeDataString();
                tempDataProxy.SaveTmpData(key, data);
            }
            else
            {
                initFishTreeByDataString(data);
            }

            // The count is raised for both new and loaded normal trees, which matches the
            // decrement in onSMIDestroy.
            if (m_bNormal)
            {
                m_iNormalTreeCount++;
                tempDataProxy.SaveTmpData("FishTreeCount", m_iNormalTreeCount.ToString());
            }

            m_bInit = true;
        }

        // Before reaping, an age under 1 hour gives state 0, under 3 hours state 1, under 6 hours
        // state 2, and anything older state 3 (ripe). After reaping the age runs from the reap
        // time, so state 4 lasts 10 hours and state 5 follows. For example, an unreaped tree aged
        // 2 hours is in state 1.
        double treeAge = curTime - m_fTimeCreate;
        const double hour = GameDefines.SECONDS_PER_HOUR;
        int treeState = 0;
        if (!m_bReap)
        {
            if (treeAge < hour)
            {
                treeState = 0;
            }
            else if (treeAge < hour * 3)
            {
                treeState = 1;
            }
            else if (treeAge < hour * 6)
            {
                treeState = 2;
            }
            else
            {
                treeState = 3;
            }
        }
        else
        {
            treeState = treeAge < hour * 10 ? 4 : 5;
        }

        // Objects are only toggled when the state actually changes.
        if (treeState != m_iTreeState)
        {
            setTreeState(treeState);
        }
    }

    protected void setTreeState(int iTreeState)
    {
        m_iTreeState = iTreeState;
        for (int i = 0; i < treeNormal.Length; i++)
        {
            treeNormal[i].SetActive(false);
        }

        for (int j = 0; j < treeFake.Length; j++)
        {
            treeFake[j].SetActive(false);
        }

        if (m_bNormal)
        {
            treeNormal[iTreeState].SetActive(true);
        }
        else
        {
            treeFake[iTreeState].SetActive(true);
        }

        // Only the ripe state enables the collider, so only a ripe tree can be clicked.
        gameObject.GetComponent<BoxCollider2D>().enabled = iTreeState == 3;
    }

    /// <summary>
    /// No new tree is normal once three normal trees are counted; below that limit each new tree
    /// has a 25% chance. While the static count is zero, it is first reloaded from "FishTreeCount",
    /// or that key is seeded with 0 if it is empty.
    /// </summary>
    protected bool getIsNormalTree()
    {
        TempDataProxy tempDataProxy = GameFacade.Instance.RetrieveProxy("proxy_temp_data") as TempDataProxy;
        if (m_iNormalTreeCount==0)
        {
            string num = tempDataProxy.GetTmpData("FishTreeCount");
            if (string.IsNullOrEmpty(num))
            {
                tempDataProxy.SaveTmpData("FishTreeCount", m_iNormalTreeCount.ToString());
            }
            else
            {
                m_iNormalTreeCount = int.Parse(num);
            }
        }

        if (m_iNormalTreeCount >= 3)
        {
            return false;
        }

        float sample = UnityEngine.Random.Range(0f,1f);
        if (sample<0.25f)
        {
            return true;
        }

        return false;
    }

    protected void initFishTreeByDataString(string dataString)
    {
        // Expects exactly the three '#'-separated fields written by getFishTreeDataString; with
        // any other count the reset values from onSMICreate stay in place.
        string[] valueArr = dataString.Split('#');
        if (valueArr.Length != 3)
        {
            return;
        }

        m_fTimeCreate = double.Parse(valueArr[0]);
        m_bNormal = bool.Parse(valueArr[1]);
        m_bReap = bool.Parse(valueArr[2]);
    }

    protected string getFishTreeDataString()
    {
        // For example "3600#True#False"; bool.ToString gives "True" or "False", which bool.Parse
        // reads back.
        return string.Format("{0}#{1}#{2}", m_fTimeCreate, m_bNormal, m_bReap);
    }

    protected string getFishTreeDataKey()
    {
        // Gives one record per grid cell, e.g. "FishTree_4_7".
        return string.Format("FishTree_{0}_{1}", GRID_X, GRID_Y);
    }

    public override void onClick()
    {
        base.onClick();

        // A tree can be reaped only once, and only while ripe.
        if (m_iTreeState==3 && !m_bReap)
        {
            ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
            // Reusing the creation time as the reap time makes the state 4 and state 5 timing in
            // UpdateFishTree count from this moment.
            m_fTimeCreate = Math.Round(profileProxy.PROFILE_VO.m_time);
            m_bReap = true;
            TempDataProxy tempDataProxy =  GameFacade.Instance.RetrieveProxy("proxy_temp_data") as TempDataProxy;
            tempDataProxy.SaveTmpData(getFishTreeDataKey(), getFishTreeDataString());
            setTreeState(4);

            // The rewards are built inside the delayed action, passed with 0.2f: a normal tree
            // gives a dialog plus 10 gems, any other tree a dialog plus 1 butter.
            GameFacade.Instance.SendNotification("01-07", new DelayActionInfo(()=> {
                RewardVO[] rewardVOs;
                if (m_bNormal)
                {
                    rewardVOs = new RewardVO[2];
                    rewardVOs[0] = new RewardVO(RewardType.UNLOCK_DIALOG, 1,Localization.Get("leo_364"));
                    rewardVOs[1] = new RewardVO(RewardType.REWARD_GEM, 10);
                }
                else
                {
                    rewardVOs = new RewardVO[2];
                    rewardVOs[0] = new RewardVO(RewardType.UNLOCK_DIALOG, 1, Localization.Get("leo_365"));
                    rewardVOs[1] = new RewardVO(RewardType.REWARD_BUTTER, 1);
                }
                GameFacade.Instance.SendNotification("07-02", rewardVOs);
            },0.2f));
        }
    }
}
