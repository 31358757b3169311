/*
 * Shows the landscape root and hides the portrait root while the screen is wider than tall, and
 * does the reverse otherwise; it checks once in Awake and again in each LateUpdate.
 */
using UnityEngine;

public class ResolutionActive : MonoBehaviour {
    public GameObject m_landscapeRoot;
    public GameObject m_portraitRoot;

    private bool m_isLandscape;

	// Use this for initialization
	void Awake () {
        // A width equal to the height counts as portrait.
        m_isLandscape = Screen.width > Screen.height;
        ResponseNow();
	}
	
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}

    void LateUpdate()
    {
        bool newState = Screen.width > Screen.height;
        // The roots are toggled only when the orientation flips, not every frame.
        if(newState != m_isLandscape)
        {
            m_isLandscape = newState;
            ResponseNow();
        }
    }

    void ResponseNow()
    {
        // Either root may be left unassigned; any null root is skipped.
        if(m_isLandscape)
        {
            if(m_landscapeRoot != null)
            {
                m_landscapeRoot.SetActive(true);
            }
            if(m_portraitRoot != null)
            {
                m_portraitRoot.SetActive(false);
            }
        }
        else
        {
            if (m_landscapeRoot != null)
            {
                m_landscapeRoot.SetActive(false);
            }
            if (m_portraitRoot != null)
            {
                m_portraitRoot.SetActive(true);
            }
        }
    }
}
