/*
 * Registers this map item with the hospital mediator on creation and shows its top label only once
 * enough time has passed since the pill research time kept by the pill proxy, measured against a
 * threshold read from remote config; a click only sends a notification.
 */
using UnityEngine;

public class DragShop : StaticMapItemGroup
{
    public GameObject m_topLabel;

    public override void onSMICreate()
    {
        HospitalMediator hm = GameFacade.Instance.RetrieveMediator("mediator_hospital") as HospitalMediator;
        hm.RegistDragShop(this);

        RefreshTopLabel();
    }

    public override void onSMIDestroy()
    {

    }

    public override void onClick()
    {
        GameFacade.Instance.SendNotification("05-06");
    }

    public void RefreshTopLabel()
    {
        PillProxy pillProxy = GameFacade.Instance.RetrieveProxy("proxy_pill") as PillProxy;
        ProfileProxy pp = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
        RemoteConfigProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        double deltTime = pp.PROFILE_VO.m_time - pillProxy.GetResearchTime();
        int pillCD = proxy.GetNumParam1ToInt("PillColldown", 7200);
        // The label shows when the profile time minus the research time reaches the threshold:
        // with a threshold of 7200, a difference of 7300 shows it and 7100 hides it.
        m_topLabel.SetActive(deltTime >= pillCD);
    }
}
