/*
 * Sends the player to the store page for rating, either directly or after a confirmation, but only
 * when the game channel allows rating.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class RatingCmd : SimpleCommand
{

    public override void Execute(INotification notification)
    {
        if (!GameChannelMgr.SharedInstance.AllowRating)
        {
            return;
        }
        // A null Type rates at once; any other Type sends "11-17" with rating as the confirm
        // action and an empty cancel action.
        if (notification.Type == null)
        {
            rating();
        }
        else
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_119"), Localization.Get("text_120"), rating, ()=>
                {
                }, false));
        }
    }

    protected void rating()
    {
        Application.OpenURL("market://details?id=com.example.cathospital");
        // A "17-01" event named Rating is sent right after the store page is opened.
        SendNotification("17-01", new EventsInfo("Rating", string.Empty));
    }
}
