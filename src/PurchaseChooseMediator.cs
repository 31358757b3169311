/*
 * Mediates a screen offering two payment buttons. When notification "11-122" arrives, it shows the
 * view and binds both buttons. Each button buys the proxy's current SKU with a different string
 * flag and then returns via "11-123". Notification "01-08" returns without buying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class PurchaseChooseMediator : BaseMediator
{
    private int money;
	private string sku;

    public PurchaseChooseMediator(GameObject viewComponent)
        : base("PurchaseChooseUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }


    public override IList<string> ListNotificationInterests()
    {
        return new List<string>() {
			"11-122",
			"01-08",
        };
    }

	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{

		case "11-122":
			{
                showUI(true, true);
					
				// Callbacks are bound only after showUI, on each open.
				onOpenUI ();
                break;
            }
		case "01-08":
                {
				returnUI ("11-123", true);
                    break;
                }
        }
            
    }
        
    public override void OnRegister()
    {
        initUI(false, true);
		initProxy (new string[0]);
	}

	//打开界面
	protected void onOpenUI()
	{
		
		m_ui.GetWidget ("btnAliPay").SetButtonCallback (()=>{
			// The proxy is fetched at click time, so CURSKU is read when the player clicks.
			IAPProxy iapProxy = GameFacade.Instance.RetrieveProxy("proxy_iap") as IAPProxy;
			iapProxy.BuyVivoItem(iapProxy.CURSKU,"False");
			returnUI ("11-123", true);
        });
		m_ui.GetWidget ("btnWCPay").SetButtonCallback (()=>{
			IAPProxy iapProxy = GameFacade.Instance.RetrieveProxy("proxy_iap") as IAPProxy;
			// Passes "True" where the other button passes "False".
			iapProxy.BuyVivoItem(iapProxy.CURSKU,"True");
			returnUI ("11-123", true);
		});
	}
}
