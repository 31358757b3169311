/*
 * Crafts a pill from its known formula. Each formula ingredient is removed from the patient gift
 * stock, and a random number of pills is added. The amount is then broadcast with the pill.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class MakePillCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        Debug.LogWarning("MakePillCMd");
        // A body that is not a PillVO, or is null, ends the command before anything is taken from
        // stock.
        var param = notification.Body as PillVO;
        if (param == null)
        {
            return;
        }
        var patientGiftProxy = (PatientGiftProxy)Facade.RetrieveProxy(PatientGiftProxy.NAME);
        var pillProxy = (PillProxy)Facade.RetrieveProxy(PillProxy.NAME);

        // A null formula also stops the command, so no gifts are used up.
        var formula = pillProxy.GetPillFormula(param.m_id);
        if (formula == null)
        {
            return;
        }

        foreach (var item in formula)
        {
            patientGiftProxy.ReduceGift(item);
        }

        // Unity's integer Random.Range excludes its upper bound, so the +1 makes m_maxCount
        // reachable: with min 2 and max 4 the count is 2, 3 or 4.
        var count = Random.Range(param.m_minCount, param.m_maxCount + 1);
        pillProxy.AddPillCount(param, count);

        GameFacade.Instance.SendNotification("05-17", param, count.ToString());
    }

    

}
