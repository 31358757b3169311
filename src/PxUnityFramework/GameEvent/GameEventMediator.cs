/*
 * Turns game events from the proxy_event proxy into message boxes, with no view object of its own.
 * On 01-03 it scans EVENT_STATUS_LIST and shows every event with status 1 whose trigger value is
 * 0. 08-01 carries a single GameEventVO in its body, which is shown only when its trigger value is
 * 1. showEventReward sends 11-13, then 11-17 with a MsgBoxInfo whose button callbacks send 11-14
 * and claim the reward through GetEventReward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class GameEventMediator : BaseMediator
{
    public GameEventMediator() :
        base("mediator_game_event_ui", null)
    {
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "01-03",
            "08-01"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        GameEventVO gev = null;
        switch (notification.Name)
        {
            case "01-03":
                List<EventStatusVO> evList = m_pxEvent.EVENT_STATUS_LIST;
                // Each matching event sends its own 11-13 and 11-17 pair within the same pass, so
                // one 01-03 can request several boxes.
                for (int i = 0; i < evList.Count; i++)
                {
                    if (evList[i].m_status == 1)
                    {
                        gev = m_pxEvent.GetEventById(evList[i].m_id);
                        if (gev.m_trigger.m_value == 0)
                        {
                            showEventReward(gev);
                        }
                    }
                }
                break;
            case "08-01":
                gev = notification.Body as GameEventVO;
                if (gev.m_trigger.m_value == 1)
                {
                    showEventReward(gev);
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
		initProxy("proxy_event", "proxy_profile");
    }

    protected void showEventReward(GameEventVO gev)
    {
        SendNotification("11-13");

        // Multiple-choice events get two callbacks: the first claims with true and the second with
        // false, labelled by m_choiceAText and m_choiceBText.
        if (gev.m_multipleChoice)
        {
            SendNotification("11-17", new MsgBoxInfo (
			Localization.Get ("text_212"), gev.m_displayText, () =>
            {
                SendNotification("11-14");
                m_pxEvent.GetEventReward(gev.m_id, true);
                        
            },
			() =>
            {
                SendNotification("11-14");
                m_pxEvent.GetEventReward(gev.m_id, false);  
            },
            false).SetButtonsText(gev.m_choiceAText, gev.m_choiceBText));
        }
        else
        {
            // Single-choice events pass null as the second callback and label only the first
            // button, which claims with true.
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_212"), gev.m_displayText,
            () =>
            {
                SendNotification("11-14");
                m_pxEvent.GetEventReward(gev.m_id, true);  
            },
                null, false).SetButtonsText(gev.m_choiceAText));
        }
    }
}
