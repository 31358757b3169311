/*
 * Adds one to the profile's pay desire, then shows a message box with the amount taken from the
 * notification Type. OK runs the caller's OK callback and then opens the shop tab, while cancel
 * runs only the caller's cancel callback.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CanInsufficientCmd : SimpleCommand{
	public override void Execute(INotification notification){
		ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		MsgBoxInfo mbi = notification.Body as MsgBoxInfo;
		// float.Parse throws if Type is not a number.
		float sum = float.Parse(notification.Type);
		pxProfile.AddPayDesire(1);
		SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("text_408"), sum), 
		delegate(){
			if(mbi.m_okCallback != null) mbi.m_okCallback();
			SendNotification("01-08");
			SendNotification("11-34", null, "TabShop");
		}, 
		delegate(){
			if(mbi.m_cancelCallback != null) mbi.m_cancelCallback();
		}, false).SetButtonsText(Localization.Get("text_409"), Localization.Get("text_62")));
	}
}
