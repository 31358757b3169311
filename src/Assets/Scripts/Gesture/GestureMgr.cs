/*
 * Receives gesture callbacks from EasyTouch recognizers and forwards each one to GameFacade as a
 * notification. A lock flag decides whether map-level calls may switch the recognizers. The start
 * time of the latest pinch is remembered so that drags beginning just after it can be dropped.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class GestureMgr : MonoBehaviour
{
    static protected GestureMgr m_instance;
    protected float m_lastPinchTime;

    public DragRecognizer m_dragReco;
    public TapRecognizer m_tapReco;
    public PinchRecognizer m_pinchReco;
    public SwipeRecognizer m_swipeReco;

    protected GestureVO m_gestureVO = new GestureVO();

    protected bool m_lock = false;

    void Awake()
    {
        Application.targetFrameRate = 60;
        m_instance = this;
    }

    static public GestureMgr Instance
    {
        get
        {
            return m_instance;
        }
    }


    /// <summary>
    /// Sets the lock to the given value and switches all four recognizers with it; while the lock
    /// is true, SetMapGestureEnable returns without changing anything.
    /// </summary>
    public void LockGestureEnable(bool enable)
    {
        m_lock = enable;

        m_tapReco.enabled = enable;
        m_dragReco.enabled = enable;
        m_pinchReco.enabled = enable;
        m_swipeReco.enabled = enable;
    }

    public void SetMapGestureEnable(bool enable)
    {
        if (m_lock)
        {
            return;
        }
        // Swipe is not touched here; only LockGestureEnable toggles it.
        m_tapReco.enabled = enable;
        m_dragReco.enabled = enable;
        m_pinchReco.enabled = enable;
    }

    public void OnPinch(PinchGesture gesture)
    {
        m_lastPinchTime = gesture.StartTime;
        GameFacade.Instance.SendNotification("21-02", gesture);
    }

    public void OnDrag(DragGesture gesture)
    {
        // Compared against the pinch's StartTime: a pinch with StartTime 3.00 blocks drags whose
        // StartTime is below 3.10.
        if (gesture.StartTime < m_lastPinchTime + 0.100f)
        {
            //双指放开后的100ms内，不处理拖拽
            return;
        }
        // The same GestureVO instance is reused and overwritten on every accepted drag.
        m_gestureVO.m_deltaMove = gesture.DeltaMove;
        GameFacade.Instance.SendNotification("21-03", m_gestureVO);
    }

    public void OnDoubleTap(TapGesture gesture)
    {
        GameFacade.Instance.SendNotification("21-01", gesture);
    }

    public void OnSwipe(SwipeGesture gesture)
    {
        GameFacade.Instance.SendNotification("21-04", gesture);
    }
}
