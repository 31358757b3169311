/// <summary>
/// PureMVC mediator named mediator_ktplay that can wrap a Unity GameObject view, names two
/// notifications for the framework to route to HandleNotification, and passes three proxy names to
/// initProxy when registered.
/// </summary>
public class KTPlayMediator : BaseMediator {


    public KTPlayMediator(UnityEngine.GameObject viewComponent) : base("mediator_ktplay", viewComponent) {
        m_viewObject = viewComponent;
    }
    public KTPlayMediator() : base("mediator_ktplay") {
    }

    public override System.Collections.Generic.IList<string> ListNotificationInterests() {
        return new System.Collections.Generic.List<string> {
            "25-01",
            "25-02",
        };
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        switch (notification.Name) {
            default:
                break;
        }
    }

    public override void OnRegister() {
        // PureMVC calls OnRegister when the facade registers this mediator, so this setup runs
        // then, not in either constructor.
        initProxy("proxy_save_data", "proxy_profile", "proxy_doctor");
    }
}
