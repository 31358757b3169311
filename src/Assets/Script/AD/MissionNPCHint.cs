/*
 * Shows a finished or unfinished sprite each time the object is enabled, based on whether the
 * given sub-mission of the current mission is done.
 */
using UnityEngine;

public class MissionNPCHint : MonoBehaviour {
    public UI2DSprite m_sprite;
    public Sprite m_finishSprite; 
    public Sprite m_unfinishSprite;

    public int m_subMissionIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        MissionProxy proxy = GameFacade.Instance.RetrieveProxy
                    ("proxy_mission") as MissionProxy;

        // The mainline mission wins; the urgency mission is used only when no mainline id is set.
        string missionId = proxy.CUR_MAINLINE_MISSION;
        if (string.IsNullOrEmpty(missionId))
        {
            missionId = proxy.CUR_URGENCY_MISSION;
        }

        // With no current mission at all, the hint shows as finished.
        if (string.IsNullOrEmpty(missionId))
        {
            m_sprite.sprite2D = m_finishSprite;
        }
        else
        {
            var missionVO = proxy.GetMissionById(missionId);
            m_sprite.sprite2D = proxy.IsSubMissionFinish(missionVO, m_subMissionIndex) ?
                m_finishSprite : m_unfinishSprite;
        }
    }
}
