/*
 * Recalculates a sickroom's satisfaction floor and upkeep from its facilities. The room id arrives
 * in the notification's Type.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
public class SatisfactionAdjustCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        var sickroomProxy = Facade.RetrieveProxy(SickroomProxy.NAME) as SickroomProxy;
        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        var status = sickroomProxy.GetSickroomStatusById(notification.Type);
        var roomVO = sickroomProxy.GetSickroomById(notification.Type);
        // Each facility adds to the fraction of maximum satisfaction that is guaranteed: plants
        // 0.2, music 0.3, air conditioning 0.4.
        var sum = 0f;
        if (status.m_greenPlantsOn) sum += 0.2f;
        if (status.m_musicOn) sum += 0.3f;
        if (status.m_airconditionOn) sum += 0.4f;

        // Example: music only with m_maxSatisfaction 100 gives a floor of 30.
        status.m_minSatisfaction = Mathf.FloorToInt(roomVO.m_maxSatisfaction * sum);
        // Raising satisfaction to the floor costs 5 coins per point: satisfaction 25 against a
        // floor of 30 deducts 25 coins and sets satisfaction to 30.
        if (status.m_satisfaction < status.m_minSatisfaction)
        {
            profileProxy.UpdateCoin(-(status.m_minSatisfaction - status.m_satisfaction)*5f);
            status.m_satisfaction = status.m_minSatisfaction;
        }

        // Upkeep is rebuilt from zero, at 0.5 per active facility, so 1.5 with all three on.
        status.m_perPatientMaintenanceCost = 0;

        if (status.m_greenPlantsOn) status.m_perPatientMaintenanceCost += 0.5f;
        if (status.m_musicOn) status.m_perPatientMaintenanceCost += 0.5f;
        if (status.m_airconditionOn) status.m_perPatientMaintenanceCost += 0.5f;

        // The room id goes out as the notification type, so listeners can tell which room changed.
        SendNotification(MsgEnums.MSG_SICKROOM_INFO_CHANGED, null, notification.Type);
        SendNotification(MsgEnums.MSG_UPDATE_SATISFACTION);
    }
}
