/*
 * Redeems a code through RedeemTool, taking the LeanCloud path when the code starts with a prefix
 * from remote config, and reports the outcome. Execute sends "11-44" after starting the request,
 * or "11-45" if starting throws. onRedeem sends "11-45" when the result arrives and shows a
 * message for failures. Every outcome ends with a "18-12" whose type is "true" only when rewards
 * were granted.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PELTARO;
using System;

public class RecognizeRedeemQRCmd : SimpleCommand
{
    /// <summary>
    /// The code and the text-code flag are kept on the instance because onRedeem runs later and
    /// needs both.
    /// </summary>
    protected string m_redeemCode;
    protected bool m_useTextCode;

    public override void Execute(INotification notification)
    {
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        m_redeemCode = notification.Type;
        // Only a Body equal to the string "true" selects the text-code messages; a non-string Body
        // makes the cast throw outside the try.
        m_useTextCode = notification.Body != null && (string)notification.Body == "true";
        try
        {
            // A null code or a missing remote config proxy throws here and is caught below,
            // sending "11-45" without any redeem request.
            if (isLeanCloudCode(m_redeemCode))
            {
                RedeemTool.instance.RedeemFromLeanCloud("Redeem", notification.Type, onRedeem, pxProfile.PROFILE_VO.m_deviceID);
            }
            else
            {
                RedeemTool.instance.Redeem("Redeem", notification.Type, onRedeem, pxProfile.PROFILE_VO.m_deviceID);
            }
            
            SendNotification("11-44");
        }
        catch (Exception)
        {
            SendNotification("11-45");
        }
    }

    protected bool isLeanCloudCode(string redeemCode)
    {
        RemoteConfigProxy pxRemote = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        // "nnn" is passed as the fallback value for the prefix lookup.
        return redeemCode.StartsWith(pxRemote.GetRemoteText("leanCloudRedeemPrefix", "nnn"));
    }

    protected void onRedeem(bool used, string content, string error)
    {
        SendNotification("11-45");

        if (string.IsNullOrEmpty(error))
        {
            if (used)
            {// 已使用過
                SendNotification("11-17", 
                    new MsgBoxInfo(Localization.Get("text_183"), m_useTextCode ? Localization.Get("hjb_004") : Localization.Get("text_341"), null, null, false));

                SendNotification("18-12", null, "false");
            }
            else
            {// 可以使用
                RewardVO[] rewards = null;
                try
                {
                    // Content that fails to deserialize is swallowed, leaving rewards null, and is
                    // then reported with the text_343 message.
                    rewards = JsonTool.Deserialize<RewardVO[]>(content);
                }
                catch (Exception)
                {
                }
                if (rewards != null)
                {
                    // Rewards are sent with the type "Redeem", and the following "17-01" event
                    // records the redeemed code under the key "code".
                    SendNotification("07-02", rewards, "Redeem");
                    EventsInfo events = new EventsInfo("Redeem", string.Empty);
                    events.m_param["code"] = m_redeemCode;
                    SendNotification("17-01", events);
                    SendNotification("18-12", null, "true");
                }
                else
                {
                    SendNotification("11-17", 
                        new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("text_343"), null, null, false));
                    SendNotification("18-12", null, "false");
                }
            }
        }
        else
        {// 使用失敗
            // Errors are matched as exact strings: the three invalid-code errors share one message
            // chosen by m_useTextCode, reuse within the same group has its own message, and
            // anything else gets the generic leo_288 text.
            if(error == "error: invalid tableName" 
                || error == "error: invalid code"
                || error == "error: code not found")
            {
                SendNotification("11-17", 
                    new MsgBoxInfo(Localization.Get("text_183"), 
                    m_useTextCode ? Localization.Get("hjb_003") : Localization.Get("text_336"), null, null, false));
            }
            else if(error == "error: used code in same group")
            {
                SendNotification("11-17", 
                    new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("text_652"), null, null, false));
            }
            else
            {
                SendNotification("11-17",
                    new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("leo_288"), null, null, false));
            }
            SendNotification("18-12", null, "false");
        }
    }

}
