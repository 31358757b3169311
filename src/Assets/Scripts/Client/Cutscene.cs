/*
 * Drives an intro cutscene. The skip button starts hidden and is revealed by a delayed Invoke. The
 * natural end and a skip click both lead to CutsceneEnd, which sends a one-time analytics event,
 * turns background music back on, starts the game load if a Loading object was found, and destroys
 * this object.
 */
using UnityEngine;

public class Cutscene : MonoBehaviour
{
    protected Loading m_gameLoader;

    public GameObject m_skipBtn;    //播放过3秒之后，显示

    /// <summary>
    /// Makes sure the end step runs only once if the done callback and a skip click both arrive.
    /// </summary>
    private bool m_hasEnd = false;

    private void Start()
    {
        m_hasEnd = false;
        m_skipBtn.SetActive(false);
        m_gameLoader = FindObjectOfType<Loading>();

        if (!PlayerPrefs.HasKey("FirstTimeMovieStart") && GameFacade.Instance != null) 
        {
            PrintGameInfo.SendTempEvent(new EventsInfo("FirstTimeMovieStart", string.Empty));
            PlayerPrefs.SetInt("FirstTimeMovieStart", 1);
        }

        // Invoke finds SetSkipOn by its name string, so renaming that method would stop the button
        // from ever appearing.
        Invoke("SetSkipOn", 3.0f);
    }

    private void SetSkipOn()
    {
        m_skipBtn.SetActive(true);
    }

    public void onCutsceneDone()
    {
        if (!m_hasEnd)
        {
            CutsceneEnd(false);
        }
    }

    public void onClickSkipBtn()
    {
        if (!m_hasEnd)
        {
            CutsceneEnd(true);
        }
    }

    private void CutsceneEnd(bool skip)
    {
        m_hasEnd = true;
        if (!PlayerPrefs.HasKey("FirstTimeMovieEnd") && GameFacade.Instance != null)
        {
            PrintGameInfo.SendTempEvent(new EventsInfo("FirstTimeMovieEnd", skip ? "SKIP" : "END"));
            PlayerPrefs.SetInt("FirstTimeMovieEnd", 1);
        }

        AudioMgr.SharedInstance.SetBGMEnable(true);

        if (m_gameLoader != null)
        {
            m_gameLoader.LoadGame();
        }

        Destroy(this.gameObject);
    }
}
