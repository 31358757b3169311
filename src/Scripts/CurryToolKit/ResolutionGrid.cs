/*
 * Sets a UIGrid's items-per-line limit from the landscape or portrait value whenever the screen
 * orientation changes, then flags the grid to reposition.
 */
using UnityEngine;

public class ResolutionGrid : MonoBehaviour {
    public UIGrid m_grid;
    public int m_columnLimitP;
    public int m_columnLimitL;

    private bool m_isLandscape;

    // Use this for initialization
	void Awake () {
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
        // The grid is re-laid out only on a flip between wider-than-tall and not.
        if(newState != m_isLandscape)
        {
            m_isLandscape = newState;
            ResponseNow();
        }
    }

    void ResponseNow()
    {
        if(m_isLandscape)
        {
            m_grid.maxPerLine = m_columnLimitL;
        }
        else
        {
            m_grid.maxPerLine = m_columnLimitP;
        }

        // Needed so the grid lays its children out again with the new limit.
        m_grid.repositionNow = true;
    }
}
