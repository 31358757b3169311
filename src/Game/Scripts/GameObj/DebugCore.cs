/*
 * Debug-only scene object that toggles a debug panel and its open button. It can also make the spy
 * dog available at once, by setting its appear time to the current profile time.
 */
using UnityEngine;

public class DebugCore : MonoBehaviour {

    protected static DebugCore m_instance;
    public GameObject m_btnOpenDebugPanel;
    public GameObject m_debugPanel;

    public static DebugCore Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        // The most recently awakened instance becomes the static Instance; before any Awake it is
        // null.
        m_instance = this;
    }

    public void onOpenDebugPanel()
    {
        Debug.Log("[DebugCore]: onOpenDebugPanel", gameObject);
        // The panel and its open button are always shown in opposite states.
        m_debugPanel.SetActive(true);
        m_btnOpenDebugPanel.SetActive(false);
    }

    public void onCloseDebugPanel()
    {
        Debug.Log("[DebugCore]: onCloseDebugPanel", gameObject);
        m_debugPanel.SetActive(false);
        m_btnOpenDebugPanel.SetActive(true);
    }

    public void onShowSpyDog()
    {
        ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        profileProxy.PROFILE_VO.m_spyDogAvailable = true;
        profileProxy.PROFILE_VO.m_dogAppearTime = profileProxy.PROFILE_VO.m_time;
    }
}
