/*
 * Handles a recruit request. It charges the player by ticket, coin or gem, depending on the
 * notification type. It then builds a pool of the group's doctors who are neither hired nor
 * locked, and draws up to the profile's candidate count from that pool by rarity weight, without
 * repeats. The drawn list goes to RecruitProxy.StartRecruit with the profile time, followed by
 * mission and statistics notifications. The static IfHasCandidate lets a caller check whether a
 * group still has any unhired doctor.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class StartRecruitCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        var recruitProxy = Facade.RetrieveProxy(RecruitProxy.NAME) as RecruitProxy;
        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        var doctorProxy = Facade.RetrieveProxy(DoctorProxy.NAME) as DoctorProxy;
        var proxy = Facade.RetrieveProxy(GameDataProxy.NAME) as GameDataProxy;

        var type = notification.Body as HireTypeVO;
        var data = proxy.LoadSettingFile("Settings/" + type.m_doctorGroup, typeof(List<DoctorVO>)) as List<DoctorVO>;
        var pool = new List<DoctorVO>();
        var useTicket = false;
        var cmdType = notification.Type;
        // Every rarity starts at the same weight of 2, so draws are even unless the regenerate
        // path changes the table. Every pool doctor's m_rare must be one of these keys, or the
        // dictionary indexer throws.
        var rateTable = new Dictionary<int, int>() {
            {DoctorRareDegree.EPIC,2},
            {DoctorRareDegree.HERO,2},
            {DoctorRareDegree.SUB_HERO,2},
            {DoctorRareDegree.NORMAL,2},
            {DoctorRareDegree.FRESHMAN,2},
        };

        if (cmdType == GameEvents.RECRUIT_USE_TICKET)
        {
            useTicket = true;
            profileProxy.PROFILE_VO.m_recruitTicket--;
        }
        else if (cmdType == GameEvents.RECRUIT_USE_MONEY)
        {
            // An m_hireMoneyType of 0 pays coins through UpdateCoin with the cost negated. Any
            // other value pays gems and also raises pay desire by one.
            if (type.m_hireMoneyType == 0)
            {
                profileProxy.UpdateCoin(-type.m_hireCoinCost);
            }
            else
            {
                profileProxy.SpendMoney(new Price(type.m_hireGemCost, Price.PriceType.GEM));
                profileProxy.AddPayDesire(1);
            }
        }
        else if (cmdType == GameEvents.RECRUIT_REGENERATE)
        {
            // Regenerating lowers HERO and EPIC to weight 1 against 2 for the rest. With one EPIC
            // and two NORMAL doctors left, the weights are 1, 2 and 2, so the EPIC holds a fifth
            // of the total weight instead of a third.
            rateTable[DoctorRareDegree.HERO] = 1;
            rateTable[DoctorRareDegree.EPIC] = 1;
        }

        foreach (var item in data)
        {
            // Hired and locked doctors are never offered. If none remain, the candidate list stays
            // empty and StartRecruit is still called with it.
            if (!doctorProxy.HasHiredDoctor(item.m_uniqueID) && !recruitProxy.IsDoctorLocked(item))
            {
                pool.Add(item);
            }
        }

        var candidate = new List<DoctorVO>();

        var candidateCount = profileProxy.PROFILE_VO.m_candidateCount;
        var weights = new List<int>();
        // Weights are rebuilt each round because the pool shrinks. Removing the picked doctor
        // keeps every candidate distinct, and the loop ends early when the pool runs out before
        // m_candidateCount is reached.
        while (pool.Count > 0 && candidateCount > 0)
        {
            weights.Clear();
            for (int i = 0; i < pool.Count; i++)
            {
                weights.Add(rateTable[pool[i].m_rare]);
            }

            var index = GameUtils.GetRandomIndexByWeights(weights);
            var doctor = pool[index];
            candidate.Add(doctor);
            pool.Remove(doctor);
            candidateCount--;
        }

        recruitProxy.StartRecruit(type.m_id, profileProxy.PROFILE_VO.m_time, candidate);

        SendNotification(MsgEnums.MSG_MISSION_TRIGGER, new MissionTriggerVO(MissionTriggerType.StartRecruit, 1));
        SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_START_RECRUIT, type.m_id));
        // Ticket recruits log the ticket event with the gem cost as its value. Otherwise only
        // gem-paid recruits get an extra event; coin recruits get none.
        if (useTicket)
        {
            SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_USETICKET_RECRUIT, type.m_hireGemCost.ToString(),type.m_hireGemCost));
        }
        else
        {
            if(type.m_hireMoneyType == 1)
            {
                SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_USEGEM_RECRUIT, type.m_hireGemCost.ToString(), type.m_hireGemCost));
            }
            
        }
    }


    /// <summary>
    /// Counts the group's hired doctors and returns true while at least one is not hired. Locked
    /// doctors still count as available here, unlike in Execute's pool.
    /// </summary>
    public static bool IfHasCandidate(HireTypeVO hireType)
    {
        GameDataProxy gameDataProxy = GameFacade.Instance.RetrieveProxy("proxy_game_data") as GameDataProxy;
        DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        var data = gameDataProxy.LoadSettingFile("Settings/" + hireType.m_doctorGroup, typeof(List<DoctorVO>)) as List<DoctorVO>;
        int hiredDoctos = 0;
        foreach (var item in data)
        {
            if (doctorProxy.HasHiredDoctor(item.m_uniqueID))
            {
                hiredDoctos++;
            }
        }

        if(data.Count > hiredDoctos)
        {
            return true;
        }
        return false;
    }
}
