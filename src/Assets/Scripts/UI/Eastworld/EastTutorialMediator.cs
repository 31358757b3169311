/*
 * Runs a tutorial dialog whose progress is a saved stage string on the mission proxy, moving from
 * "0" up to "3". A check notification opens the dialog only when its type equals the saved stage.
 * Opening binds the click handler and shows that stage's first text. Each text restarts a
 * one-second click lock and a fresh typewriter effect. A click that advances the stage saves and
 * closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// 引导UI
/// </summary>
public class EastTutorialMediator : BaseMediator
{
    /// <summary>
    /// Cleared for one second after each text appears, so clicks in that window are ignored.
    /// </summary>
    private bool isClk;

    /// <summary>
    /// Number of texts shown in the current stage; it is 1 after the stage's first text.
    /// </summary>
    private int m_step;

    public EastTutorialMediator(GameObject viewComponent)
        : base("EastTutorialUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    //interests
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_EAST_TUTORIAL_UI
            ,MsgEnums.MSG_CHECK_EAST_TUTORAIL
        };
    }

    //CALLBACKS
    public override void OnRegister()
    {
        initUI(false);
        initProxy(
            ProxyName.EASTWORLD_MISSION_PROXY,
            SaveDataProxy.NAME);
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_EAST_TUTORIAL_UI:
                Init();
                showUI();
                break;
            case MsgEnums.MSG_CHECK_EAST_TUTORAIL:
                // For example, type "2" with saved stage "2" reopens the dialog, while any
                // mismatch does nothing.
                if (notification.Type == m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep)
                {
                    SendNotification(MsgEnums.MSG_ON_EAST_TUTORIAL_UI);
                }
                break;
            default:
                break;
        }
    }

    protected void OnReturn()
    {
        // Saving first keeps the stage that the click handler just set.
        m_pxSave.Save();
        returnUI(MsgEnums.MSG_OFF_EAST_TUTORIAL_UI);
    }

    protected void Init()
    {
        // The handler reads the stage at click time. At stage "2" the first click shows et_4 (step
        // 2), the second shows et_5 (step 3), and the third sets stage "3" and closes. At stages
        // "0" and "1" the first click advances and closes.
        m_ui.GetWidget("clk").SetTriggerCallback(delegate ()
        {
            if (isClk)//满足时间间隔
            {
                if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep == "0")
                {
                    if (m_step == 1)
                    {
                        m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep = "1";
                        OnReturn();
                    }
                }
                else if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep == "1")
                {
                    if (m_step == 1)
                    {
                        m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep = "2";
                        OnReturn();
                    }
                }
                else if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep == "2")
                {
                    if (m_step == 1)
                    {
                        refreshTxt("et_4", false);
                    }
                    else if (m_step == 2)
                    {
                        refreshTxt("et_5", false);
                    }
                    else if (m_step == 3)
                    {
                        m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep = "3";
                        OnReturn();
                    }
                }
            }
        });

        if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep == "0")
        {
            refreshTxt("et_1");
        }
        else if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep == "1")
        {
            refreshTxt("et_2");
        }
        else if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep == "2")
        {
            refreshTxt("et_3");
        }
    }

    /// <summary>
    /// isFirst resets the count so a stage's opening text is step 1, and follow-up texts pass false
    /// to keep counting.
    /// </summary>
    protected void refreshTxt(string label, bool isFirst = true)
    {
        if (isFirst)
        {
            m_step = 0;
        }

        m_step++;

        GameFacade.Instance.StartCoroutine(canClk());

        TypewriterEffect talkTypewriter = m_ui.GetWidget<TypewriterEffect>("txtTalk");
        if (null != talkTypewriter)
        {
            // Removing the old typewriter lets the added one replay the new text from the start.
            Object.Destroy(talkTypewriter);
        }

        bool isEastLanguage = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
        m_ui.GetWidget("txtTalk").SetValue("[5C5C5C]" + Localization.Get(label));

        talkTypewriter = m_ui.GetWidget<Transform>("txtTalk").gameObject.AddComponent<TypewriterEffect>();
        // East Asian text types at 35 characters per second, and other languages at 105.
        talkTypewriter.charsPerSecond = isEastLanguage ? 35 : 105;
        talkTypewriter.fadeInTime = GameDefines.TW_WORDS_FADEIN_TIME;
    }

    IEnumerator canClk()
    {
        isClk = false;
        yield return new WaitForSeconds(1);
        isClk = true;
    }
}
