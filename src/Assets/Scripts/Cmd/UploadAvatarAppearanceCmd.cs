/*
 * Uploads the avatar doctor's appearance to a DoctorAvatar class on the server, keyed by the
 * player's device id. The record is created if the query finds none, and the first match is
 * updated otherwise. After a successful write the profile's upload flag is cleared and the game is
 * saved.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class UploadAvatarAppearanceCmd : SimpleCommand
{

    /// <summary>
    /// These fields are static so that the asynchronous callbacks can read the values the latest
    /// Execute stored.
    /// </summary>
    protected static ParseInstance m_parseInstance;
    protected static string m_json;
    protected static string m_name;

    protected static ParseClass m_parseClass;
    protected static ParseInstanceCollection m_collection;

    public override void Execute(INotification notification)
    {
        // The doctor name comes from the notification body and the appearance JSON from its Type;
        // a null body throws here.
        m_name=notification.Body.ToString();
        m_json = notification.Type;
        // Server config 3 is selected only around the request, and the previous value is restored.
        int beforeCurConfig= UniParse.Instance.curConfig;
        UniParse.Instance.curConfig = 3;
        uploadAvatarAppearanceToServer();
        UniParse.Instance.curConfig =beforeCurConfig;
    }

    protected void uploadAvatarAppearanceToServer()
    {
        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;

        m_parseClass = new ParseClass("/classes/DoctorAvatar");
        string query = "{\"player_device_id\":\"" + profileProxy.PROFILE_VO.m_deviceID + "\"}";
        m_collection = m_parseClass.List(query, onQueryDone);
    }

    protected void onQueryDone()
    {
        // A query error ends the chain silently, leaving m_needUploadAvatar unchanged.
        if (m_collection.error == null)
        {
            ProfileProxy profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
            if (profileProxy == null) return;
            int beforeconfig = UniParse.Instance.curConfig;
            UniParse.Instance.curConfig = 3;
            // No match means this device has no record yet, so one is created with the device id.
            // An existing record only gets its avatar and name replaced.
            if (m_collection.items.Length == 0)
            {
                m_parseInstance = m_parseClass.New();
                m_parseInstance.Set("player_device_id",profileProxy.PROFILE_VO.m_deviceID);
                m_parseInstance.Set("avatar", m_json);
                m_parseInstance.Set("name", m_name);
                m_parseInstance.Create(onCreateDone);
            }
            else
            {
                m_parseInstance = m_collection.items[0];
                m_parseInstance.Set("avatar", m_json);
                m_parseInstance.Set("name", m_name);
                m_parseInstance.Update(onCreateDone);
            }
            UniParse.Instance.curConfig = beforeconfig;
        }
    }
    protected void onCreateDone()
    {
        // A write error returns early, so the flag stays set.
        if (!string.IsNullOrEmpty(m_parseInstance.error))
        {
            return;
        }

        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        var saveDataProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        profileProxy.PROFILE_VO.m_needUploadAvatar = false;
        saveDataProxy.Save();
    }

}
