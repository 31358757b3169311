/*
 * Registered as "ShioUI", this mediator shows its view at 0.9 scale on "32-25", and on "33-23"
 * returns via "32-26" only while shown; "01-08" is subscribed to but has no effect.
 */
using System.Collections.Generic;
using HospitalHandBook;
using Solrevio.HospitalMap;
using PureMVC.Interfaces;

public class ShioMediator: BaseMediator
{
	public ShioMediator(UnityEngine.GameObject viewComponent) :
		base("ShioUI", viewComponent)
	{
        m_viewObject = viewComponent;
	}

    public override IList<string> ListNotificationInterests()
	{
        return new List<string>
		         {
                     "32-25",
                     "01-08",
                     "33-23"
		         };
	}
	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name) {
            case "32-25":
			showUI(true);
			// The two-argument Vector3 constructor sets z to 0.
			m_ui.transform.localScale = new UnityEngine.Vector3(0.9f,0.9f);
			break;
            case "01-08":
                break;
            case "33-23":
                // The return is only issued while the view is showing, so a "33-23" that arrives
                // while hidden is ignored.
                if(m_isShow)
                {
                    returnUI("32-26", true);
                }
                break;
			}
	}
	public override void OnRegister()
	{
		initUI(false, true);
        initProxy("proxy_profile", "proxy_eastworld_mission");
    }
}
