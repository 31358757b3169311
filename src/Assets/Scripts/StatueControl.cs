/*
 * Tints a statue sprite with the color StatueProxy gives for its id, on Start and whenever
 * UpdateStatue is called again.
 */
using UnityEngine;

/// <summary>
/// 雕像：按 StatueProxy 的等级显示颜色（未建造为黑色）；界面模式下不响应地图点击
/// </summary>
public class StatueControl : MonoBehaviour
{
    public string m_statueId;           // StatueItemVO.m_StatueAvatar
    public SpriteRenderer m_sprite;

    void Start()
    {
        UpdateStatue();
    }

    public void SetAsUIMode()
    {
        // Disabling the trigger stops map taps on this statue before it is repainted.
        UIEventTrigger trigger = GetComponent<UIEventTrigger>();
        if (trigger != null)
            trigger.enabled = false;
        UpdateStatue();
    }

    public void UpdateStatue()
    {
        StatueProxy pxStatue = GameFacade.Instance.RetrieveProxy("proxy_statue") as StatueProxy;
        if (m_sprite != null)
            m_sprite.color = pxStatue.GetStatueColor(m_statueId);
    }
}
