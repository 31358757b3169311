/*
 * Shows a target object while this button is pressed and hides it on release, or the reverse when
 * m_holdState is false. The target is put in its released state on Awake and on each OnEnable. A
 * target with a UIWidget stays active and fades its alpha over 0.25 s, playing a hint sound on
 * show and starting AutoDisable after 0.3 s on hide; any other target is just activated or
 * deactivated. The callback set through SetShowEvent runs each time the target is shown.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Interaction/Button Hold")]
public class UIButtonHold : MonoBehaviour
{
	public GameObject m_target;
	public bool m_holdState = true;

    protected Action m_showEvent = null;

    void Awake ()
	{
		m_target.SetActive(!m_holdState);
	}

	void OnEnable ()
	{
		m_target.SetActive(!m_holdState);
	}

    void OnPress (bool isPressed)
    {
        // Presses are ignored while this object is inactive or the component is disabled.
        if (gameObject.activeSelf && enabled)
        {
            if (isPressed)
	        {
                OBJECT_ENABLE = m_holdState;
	        }else{
                OBJECT_ENABLE = !m_holdState;
            }
        }
    }

    private bool IS_WIDGET
    {
        get
        {
            return null != m_target.GetComponent<UIWidget>();
        }
    }
    private bool OBJECT_ENABLE
    {
        set
        {
            if (IS_WIDGET)
            {
                // Reactivating and cancelling AutoDisable first stops a pending hide from
                // deactivating the target during a new fade-in.
                m_target.SetActive(true);
                m_target.GetComponent<UIWidget>().enabled = true;
                AutoDisable.Cancel(m_target);
                if (value)
                {
                    AudioMgr.SharedInstance.PlayButtonHintSE();
                    TweenAlpha.Begin(m_target , 0.25f , 1.0f);
                }else{
                    TweenAlpha.Begin(m_target , 0.25f , 0.0f);
                    AutoDisable.Begin(m_target , 0.3f);
                }
            }else{
                m_target.SetActive(value);
            }
            if (value && null != m_showEvent)
            {
                m_showEvent();
            }
        }
        get
        {
            return m_target.activeSelf;
        }
    }

    public void SetShowEvent(Action callback)
    {
        this.m_showEvent = callback;
    }
}
