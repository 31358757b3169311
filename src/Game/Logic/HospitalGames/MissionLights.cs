/*
 * Shows the pass or fail state of three sub-missions. Each sub-mission has a lit sprite in
 * m_lightBodies and a dark sprite in m_darkBodies at the same index, and exactly one of the pair
 * is enabled at a time. Reset lights all of them.
 */
using UnityEngine;

public class MissionLights : MonoBehaviour {

    /// <summary>
    /// Index i in both arrays is the same sub-mission; SetMissionStatus reads indices 0 to 2, so
    /// each array needs at least three entries.
    /// </summary>
    public SpriteRenderer[] m_lightBodies;
    public SpriteRenderer[] m_darkBodies;

    public void Reset()
    {
        foreach (SpriteRenderer sr in m_lightBodies)
        {
            sr.enabled = true;
        }

        foreach (SpriteRenderer sr in m_darkBodies)
        {
            sr.enabled = false;
        }
    }

    public void SetMissionStatus(bool subMission1, bool subMission2, bool subMission3)
    {
        m_lightBodies[0].enabled = subMission1;
        m_darkBodies[0].enabled = !subMission1;

        m_lightBodies[1].enabled = subMission2;
        m_darkBodies[1].enabled = !subMission2;

        m_lightBodies[2].enabled = subMission3;
        m_darkBodies[2].enabled = !subMission3;
    }
}
