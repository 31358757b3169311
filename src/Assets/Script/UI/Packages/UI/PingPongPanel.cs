/*
 * Moves a target back and forth between its starting local position and m_destPosition on each
 * trigger click, tweening over m_intervalTime; m_isAtDest tracks which end the last tween aimed
 * at.
 */
using UnityEngine;

/// <summary>
/// 目标在初始位置和目的位置之间的往复摆动显示
/// </summary>
public class PingPongPanel : MonoBehaviour
{
    public Transform m_target;
    public Vector3 m_destPosition;
    public UIButton m_btnTrigger;
    public float m_intervalTime;

    protected bool m_isAtDest;
    protected Vector3 m_initPosition;

    private void Awake()
    {
        // Clearing first leaves onTrigger as the button's only click handler.
        m_btnTrigger.onClick.Clear();
        m_btnTrigger.onClick.Add(new EventDelegate(onTrigger));
        // Captured once, so the return point is wherever the target sits before any click.
        m_initPosition = m_target.localPosition;
    }

    protected void onTrigger()
    {
        if (m_isAtDest)
        {
            TweenPosition.Begin(m_target.gameObject, m_intervalTime, m_initPosition);
            // The flag flips when the tween starts, so a click mid-tween reverses toward the other
            // end.
            m_isAtDest = false;
        }
        else
        {
            TweenPosition.Begin(m_target.gameObject, m_intervalTime, m_destPosition);
            m_isAtDest = true;
        }
    }
}
