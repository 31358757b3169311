/*
 * PureMVC command whose Execute only looks up the profile proxy by its registered name.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class AchievenemtCmd : SimpleCommand{
	public override void Execute(INotification notification){
		ProfileProxy pf = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
	}
}
