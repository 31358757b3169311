/*
 * Starts an in-app purchase of the product whose ID arrives as the notification Type, after three
 * checks in order: network reachable, IAP available, prices fetched. The first failed check sends
 * "11-17" with a MsgBoxInfo of localized texts and stops.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class PurchaseItemCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("leo_288"), null, null, false)
                );
            return;
        }
        
        IAPProxy pxIAP = Facade.RetrieveProxy("proxy_iap") as IAPProxy;

        if (!pxIAP.IsIAPAvailable())
        {
            SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("text_184"), 
                null, null, false)
                );
            return;
        }

        if (!pxIAP.FETCHED_ITEM_PRICE)
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_659"),
                    null, null, false)
            );
            return;
        }

        // The Type string is passed unchanged as the product identifier, and only after all three
        // checks have passed.
        pxIAP.PurchaseProduct(notification.Type);
    }
}
