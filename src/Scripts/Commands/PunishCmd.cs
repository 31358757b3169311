/*
 * Checks whether the current profile is flagged as a cheater and, if so, looks up the newest
 * Cheater record for its client ID on the Parse backend and applies the punishment type stored
 * there. Execute runs at once and hands the lookup to a coroutine on GameFacade. The coroutine
 * waits for the list request and picks the record with the latest createdAt. It then updates the
 * profile flags, possibly zeroes coins and research points, and writes the record's notification
 * and punished fields back. UniParse's shared curConfig is switched to 3 around each backend call
 * and restored afterwards.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections;
using System.Collections.Generic;

public class PunishCmd : SimpleCommand
{
    /// <summary>
    /// Holds UniParse's curConfig from before each temporary switch to 3, so it can be put back
    /// after the backend call.
    /// </summary>
    private int m_curUniParseConfig;
    /// <summary>
    /// Looked up on the first Execute and reused by the coroutine and by later executions of this
    /// instance.
    /// </summary>
    private ProfileProxy m_pxProfile;

    public override void Execute(INotification notification)
    {
        if(m_pxProfile == null)
            m_pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;

        // Only a profile reported as a cheater triggers the backend lookup; the coroutine is
        // started through GameFacade.Instance, which keeps stepping it after Execute returns.
        if (m_pxProfile.IsCheater())
        { // cheater
            GameFacade.Instance.StartCoroutine(_CheckPunish());
        }
        else // 復歸
        {
            // A non-cheater has its flag cleared, and any stored cheater string is handed back to
            // SetAsCheater.
            m_pxProfile.PROFILE_VO.m_Cheater = false;

            if (!string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_cheaterString))
            {
                m_pxProfile.SetAsCheater(m_pxProfile.PROFILE_VO.m_cheaterString);
            }
        }
    }

    private IEnumerator _CheckPunish()
    {
        // Queries the Cheater class filtered by this profile's client ID, sent as the serialized
        // dictionary with the single key ClientID.
        ParseClass pc = new ParseClass("/classes/Cheater");
        ParseInstanceCollection ret = null;
        try
        {
            var cons = new Dictionary<string, object>();
            cons.Add("ClientID", m_pxProfile.PROFILE_VO.m_clientId);
            // The previous config is restored right after List and again in the catch, so a
            // throwing List does not leave curConfig at 3.
            m_curUniParseConfig = UniParse.Instance.curConfig;
            UniParse.Instance.curConfig = 3;
            ret = pc.List(JsonTool.Serialize(cons));
            UniParse.Instance.curConfig = m_curUniParseConfig;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            UniParse.Instance.curConfig = m_curUniParseConfig;
            yield break;
        }

        while (!ret.isDone) yield return null;

        // List returns before the request finishes and is polled once per frame above; a non-empty
        // error ends the coroutine with the profile left unchanged.
        if(string.IsNullOrEmpty(ret.error))
        {
            ParseInstance pi = null;
            try
            {
                // With no Cheater record for this client, both cheater flags are cleared and any
                // stored cheater string is re-applied, as in Execute's non-cheater path.
                if (ret.items.Length == 0)
                { // 没有惩罚项目
                    m_pxProfile.PROFILE_VO.m_Cheater = false;
                    m_pxProfile.PROFILE_VO.m_iAmCheater = false;
                    if (!string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_cheaterString))
                    {
                        m_pxProfile.SetAsCheater(m_pxProfile.PROFILE_VO.m_cheaterString);
                    }
                    yield break;
                }

                // Exceptions here, including a createdAt that GetNewByCreateDate cannot parse, are
                // logged and end the coroutine before any punishment is applied.
                pi = GetNewByCreateDate(ret.items);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log(e.ToString());
                yield break;
            }

            // Types 1 and 3 clear all cheater state, while 2 and 4 set m_Cheater. Types 3 and 4
            // also zero coins and research points. Any other value clears the state like type 1
            // but shows no message, and the notification field keeps each message to one showing
            // per record.
            int type = pi.Get<int>("punishType");

            switch (type)
            {
                case 1:
                    if(!pi.Get<bool>("notification"))
                    {
                        SendNotification("11-17",
                         new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("lzl_punish1"), null, null, false));
                        pi.Set("notification", true);
                    }
                
                    m_pxProfile.PROFILE_VO.m_Cheater = false;
                    m_pxProfile.PROFILE_VO.m_iAmCheater = false;
                    m_pxProfile.PROFILE_VO.m_cheaterString = string.Empty;
                    break;
                case 2:
                    if(!pi.Get<bool>("notification"))
                    {
                        SendNotification("11-17",
                         new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("lzl_punish2"), null, null, false));
                        pi.Set("notification", true);
                    }
                    
                    m_pxProfile.PROFILE_VO.m_Cheater = true;
                    break;
                case 3:
                    if (!pi.Get<bool>("notification"))
                    {
                        SendNotification("11-17",
                         new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("lzl_punish3"), null, null, false));

                        pi.Set("notification", true);

                        // The reset is nested inside the notification check, so it runs only on
                        // the first pass for a record and only while punished is still false; both
                        // fields are persisted by the Update below.
                        if(!pi.Get<bool>("punished"))
                        { // 進行處罰
                            m_pxProfile.PROFILE_VO.m_coin = 0;
                            m_pxProfile.PROFILE_VO.m_researchPoint = 0;
                            SendNotification("10-01");
                            SendNotification("10-02");
                            pi.Set("punished", true);
                        }
                    }
                    m_pxProfile.PROFILE_VO.m_Cheater = false;
                    m_pxProfile.PROFILE_VO.m_iAmCheater = false;
                    m_pxProfile.PROFILE_VO.m_cheaterString = string.Empty;
                    break;
                case 4:
                    if (!pi.Get<bool>("notification"))
                    {
                        SendNotification("11-17",
                         new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("lzl_punish4"), null, null, false));

                        pi.Set("notification", true);

                        if (!pi.Get<bool>("punished"))
                        { // 進行處罰
                            m_pxProfile.PROFILE_VO.m_coin = 0;
                            m_pxProfile.PROFILE_VO.m_researchPoint = 0;
                            SendNotification("10-01");
                            SendNotification("10-02");
                            pi.Set("punished", true);
                        }
                    }
                    m_pxProfile.PROFILE_VO.m_Cheater = true;
                    break;
                default: //無惩罚
                    m_pxProfile.PROFILE_VO.m_Cheater = false;
                    m_pxProfile.PROFILE_VO.m_iAmCheater = false;
                    m_pxProfile.PROFILE_VO.m_cheaterString = string.Empty;
                    break;
            }

            // Writes the notification and punished fields back to the record under the same
            // temporary config 3 as the query; this runs for every punishment type, the default
            // included.
            m_curUniParseConfig = UniParse.Instance.curConfig;
            UniParse.Instance.curConfig = 3;
            pi.Update();
            UniParse.Instance.curConfig = m_curUniParseConfig;
        }
        else
        {
            yield break;
        }
    }

    protected ParseInstance GetNewByCreateDate(ParseInstance[] pis)
    {
        // Starts at MinValue so the first parseable date wins; the strict comparison keeps the
        // earliest record among equal timestamps, and an empty array returns null.
        System.DateTime newestDate = System.DateTime.MinValue;
        ParseInstance ret = null;

        for(int i = 0; i<pis.Length; ++i)
        {
            string str = pis[i].Get<string>("createdAt");
            // An ISO 8601 createdAt in the form yyyy-MM-ddTHH:mm:ss.fffZ keeps its first 19
            // characters, dropping fraction and zone, then loses T, dashes and colons to leave 14
            // digits; a string shorter than 19 characters makes Substring throw.
            str = str.Substring(0, 19);
            str = str.Replace("T", string.Empty);
            str = str.Replace("-", string.Empty);
            str = str.Replace(":", string.Empty);

            // A value that is not 14 digits forming a valid date and time makes ParseExact throw a
            // FormatException.
            System.DateTime resTime = System.DateTime.ParseExact(str, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);

            if (resTime > newestDate)
            {
                newestDate = resTime;
                ret = pis[i];
            }
        }

        return ret;
    }
}
