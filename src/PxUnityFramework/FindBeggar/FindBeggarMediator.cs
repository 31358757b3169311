/*
 * Drives the FindBeggarUI panel from notifications, reading appearance state and remaining time
 * from the proxy_deal proxy and the ticket count from proxy_profile. Notification 11-52 shows the
 * panel, wires both buttons and sets the ticket widgets. 10-17 either closes the panel through
 * returnUI when IsBeggarAppear is true, or updates the status text, replays its fade and
 * recomputes the distance. 01-08 closes the panel, and 01-05 recomputes the distance only while
 * the panel is showing. Both proxies are fetched in OnRegister, and the handlers read them through
 * m_pxDeal and m_pxProfile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class FindBeggarMediator : BaseMediator
{
    public FindBeggarMediator(GameObject viewComponent) : base("FindBeggarUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-52",
            "10-17",
            "01-08",
            "01-05",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-52":
                showUI(true, true);

                m_ui.GetWidget("btnPromptPeter").SetButtonEnable(true);
                m_ui.GetWidget("btnPromptPeter").SetButtonCallback(onPromptPeter);
                m_ui.GetWidget("btnPeterInstAppear").SetButtonCallback(onInstantAppear);
                // The status label starts fully transparent each time the panel opens; only
                // peterStatusShower later raises its alpha.
                m_ui.GetWidget<UILabel>("txtPeterStatus").alpha = 0.0f;

                // The instant-appear button and the ticket counter are enabled only while
                // m_beggarTicket is positive; a zero or negative count disables both and leaves
                // the counter text unchanged.
                if (m_pxProfile.PROFILE_VO.m_beggarTicket > 0)
                {
                    m_ui.GetWidget("btnPeterInstAppear").SetButtonEnable(true);
                    m_ui.GetWidget("txtPeterTicketCount").SetEnable(true);
                    m_ui.GetWidget("txtPeterTicketCount").SetValue(m_pxProfile.PROFILE_VO.m_beggarTicket.ToString());
                }
                else
                {
                    m_ui.GetWidget("btnPeterInstAppear").SetButtonEnable(false);
                    m_ui.GetWidget("txtPeterTicketCount").SetEnable(false);
                }

                RefreshDistance();

                break;
            case "10-17":
                refreshPeterStatus();
                break;
            case "01-08":
                returnUI("11-53", true);
                break;
            case "01-05":
                // While the panel is hidden, 01-05 makes no widget updates.
                if (m_isShow)
                {
                    RefreshDistance();
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_deal", "proxy_profile");
    }

    protected void onPromptPeter()
    {
        SendNotification("18-08");
    }

    protected void onInstantAppear()
    {
        // Sends the same notification as onPromptPeter, with a null body and the type string
        // "true" as the only difference.
        SendNotification("18-08", null, "true");
    }

    protected void refreshPeterStatus()
    {
        if (m_pxDeal.IsBeggarAppear())
        {
            returnUI("11-53", true);
            SendNotification("11-38");
        }
        else
        {
            // Thresholds are checked from the largest down, so the first one exceeded picks the
            // text: remain 100000 fails 129600 and 104400 but passes 86400, which shows text_516.
            // At 14400 or below no branch matches, and the label keeps its previous text.
            float remain = (float)m_pxDeal.APPEAR_REST_TIME;
            if (remain > 129600.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_518"));
            }
            else if (remain > 104400.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_517"));
            }
            else if (remain > 86400.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_516"));
            }
            else if (remain > 68400.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_515"));
            }
            else if (remain > 50400.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_514"));
            }
            else if (remain > 32400.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_513"));
            }
            else if (remain > 14400.0f)
            {
                m_ui.GetWidget("txtPeterStatus").SetValue(Localization.Get("text_512"));
            }

            m_ui.StopCoroutine(peterStatusShower());
            // The fade replays even when no threshold matched, so an unchanged text is shown
            // again.
            startCoroutine(peterStatusShower());

            RefreshDistance();
        }
    }

    protected void RefreshDistance()
    {
        float remain = (float)m_pxDeal.APPEAR_REST_TIME;
        // Distance grows linearly with remaining time and never drops below 100: remain 1000 gives
        // RoundToInt(75) + 100 = 175, and remain 0 gives 100.
        m_ui.GetWidget("txtDist").SetValue(string.Format(Localization.Get("leo_312"), Mathf.RoundToInt(remain * 0.075f) + 100));
    }

    protected IEnumerator peterStatusShower()
    {
        UILabel label = m_ui.GetWidget<UILabel>("txtPeterStatus");

        label.alpha = 0.0f;

        float time = 0.0f;
        const float DUR = 1.0f;

        // Fades alpha from 0 to 1 over DUR seconds of frame time; clamping time to DUR makes the
        // last step land exactly on 1 and ends the loop.
        while (time < DUR)
        {
            yield return null;
            time += Time.deltaTime;

            if (time > DUR)
            {
                time = DUR;
            }

            label.alpha = Mathf.Lerp(0.0f, 1.0f, time / DUR);
        }

        label.alpha = 1.0f;

        // Holds the fully visible text for two seconds, then the second loop mirrors the first to
        // fade it back to 0.
        yield return new WaitForSeconds(2.0f);

        time = 0.0f;

        while (time < DUR)
        {
            yield return null;
            time += Time.deltaTime;

            if (time > DUR)
            {
                time = DUR;
            }

            label.alpha = Mathf.Lerp(1.0f, 0.0f, time / DUR);
        }

        label.alpha = 0.0f;

        yield break;
    }
}
