/*
 * Starts a new game. It logs an analytics event, saves, sets SAVE_DISABLE and clears the cutscene
 * flag, then asks for the game to reload.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class StartNewGameCmd : SimpleCommand {
    public override void Execute(INotification notification)
    {
        SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_START_NEW_GAME,string.Empty));

        var saveDataProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        // Save runs before SAVE_DISABLE is set, so this last save is made first.
        saveDataProxy.Save();
        saveDataProxy.SAVE_DISABLE = true;
        GameUtils.SetCutsceneFlag(false);
        SendNotification(MsgEnums.MSG_RELOAD_GAME);
    }
}
