/*
 * Shows a designer gallery in which five portraits each open a fading detail popup, and back
 * closes either the popup or the whole UI. Opening the UI picks a layout by screen orientation and
 * rebinds all click handlers. setPop fills the popup from the doctor proxy's designer record and
 * the tapped portrait's texture. ispop tracks whether the popup is open, and onReturn uses it to
 * decide between closing the popup and leaving the screen.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PureMVC.Interfaces;
using UnityEngine;
using Zealot.Common;
using Zealot.Common.Actions;
using Zealot.Repository;

#endregion

public class DesignerMediator : BaseMediator {
    /// <summary>
    /// True from setPop until the popup starts fading out; it decides whether back closes the popup
    /// or the screen.
    /// </summary>
    protected bool ispop;

    public DesignerMediator(GameObject viewComponent) : base(Constants.DESIGNER_UI, viewComponent) {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests() {
        return new List<string> {
            MsgEnums.MSG_ON_DESIGNER_UI,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_CHANGE_LANGUAGE
        };
    }

    public override void HandleNotification(INotification notification) {
        switch (notification.Name) {
            case MsgEnums.MSG_ON_DESIGNER_UI:
                showUI();
                refreshUI();
                Init();
                break;
            case MsgEnums.MSG_TURN_BACK:
                // Back is ignored while the UI is not shown.
                if (m_isShow)
                    onReturn();
                break;
            case MsgEnums.MSG_CHANGE_LANGUAGE:
                refreshUI();
                break;
        }
    }

    protected void onReturn() {
        AudioMgr.SharedInstance.PlayButtonCancelSE();
        // With the popup open, back closes only the popup and the screen stays.
        if (ispop) {
            processTurnBack();
            tweenAlphaPop();
            ispop = false;
        }
        else {
            returnUI(MsgEnums.MSG_OFF_DESIGNER_UI, true);
        }
    }

    public override void OnRegister() {
        initUI();
        initProxy(ProxyName.DOCTOR_PROXY);
    }

    protected void Init() {
        // Starting hidden, with ispop false, keeps the popup state in line with what is visible on
        // every reopen.
        m_ui.GetWidget<Transform>("popm").gameObject.SetActive(false);
        ispop = false;

        // designer pic click
        m_ui.GetWidget<UIEventTrigger>("clickbg").onClick.Clear();
        // Each trigger is cleared before its handler is added, so reopening the UI does not stack
        // duplicate handlers.
        m_ui.GetWidget<UIEventTrigger>("clickbg").onClick.Add(new EventDelegate(delegate() { onReturn(); }));

        m_ui.GetWidget<UIEventTrigger>("person1").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person1")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(1);
            }));
        m_ui.GetWidget<UIEventTrigger>("person2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person2")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(2);
            }));
        m_ui.GetWidget<UIEventTrigger>("person3").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person3")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(3);
            }));
        m_ui.GetWidget<UIEventTrigger>("person4").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person4")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(4);
            }));
        m_ui.GetWidget<UIEventTrigger>("person5").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person5")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(5);
            }));

        // These triggers map to the same designer indices as the first set; for example, person3_2
        // opens designer 3 just like person3.
        m_ui.GetWidget<UIEventTrigger>("person1_2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person1_2")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(1);
            }));
        m_ui.GetWidget<UIEventTrigger>("person2_2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person2_2")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(2);
            }));
        m_ui.GetWidget<UIEventTrigger>("person3_2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person3_2")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(3);
            }));
        m_ui.GetWidget<UIEventTrigger>("person4_2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person4_2")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(4);
            }));
        m_ui.GetWidget<UIEventTrigger>("person5_2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("person5_2")
            .onClick.Add(new EventDelegate(delegate() {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                setPop(5);
            }));
        m_ui.GetWidget<UIEventTrigger>("pop").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("pop").onClick.Add(new EventDelegate(delegate() {
            // A tap does nothing unless ispop is set, so it cannot restart the fade-out of a popup
            // that is already closing.
            if (ispop) {
                AudioMgr.SharedInstance.PlayButtonCancelSE();
                tweenAlphaPop();
                ispop = false;
            }
        }));
    }

    void tweenAlphaPop() {
        // Fades popm from full to zero alpha over 0.25 seconds, then deactivates it.
        var tween = TweenAlpha.Begin(
            m_ui.GetWidget<Transform>("popm").gameObject, 0.25f, 0f);
        tween.from = 1;
        tween.onFinished.Clear();
        // Deactivation waits until the fade finishes, so the fade-out stays visible.
        tween.onFinished.Add(new EventDelegate(delegate() {
            m_ui.GetWidget<Transform>("popm").gameObject.SetActive(false);
        }));
    }

    protected void setPop(int i) {
        // The panel is activated before the tween so the 0-to-1 fade is visible from its start.
        m_ui.GetWidget<Transform>("popm").gameObject.SetActive(true);
        var tween = TweenAlpha.Begin(
            m_ui.GetWidget<Transform>("popm").gameObject, 0.25f, 1f);
        tween.from = 0;
        // Clearing onFinished removes any deactivate callback that tweenAlphaPop left on the
        // tween, so this fade-in does not end with the popup hidden.
        tween.onFinished.Clear();
        ispop = true;
        // The id is built from the index; for example, setPop(3) looks up "Designer3".
        var designervo = m_pxDoctor.GetDesignerByID("Designer" + i);

        // The image is taken from the personN widget even when the tap was on personN_2.
        m_ui.GetWidget<UITexture>("popTexture").mainTexture = m_ui.GetWidget<UITexture>("person" + i).mainTexture;
        // Resizes the popup texture to the copied image's native size.
        m_ui.GetWidget<UITexture>("popTexture").MakePixelPerfect();
        m_ui.GetWidget<UILabel>("popLabel").text = designervo.m_desc;
    }

    /// <summary>
    /// Also runs on a language change. Orientation 1 shows ui1 and orientation 0 shows ui2; any
    /// other value leaves both as they were.
    /// </summary>
    protected void refreshUI() {
        int screen_orien = GameFacade.Instance.SCREEN_ORIENTATION;
        if (screen_orien == 1) {
            m_ui.GetWidget("ui2").SetEnable(false);
            m_ui.GetWidget("ui1").SetEnable(true);
        }
        else if (screen_orien == 0) {
            m_ui.GetWidget("ui2").SetEnable(true);
            m_ui.GetWidget("ui1").SetEnable(false);
        }
    }
}
