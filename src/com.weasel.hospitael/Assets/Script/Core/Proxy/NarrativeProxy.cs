/*
 * Keeps the built-in joke and broadcast lists plus two extra lists parsed from files. LoadCache
 * fills the extra lists from files cached under persistentDataPath. UpdateExJoke and
 * UpdateExBoardcast hash the cached file with MD5 and download a new copy when it is missing or
 * its hash differs from the expected one. The download callbacks parse the bytes first and write
 * them to the cache only when parsing succeeds.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class NarrativeProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "proxy_narrative";

    protected const string LOCAL_JOKE_PATH = "/exjokes.dat";
    protected const string LOCAL_BOARD_PATH = "/exboardcast.dat";
    protected List<SickJokeVO> m_jokeList;
    protected List<string> m_boardcastList;

    public NarrativeProxy() : base(NAME)
    {
        // The extra lists start empty, so callers can read them before LoadCache or any download
        // has finished.
        EX_SICK_JOKES = new List<ExSickJokeVO>();
        EX_BOARDCAST = new List<LocalizeText>();
    }

    public List<ExSickJokeVO> EX_SICK_JOKES { get; set; }
    public List<LocalizeText> EX_BOARDCAST { get; set; }
    public List<SickJokeVO> SICK_JOKES { get { return m_jokeList; } }
    public List<string> BOARDCAST { get { return m_boardcastList; } }

    /// <summary>
    /// Both lists are stored by reference, not copied. Removals below therefore also change the
    /// caller's boardcastData list.
    /// </summary>
    public void SetData(List<SickJokeVO> jokeData, List<string> boardcastData)
    {
        m_jokeList = jokeData;
        m_boardcastList = boardcastData;

        // When outside links are not allowed, these two broadcast keys are dropped. List.Remove
        // removes only the first occurrence of each.
        if ( !GameChannelMgr.SharedInstance.AllowOutsideLink ) {
            if (boardcastData.Contains("complain_033")) {
                boardcastData.Remove("complain_033");
            }
            if (boardcastData.Contains("complain_035")) {
                boardcastData.Remove("complain_035");
            }
        }
    }

    public void LoadCache()
    {
        string path = null;

        path = Application.persistentDataPath + LOCAL_JOKE_PATH;
        // If the file exists but fails to parse, loadExJokes returns false and the current
        // EX_SICK_JOKES list is kept.
        if (File.Exists(path))
        {
            loadExJokes(File.ReadAllBytes(path));
        }
        else
        {
            EX_SICK_JOKES = new List<ExSickJokeVO>();
        }

        path = Application.persistentDataPath + LOCAL_BOARD_PATH;
        if (File.Exists(path))
        {
            loadExBoardcast(File.ReadAllBytes(path));
        }
        else
        {
            EX_BOARDCAST = new List<LocalizeText>();
        }
    }

    public void UpdateExJoke(string url, string md5)
    {
        // Both a URL and an expected hash are required; otherwise the method does nothing and no
        // download starts.
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(md5)) return;

        bool needDown = true;
        string localMd5 = null;
        string path = Application.persistentDataPath + LOCAL_JOKE_PATH;

        if (File.Exists(path))
        {
            localMd5 = MD5Tool.GetMD5(File.ReadAllBytes(path));
            // Both hashes are lower-cased before comparing, so "ABC" and "abc" count as a match.
            if (localMd5.ToLower() == md5.ToLower()) {
                needDown = false;
            }
        }

        if (needDown) {
            GameFacade.Instance.DownloadFile(url, onJokeDownloadDone);
        }
    }

    public void UpdateExBoardcast(string url, string md5)
    {
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(md5)) return;

        bool needDown = true;
        string localMd5 = null;
        string path = Application.persistentDataPath + LOCAL_BOARD_PATH;

        if (File.Exists(path))
        {
            localMd5 = MD5Tool.GetMD5(File.ReadAllBytes(path));
            if (localMd5.ToLower() == md5.ToLower()) {
                needDown = false;
            }
        }

        if (needDown) {
            GameFacade.Instance.DownloadFile(url, onBoardcastDownloadDone);
        }
    }

    protected void onJokeDownloadDone(WWW www)
    {
        // A failed download is ignored, leaving the current list and the cached file unchanged.
        if (!string.IsNullOrEmpty(www.error)) {
            return;
        }

        // The bytes are written to the cache only after they parse, so a bad download does not
        // replace a working cache file.
        if (loadExJokes(www.bytes))
        {
            string path = Application.persistentDataPath + LOCAL_JOKE_PATH;
            File.WriteAllBytes(path, www.bytes);
        }
    }

    protected void onBoardcastDownloadDone(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            return;
        }

        if (loadExBoardcast(www.bytes))
        {
            string path = Application.persistentDataPath + LOCAL_BOARD_PATH;
            File.WriteAllBytes(path, www.bytes);
        }
    }

    /// <summary>
    /// Every LocalizeText built by loadExJokes points to this group to resolve its key. Each load
    /// creates a new group.
    /// </summary>
    protected LocalizeTextGroup m_exJokeLocalizeGroup = null;
    protected bool loadExJokes(byte[] encryptText)
    {
        try
        {
            // Any exception from Decryptor or Load makes the method return false. EX_SICK_JOKES is
            // assigned only after the whole list is built, so the previous list survives a
            // failure. Its entries still point to the older group, even if this field has already
            // been replaced.
            byte[] decryptText = EncryptTool.Decryptor(encryptText);
            m_exJokeLocalizeGroup = new LocalizeTextGroup();
            m_exJokeLocalizeGroup.Load(decryptText);
            List<ExSickJokeVO> jokeList = new List<ExSickJokeVO>();

            // Each key becomes one joke, and the key serves as both the joke's id and its text
            // key.
            foreach (string key in m_exJokeLocalizeGroup.KEY_LIST)
            {
                ExSickJokeVO vo = new ExSickJokeVO();
                vo.m_id = key;
                vo.m_joke = new LocalizeText();
                vo.m_joke.KEY = key;
                vo.m_joke.LOCALIZE_GROUP = m_exJokeLocalizeGroup;
                jokeList.Add(vo);
            }

            EX_SICK_JOKES = jokeList;
        }
        catch (System.Exception)
        {
            return false;
        }
        return true;
    }

    protected LocalizeTextGroup m_exBoardcastLocalizeGroup = null;
    /// <summary>
    /// Works like loadExJokes, but yields plain LocalizeText entries. EX_BOARDCAST is replaced only
    /// when parsing succeeds.
    /// </summary>
    protected bool loadExBoardcast(byte[] encryptText)
    {
        try
        {
            byte[] decryptText = EncryptTool.Decryptor(encryptText);
            m_exBoardcastLocalizeGroup = new LocalizeTextGroup();
            m_exBoardcastLocalizeGroup.Load(decryptText);
            List<LocalizeText> boardcastList = new List<LocalizeText>();

            foreach (string key in m_exBoardcastLocalizeGroup.KEY_LIST)
            {
                LocalizeText vo = new LocalizeText();
                vo.LOCALIZE_GROUP = m_exBoardcastLocalizeGroup;
                vo.KEY = key;
                boardcastList.Add(vo);
            }

            EX_BOARDCAST = boardcastList;
        }
        catch (System.Exception)
        {
            return false;
        }
        return true;
    }
}
