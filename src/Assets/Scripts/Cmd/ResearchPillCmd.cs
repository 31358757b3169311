/*
 * Researches a new pill from the selected gifts. Each selected gift is taken out of stock, and the
 * combination is resolved into a final pill with a random yield. The research time is stored from
 * the profile clock before the result is broadcast.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class ResearchPillCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        Debug.LogWarning("researchPillCmd");
        var param = notification.Body as CollectibleGiftVO[];
        if (param == null)
        {
            return;
        }

        var patientGiftProxy = (PatientGiftProxy)Facade.RetrieveProxy(PatientGiftProxy.NAME);
        var pillProxy = (PillProxy)Facade.RetrieveProxy(PillProxy.NAME);
        var profileProxy = (ProfileProxy)Facade.RetrieveProxy(ProfileProxy.NAME);

        var selectGifts = new List<CollectibleGiftVO>();
        selectGifts.AddRange(param);
        // Stock is reduced once per array entry, so a gift selected twice is reduced twice.
        foreach (var gift in selectGifts)
        {
            patientGiftProxy.ReduceGift(gift.m_id);
        }

        var newPill = pillProxy.GetFinalPill(selectGifts);
        // As in MakePillCmd, the +1 makes m_maxCount an inclusive upper bound.
        var count = Random.Range(newPill.m_minCount, newPill.m_maxCount + 1);
        pillProxy.AddPillCount(newPill, count);

        pillProxy.SetResearchTime(profileProxy.PROFILE_VO.m_time);

        GameFacade.Instance.SendNotification("05-09", newPill, count.ToString());
    }
}
