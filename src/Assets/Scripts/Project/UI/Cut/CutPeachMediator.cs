/*
 * Runs a two-swipe peach-cutting scene driven by the step counter. Showing the UI resets step to 0
 * and starts CutPeachAni, which plays the ready animation and sets step to 1. A downward swipe
 * after a drag over either fruit moves step from 1 to 2, or from 3 to 4, and restarts CutPeachAni
 * to play that cut. The coroutine raises step to 3 and then to 5 as each two-second cut ends; at 5
 * it grants a reward, closes the UI and schedules a mission-result check.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PureMVC.Interfaces;
using UnityEngine;
using Zealot.Common;
using Zealot.Repository;

#endregion

public class CutPeachMediator : BaseMediator {
    /// <summary>
    /// Set by a drag over either fruit widget and cleared after every swipe, so each cut needs a
    /// fresh drag before its swipe.
    /// </summary>
    bool canCut = false;
    /// <summary>
    /// Progress: 0 ready pending, 1 waiting for the first cut, 2 first cut playing, 3 waiting for
    /// the second cut, 4 second cut playing, 5 finished.
    /// </summary>
    int step = 0;

    public CutPeachMediator(GameObject viewComponent) : base(Constants.CUTPEACH_UI, viewComponent) {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests() {
        return new List<string> {
            MsgEnums.MSG_ON_CUT_PEACH_UI,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_GESTURE_SWIPE
        };
    }

    public override void HandleNotification(INotification notification) {
        switch (notification.Name) {
            case MsgEnums.MSG_ON_CUT_PEACH_UI:
                showUI();
                step = 0;
                // Clearing before adding keeps a single drag handler per widget when the UI is
                // opened again.
                m_ui.GetWidget<UIEventTrigger>("peach_notCut").onDragOver.Clear();
                m_ui.GetWidget<UIEventTrigger>("peach_notCut").onDragOver.Add(new EventDelegate(delegate() {
                    canCut = true;
                }));

                m_ui.GetWidget<UIEventTrigger>("hetao_notCut").onDragOver.Clear();
                m_ui.GetWidget<UIEventTrigger>("hetao_notCut").onDragOver.Add(new EventDelegate(delegate() {
                    canCut = true;
                }));

                GameFacade.Instance.StartCoroutine(CutPeachAni());
                break;
            case MsgEnums.MSG_TURN_BACK:
                break;
            case MsgEnums.MSG_GESTURE_SWIPE:
                if (m_isShow && !m_isHide) {
                    onSwipe(notification.Body as SwipeGesture);
                }

                break;
        }
    }

    protected void onReturn() {
        // Only the finished scene closes here, and step reaches 5 only at the end of the second
        // cut.
        if (step != 5)
            return;
        returnUI(MsgEnums.MSG_OFF_CUT_PEACH_UI, true);
        SendNotification("01-07", new DelayActionInfo(AfterCut, 2));
    }

    public void AfterCut() {
        var proxy = GameFacade.Instance.RetrieveProxy(ProxyName.EASTWORLD_MISSION_PROXY) as EastWorldMissionProxy;
        var result = proxy.GetMissionResultByID(32);
        // The completion UI is shown for mission 32's result only when the proxy reports that it
        // still needs showing.
        if (proxy.IsResultNeedToShowed(result)) {
            SendNotification(MsgEnums.MSG_ON_EAST_MISSION_COMPLETE_UI, result);
        }
    }

    public override void OnRegister() {
        initUI();
        initProxy(ProxyName.WUKONG_PROXY);
    }

    protected void onSwipe(SwipeGesture gesture) {
        if (gesture.Direction == FingerGestures.SwipeDirection.Down ||
            gesture.Direction == FingerGestures.SwipeDirection.LowerLeftDiagonal ||
            gesture.Direction == FingerGestures.SwipeDirection.LowerRightDiagonal) {
            // Swipes at steps 0, 2, 4 and 5 do nothing, so a swipe while a cut is animating is
            // ignored.
            if (canCut) {
                if (step == 1) {
                    step = 2;
                    GameFacade.Instance.StartCoroutine(CutPeachAni());
                    AudioMgr.SharedInstance.PlaySound(
                        ResourceCache.Load<AudioClip>("Sounds/Sword1"),
                        0.8f);
                    GameFacade.Instance.StartCoroutine(playSound(1.5f, "Sounds/boom"));
                }
                else if (step == 3) {
                    step = 4;
                    GameFacade.Instance.StartCoroutine(CutPeachAni());
                    AudioMgr.SharedInstance.PlaySound(
                        ResourceCache.Load<AudioClip>("Sounds/Sword1"),
                        0.8f);
                    GameFacade.Instance.StartCoroutine(playSound(0.5f, "Sounds/boom2"));
                }
            }
        }

        // Reset after any swipe, including sideways or ignored ones.
        canCut = false;
    }

    IEnumerator playSound(float delaytime, string path) {
        yield return new WaitForSeconds(delaytime);
        AudioMgr.SharedInstance.PlaySound(
            ResourceCache.Load<AudioClip>(path), 1.5f);
    }

    IEnumerator CutPeachAni() {
        // The three blocks are checked in order, but one call runs only the block for the current
        // step: after step 2 becomes 3, the step 4 check fails, so the second cut waits for
        // another swipe.
        if (step == 0) {
            m_ui.GetWidget<Animator>("PeachAnimation").Play("Ready1");
            yield return null;
            step = 1;
        }

        if (step == 2) {
            m_ui.GetWidget<Animator>("PeachAnimation").Play("Cut1");

            yield return new WaitForSeconds(2f);
            step = 3;
        }

        if (step == 4) {
            m_ui.GetWidget<Animator>("PeachAnimation").Play("Cut2");
            yield return new WaitForSeconds(2f);
            step = 5;
            getReward();
            onReturn();
        }
    }

    protected void getReward() {
        var reward = m_pxWuKong.GetRandomRedpack();

        SendNotification(MsgEnums.MSG_GET_REWARDS, new[] { reward }, "CutPeach");
    }
}
