/*
 * Drives a phone-number SMS verification dialog whose network work is done by subscribers of the
 * RequestToken, Verify and GetCountryCode events. OnRegister hands this mediator to LoginManager
 * as its custom UI, and ILoginCustomUI.Open shows it through MSG_ON_SMS_VERIFY_UI. Showing resets
 * the inputs and asks for the supported zone codes, which refreshSuportedZones sorts and reorders
 * by language. onGetCode starts a 60-tick cooldown counted down by MSG_TIME_TICK and then requests
 * a code. A failed send, reported by callback or MSG_VERIFY_CODE_SEND_DONE, clears the cooldown
 * and shows a fading hint.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PELTARO;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using Newtonsoft.Json;

public class SMSVerifyMediator : BaseMediator, ILoginCustomUI
{
    /// <summary>
    /// Receives the zone code, the phone number and a callback whose string argument counts as
    /// success only when it equals "true".
    /// </summary>
    public event System.Action<string, string, System.Action<string>> RequestToken;
    /// <summary>
    /// Receives the zone code, the phone number and the typed verification token.
    /// </summary>
    public event System.Action<string, string, string> Verify;
    /// <summary>
    /// Receives a callback that is given the list of supported zone codes.
    /// </summary>
    public event System.Action<System.Action<List<string>>> GetCountryCode;

    /// <summary>
    /// Starts with an empty handler, so Invoke works even when nothing has subscribed.
    /// </summary>
    public event System.Action Close = () => { };

    /// <summary>
    /// Seconds the send-failure hint takes to fade to invisible.
    /// </summary>
    public const float HINT_FADE_OUT_TIME = 3.0f;

    protected string m_zoneCode;
    protected string m_phoneNumber;

    /// <summary>
    /// Remaining ticks before another code can be requested; 0 means idle, and only then can Back
    /// close the dialog.
    /// </summary>
    protected int m_getCodeCooldown;

    protected bool m_waittingUploading;

    public SMSVerifyMediator(GameObject viewComponent) : base ("mediator_sms_verify", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_SMS_VERIFY_UI,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_TIME_TICK,
            MsgEnums.MSG_VERIFY_CODE_SEND_DONE,
            MsgEnums.MSG_UPDATE_SUPPORTED_ZONE,
            MsgEnums.MSG_RESUME_GAME
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            // Handled whether or not the dialog is shown.
            case MsgEnums.MSG_RESUME_GAME:
                m_pxSaverSync.InitLogin();
                break;
            case MsgEnums.MSG_ON_SMS_VERIFY_UI:
                {
                    // Settings is hidden while this dialog is up, and every close path sends
                    // MSG_RESUME_UI for it.
                    SendNotification(MsgEnums.MSG_HIDE_UI, null, SettingsMediator.NAME);
                    showUI(true, true);
                    refreshUI();
                }
                break;
            case MsgEnums.MSG_TURN_BACK:
                {
                    // Back is ignored while the cooldown runs, so the dialog cannot be left
                    // mid-request this way.
                    if (m_isShow && m_getCodeCooldown == 0)
                    {
                        returnUI(MsgEnums.MSG_OFF_SMS_VERIFY_UI, true);
                        Close.Invoke();
                        SendNotification(MsgEnums.MSG_RESUME_UI, null, SettingsMediator.NAME);
                        // Closes the zone popup too, so it does not stay open after the dialog
                        // goes.
                        m_ui.GetWidget<UIScrollablePopupList>("CountryCodeList").Close();
                    }
                }
                break;
            case MsgEnums.MSG_TIME_TICK:
                {
                    if (m_isShow && m_getCodeCooldown > 0)
                    {
                        m_getCodeCooldown--;
                        refreshCooldown();
                    }
                }
                break;
            case MsgEnums.MSG_UPDATE_SUPPORTED_ZONE:
                {
                    if (m_isShow)
                    {
                        GetCountryCode.Invoke((List<string> codes) => { refreshSuportedZones(codes); });
                    }
                }
                break;
            case MsgEnums.MSG_VERIFY_CODE_SEND_DONE:
                {
                    if (m_isShow)
                    {
                        // Type "true" marks success; the Body carries the JSON response that is
                        // parsed for an error code.
                        onSMSCodeSendFeedback(notification.Type == "true", (notification.Body as string));
                    }
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI(false, true);
        initProxy("proxy_saver_sync");

        RegisterSMSsdkUI();
    }

    #region Modules

    protected void refreshUI()
    {
        // Callbacks are rebound and every field is cleared on each show.
        m_ui.GetWidget("btnGetCode").SetButtonCallback(onGetCode);
        m_ui.GetWidget("btnVerify").SetButtonCallback(onVerify);
        m_ui.GetWidget("btnCancel").SetButtonCallback(onCancel);

        m_ui.GetWidget("InputPhoneNumber").SetTriggerCallback(() =>
        {
            SendNotification(MsgEnums.MSG_ON_MOBILE_INPUT_UI, m_ui.GetWidget<UIInput>("txtPhoneNumber"));
        });
        m_ui.GetWidget("InputVerifyNumber").SetTriggerCallback(() =>
        {
            SendNotification(MsgEnums.MSG_ON_MOBILE_INPUT_UI, m_ui.GetWidget<UIInput>("txtVerifyNumber"));
        });

        // Verify stays disabled until a code has been requested.
        m_ui.GetWidget("btnVerify").SetButtonEnable(false);
        m_ui.GetWidget<UIInput>("txtPhoneNumber").value = string.Empty;
        m_ui.GetWidget<UIInput>("txtVerifyNumber").value = string.Empty;
        m_ui.GetWidget("txtCodeSendFeedback").SetValue(string.Empty);
        m_getCodeCooldown = 0;

        refreshCooldown();

        GetCountryCode.Invoke((List<string> codes) => { refreshSuportedZones(codes); });
    }

    protected void refreshSuportedZones(List<string> codeList)
    {
        UIScrollablePopupList list = m_ui.GetWidget<UIScrollablePopupList>("CountryCodeList");
        list.items.Clear();
        // Sorted as strings, so "1" precedes "44" and "7" comes after "61".
        codeList.Sort();
        // Shown as the selected code even when it is absent from the list; the list is then left
        // in sorted order.
        string targetCode = "86";
        if (Localization.language == "PRC" && codeList.Contains("86"))
        {
            codeList.Remove("86");
            codeList.Insert(0, "86");
            targetCode = "86";
        }
        else if (Localization.language == "ROC" && codeList.Contains("886"))
        {
            codeList.Remove("886");
            codeList.Insert(0, "886");
            targetCode = "886";
        }
        else if (Localization.language == "English")
        {
            // Whole-hour offset of local time from UTC, which picks the code: UTC+9 gives 9 and
            // moves "61" to the front, UTC-5 gives -5 and falls to "1".
            int hoursDelta = Mathf.RoundToInt((float)(DateTime.Now - DateTime.UtcNow).TotalHours);

            if (hoursDelta == 0)
            {
                if (codeList.Contains("44"))
                {
                    codeList.Remove("44");
                    codeList.Insert(0, "44");
                    targetCode = "44";
                }
            }
            else if (hoursDelta == 8 || hoursDelta == 9 || hoursDelta == 10)
            {
                if (codeList.Contains("61"))
                {
                    codeList.Remove("61");
                    codeList.Insert(0, "61");
                    targetCode = "61";
                }
            }
            else if (hoursDelta == 12)
            {
                if (codeList.Contains("64"))
                {
                    codeList.Remove("64");
                    codeList.Insert(0, "64");
                    targetCode = "64";
                }
            }
            else
            {
                if (codeList.Contains("1"))
                {
                    codeList.Remove("1");
                    codeList.Insert(0, "1");
                    targetCode = "1";
                }
            }
        }
        else if (Localization.language == "JP" && codeList.Contains("81"))
        {
            codeList.Remove("81");
            codeList.Insert(0, "81");
            targetCode = "81";
        }
        else if (Localization.language == "KR" && codeList.Contains("82"))
        {
            codeList.Remove("82");
            codeList.Insert(0, "82");
            targetCode = "82";
        }
        else if (Localization.language == "RU" && codeList.Contains("7"))
        {
            codeList.Remove("7");
            codeList.Insert(0, "7");
            targetCode = "7";
        }
        else if (Localization.language == "DE" && codeList.Contains("49"))
        {
            codeList.Remove("49");
            codeList.Insert(0, "49");
            targetCode = "49";
        }
        else if (Localization.language == "FR" && codeList.Contains("33"))
        {
            codeList.Remove("33");
            codeList.Insert(0, "33");
            targetCode = "33";
        }
        else if (Localization.language == "PTBR" && codeList.Contains("55"))
        {
            codeList.Remove("55");
            codeList.Insert(0, "55");
            targetCode = "55";
        }
        else if (Localization.language == "ES" && codeList.Contains("34"))
        {
            codeList.Remove("34");
            codeList.Insert(0, "34");
            targetCode = "34";
        }

        // Popup items are rebuilt in the final order, with the chosen code first whenever it was
        // moved.
        foreach (string code in codeList)
        {
            list.items.Add(code);
        }

        m_ui.GetWidget("txtZoneCode").SetValue(targetCode);
    }

    protected void onGetCode()
    {
        // The zone is read from the displayed label, which refreshSuportedZones or the popup sets.
        m_zoneCode = m_ui.GetWidget("txtZoneCode").GetText();
        m_phoneNumber = m_ui.GetWidget<UIInput>("txtPhoneNumber").value;

        if (string.IsNullOrEmpty(m_phoneNumber))
        {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_710")));
        }
        else
        {
            // Sixty MSG_TIME_TICK notifications must pass before the button is enabled again.
            m_getCodeCooldown = 60;
            refreshCooldown();
            m_ui.GetWidget("btnVerify").SetButtonEnable(true);

            Debug.Log("[SMSVerifyMediator]: onGetCode, " + m_zoneCode + " : " + m_phoneNumber);
            // A callback status other than "true" runs the failure path with an empty info string.
            RequestToken.Invoke(m_zoneCode, m_phoneNumber, (string status) => { onSMSCodeSendFeedback(status == "true", string.Empty); });
        }
    }

    protected void onVerify()
    {
        string token = m_ui.GetWidget<UIInput>("txtVerifyNumber").value;
        if (!string.IsNullOrEmpty(token))
        {
            Debug.Log("[SMSVerifyMediator]: onVerify, " + m_zoneCode + " + " + m_phoneNumber);
            // The dialog closes and MSG_BIND_ACCOUNT_DONE is sent right after handing on the
            // token, without waiting for any result from Verify.
            Verify.Invoke(m_zoneCode, m_phoneNumber, token);

            returnUI(MsgEnums.MSG_OFF_SMS_VERIFY_UI, true);
            SendNotification(MsgEnums.MSG_BIND_ACCOUNT_DONE);
        }
        else
        {
            // An empty token shows a message box and fires Close, but the dialog itself stays
            // shown.
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_711")));
            Close.Invoke();
        }
    }

    protected void onCancel()
    {
        if (m_isShow)
        {
            Close.Invoke();
            returnUI(MsgEnums.MSG_OFF_SMS_VERIFY_UI, true);
            SendNotification(MsgEnums.MSG_RESUME_UI, null, SettingsMediator.NAME);
            m_ui.GetWidget<UIScrollablePopupList>("CountryCodeList").Close();
        }
    }

    private void refreshCooldown()
    {
        // While counting, the label shows the remaining time, and the button is enabled only at 0.
        if (m_getCodeCooldown == 0)
        {
            m_ui.GetWidget("txtGetCode").SetValue(Localization.Get("text_707"));
        }
        else
        {
            m_ui.GetWidget("txtGetCode").SetValue(GameUtils.GetTimeString(m_getCodeCooldown));
        }

        m_ui.GetWidget("btnGetCode").SetButtonEnable(m_getCodeCooldown == 0);
    }

    protected void onSMSCodeSendFeedback(bool success, string info)
    {
        // Success changes nothing here, so the cooldown keeps running.
        if (!success)
        {
            m_getCodeCooldown = 0;
            refreshCooldown();

            int code = 0;

            // code stays 0 when the response has no "code" field or does not parse to a table,
            // which selects the default message.
            Hashtable responseTable = JsonConvert.DeserializeObject<Hashtable>(info);
            if (responseTable != null)
            {
                if (responseTable.ContainsKey("code"))
                {
                    code = int.Parse(responseTable["code"].ToString());
                }
            }

            switch (code)
            {
                case 463:
                case 464:
                case 465:
                case 476:
                case 477:
                    m_ui.GetWidget("txtCodeSendFeedback").SetValue(Localization.Get("text_724"));
                    break;
                case 457:
                    m_ui.GetWidget("txtCodeSendFeedback").SetValue(Localization.Get("text_725"));
                    break;
                case 461:
                    m_ui.GetWidget("txtCodeSendFeedback").SetValue(Localization.Get("text_726"));
                    break;
                default:
                    m_ui.GetWidget("txtCodeSendFeedback").SetValue(Localization.Get("text_714"));
                    break;
            }

            // The hint fades from full to zero alpha over HINT_FADE_OUT_TIME; setting from after
            // Begin makes a repeat failure start visible again.
            TweenAlpha t = TweenAlpha.Begin(m_ui.GetWidget<Transform>("txtCodeSendFeedback").gameObject, HINT_FADE_OUT_TIME, 0.0f);
            t.from = 1;
        }
    }
#endregion

    #region smssdk filed

    private void RegisterSMSsdkUI()
    {
        // LoginManager receives this mediator under the CUSTOM_UI key.
        Hashtable tableInfo = new Hashtable();
        tableInfo.Add("CUSTOM_UI", this);
        LoginManager.instance.SetOption(LoginSDKEnum.SMSLoginSDKInfo, tableInfo);
    }

    void ILoginCustomUI.Open()
    {        
        // Goes through the facade, so it lands in HandleNotification, which shows and resets the
        // dialog.
        GameFacade.Instance.SendNotification(MsgEnums.MSG_ON_SMS_VERIFY_UI);
    }
    #endregion
}
