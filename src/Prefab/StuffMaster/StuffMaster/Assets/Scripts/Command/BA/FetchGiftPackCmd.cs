/*
 * Handles a gift pack, whose id arrives as the notification type, according to its status. A
 * fetchable pack is claimed: its rewards are sent out with "07-02" and the claim is logged. A pack
 * that must be bought starts an in-app purchase, or shows a message box when purchasing is
 * unavailable.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

// 领取礼包Command类
public class FetchGiftPackCmd : SimpleCommand {

  public FetchGiftPackCmd() {
  }

  public override void Execute(INotification notification) {
    GiftPackProxy pxGiftPack = Facade.RetrieveProxy("proxy_gift_pack") as GiftPackProxy;
    IAPProxy pxIAP = Facade.RetrieveProxy("proxy_iap") as IAPProxy;

    string packId = notification.Type;
    GiftpackVO giftpackVO = pxGiftPack.GetGiftPackById(packId);
    int status = pxGiftPack.GetGiftPackStatus(packId);
    // Any status other than FETCH or BUY leaves the command with nothing to do.
    if (status == GiftpackStatus.FETCH) {
      pxGiftPack.FetchGiftPack(packId);
      SendNotification("07-02", giftpackVO.m_rewards, "FetchGiftPack");
      SendNotification("17-01", new EventsInfo("FetchGiftPack", giftpackVO.m_id));  // Event
    }
    else if (status == GiftpackStatus.BUY) {
      if (!pxIAP.IsIAPAvailable()) {
        SendNotification("11-17", new MsgBoxInfo(
          Localization.Get("text_183"),
          Localization.Get("text_184")));
      }
      else {
        // The purchase uses the pack's IAP product id, not the pack id.
        pxIAP.PurchaseProduct(giftpackVO.m_idIAP);
      }
    }
  }
}
