/*
 * Moves this object to the local position of the landscape or portrait anchor to match the screen
 * shape.
 */
using UnityEngine;

public class ResolutionAnchor : MonoBehaviour {
    public Transform m_landscapeAnchor;
    public Transform m_portraitAnchor;

    private bool m_isLandscape;
    private bool m_responseNow;

	// Use this for initialization
	void Start () {
        
	}

    void OnEnable()
    {
        // Re-enabling always reapplies the anchor, since the orientation may have changed while
        // disabled.
        m_responseNow = true;
    }
	
	// Update is called once per frame
	void Update () {
        bool newState = Screen.width > Screen.height;
        // Update only flags the change; LateUpdate applies it, and ResponseNow records the new
        // orientation.
        if(newState != m_isLandscape)
        {
            m_responseNow = true;
        }
	}

    void LateUpdate()
    {
        if(m_responseNow)
        {
            m_responseNow = false;
            ResponseNow();
        }
    }

    /// <summary>
    /// Can also be run from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Execute")]
    void ResponseNow()
    {
        m_isLandscape = (Screen.width > Screen.height);
        transform.localPosition = (m_isLandscape ? m_landscapeAnchor : m_portraitAnchor).localPosition;
    }
}
