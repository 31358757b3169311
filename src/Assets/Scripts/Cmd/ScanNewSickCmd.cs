/*
 * Scans the next scannable sickness on the map. The cost is its research point count, paid from
 * the profile's research points, which are shown as butter. When the player has too few, only a
 * message box is shown. When they have enough, the sickness is scanned, paid for and rewarded,
 * then the game is saved and the new-flag and event systems are notified.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class ScanNewSickCmd : SimpleCommand {
    public override void Execute(INotification notification)
    {
        var mapRegionProxy = (MapRegionProxy)Facade.RetrieveProxy(MapRegionProxy.NAME);
        var profileProxy = (ProfileProxy)Facade.RetrieveProxy(ProfileProxy.NAME);
        var saveDataProxy = (SaveDataProxy)Facade.RetrieveProxy(SaveDataProxy.NAME);
        var eventProxy = (EventProxy)Facade.RetrieveProxy(EventProxy.NAME);

        var nextLeafVO = mapRegionProxy.GetNextScanableSick();
        var fee = new Price(nextLeafVO.m_rpCount, Price.PriceType.BUTTER);

        // Having exactly the required points is enough to pay.
        if (nextLeafVO.m_rpCount > profileProxy.PROFILE_VO.m_researchPoint)
        {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, 
                new MsgBoxInfo(Localization.Get("text_192"), 
                string.Format(Localization.Get("text_208"),GameDefines.BUTTER_NAME,fee.ToString())
                )
            );
        }
        else
        {
            mapRegionProxy.ScanNewSick(nextLeafVO.m_id);
            profileProxy.UpdateButter(-nextLeafVO.m_rpCount);

            // Rewards are tagged with "ScanNewSick" as the notification type.
            SendNotification(MsgEnums.MSG_GET_REWARDS, nextLeafVO.m_unlockRewards,"ScanNewSick");

            // The save happens after the scan, payment and reward notification.
            saveDataProxy.Save();
            SendNotification(MsgEnums.MSG_UPDATE_NEW_FLAG);
            eventProxy.TriggerEvent(EventCondition.ConditionCategory.ScanSick, nextLeafVO.m_id);
        }
    }
}
