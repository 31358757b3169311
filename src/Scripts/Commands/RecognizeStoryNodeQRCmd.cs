/*
 * Unlocks a story node from a scanned QR text passed as the notification Type. It rejects
 * unparseable text, an unknown node, a node already unlocked, and a code whose local expiry date
 * is not today. Each rejection sends a box with 11-17, then 18-12 with "false", and returns. On
 * success it records the scan time, unlocks the node, fires two mission triggers, shows a box with
 * 11-32, and sends 18-12 with "true" plus an event.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class RecognizeStoryNodeQRCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        TimelineProxy pxTimeline = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;

        // The cast needs Body to be a boxed DateTime. The expiry check below compares against
        // DateTime.Now.
        System.DateTime nowTime = (System.DateTime)notification.Body;

        SwapStoryNodeVO vo = SwapStoryNodeVO.CreateFromText(notification.Type);

        if (vo == null)
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_336"), null, null, false));
            SendNotification("18-12", null, "false");
            return;
        }

        // An unknown node gets the same text as a parse failure. The checks run in this order, so
        // an unknown node is never tested for being unlocked.
        if (!pxTimeline.HasStoryNode(vo.m_storyNodeId))
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_336"), null, null, false));
            SendNotification("18-12", null, "false");
            return;
        }

        if (pxTimeline.HasStoryUnlocked(vo.m_storyNodeId))
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_339"), null, null, false));
            SendNotification("18-12", null, "false");
            return;
        }

        // Both sides are local calendar dates, so the code is valid only on its expiry day as the
        // device clock sees it.
        if (vo.m_expireTime.ToLocalTime().Date != System.DateTime.Now.Date) 
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_646"), null, null, false));
            SendNotification("18-12", null, "false");
            return;
        }

        // The scan time is recorded before the unlock and the triggers.
        pxProfile.PROFILE_VO.m_lastScanStoryNodeTime = pxProfile.PROFILE_VO.m_time;

        pxTimeline.UnlockStoryNode(vo.m_storyNodeId);

        // Two separate triggers fire for the same node id: one as a timeline event and one as a
        // played story node.
        SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.TimelineEvent, vo.m_storyNodeId));

        SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.PlayStoryNode, vo.m_storyNodeId));

        SendNotification("11-32",
            new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_340"), null, null, false));

        SendNotification("18-12", null, "true");
        SendNotification("17-01", new EventsInfo("ScanStoryNode", vo.m_storyNodeId));
    }

   
}
