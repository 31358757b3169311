/*
 * Shows one randomly chosen talk string on every label each time the object is enabled. It keeps
 * either the horizontal or the vertical node active, depending on whether the screen is wider than
 * it is tall.
 */
using UnityEngine;

public class RobotTalkAutoDir : MonoBehaviour 
{
    public GameObject HorizontalNode;
    public GameObject VerticalNode;
    public string[] TalkStrings;
    public UILabel[] TalkLabels;

    bool m_isHorizontal;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        UpdateOrientation(true);
        var str = TalkStrings[Random.Range(0, TalkStrings.Length)];
        foreach(var label in TalkLabels)
        {
            label.text = str;
        }
    }

    void LateUpdate()
    {
        UpdateOrientation();
    }

    /// <summary>
    /// With force set, as on enable, the nodes are set unconditionally. Otherwise SetActive runs
    /// only when the orientation checked in LateUpdate has changed. A square screen counts as
    /// vertical.
    /// </summary>
    void UpdateOrientation(bool force = false)
    {
        if(force)
        {
            m_isHorizontal = Screen.width > Screen.height;
            VerticalNode.SetActive(!m_isHorizontal);
            HorizontalNode.SetActive(m_isHorizontal);
        }
        else
        {
            var horizontal = Screen.width > Screen.height;
            if (horizontal != m_isHorizontal)
            {
                m_isHorizontal = horizontal;
                VerticalNode.SetActive(!m_isHorizontal);
                HorizontalNode.SetActive(m_isHorizontal);
            }
        }
    }
}
