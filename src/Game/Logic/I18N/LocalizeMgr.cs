/*
 * Singleton that owns the current language and its NGUI font. SharedInstance instantiates the
 * Prefabs/LocalizeMgr prefab on first use. Init picks the language saved in ObscuredPrefs or,
 * failing that, the system language. ChangeLanguage sets NGUI Localization.language, loads the
 * font whose path sits at the same index in m_nguiFontList as the language name in m_langNameList,
 * and pushes it to every registered LocalizeFont. The Is* properties read Localization.language on
 * each call.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LocalizeMgr : MonoBehaviour
{

    /// <summary>
    /// Parallel to m_langNameList: entry i is the font prefab path for language i, and entry 0 is
    /// the startup default.
    /// </summary>
    public List<string> m_nguiFontList;
    public List<string> m_langNameList;

    protected List<LocalizeFont> m_localizeFonts = new List<LocalizeFont>();
    protected static LocalizeMgr m_instance;
    protected UIFont m_curNguiFont;

    private bool m_isInit = false;

    public static LocalizeMgr SharedInstance
    {
        get
        {
            if (m_instance == null)
            {
                // Instantiating runs the prefab's Awake, which already sets m_instance and calls
                // Init. The Init call below then returns early because of m_isInit.
                UnityEngine.Object prefab = Resources.Load("Prefabs/LocalizeMgr");
                GameObject resource = UnityEngine.Object.Instantiate(prefab) as GameObject;
                m_instance = resource.GetComponent<LocalizeMgr>();
                m_instance.Init();
            }
            return m_instance;
        }
    }

    void Awake()
    {
        m_instance = this;
        Init();
    }

    public void Init()
    {
        // Guards against the double call from Awake and SharedInstance.
        if (m_isInit)
            return;

        GameObject fontRes = ResourceCache.Load<GameObject>(m_nguiFontList[0], true);
        m_curNguiFont = fontRes.GetComponent<UIFont>();

        m_isInit = true;

        // The stored value LANG_SYS means the player chose to follow the system language.
        if (ObscuredPrefs.HasKey("language"))
        {
            string lang = ObscuredPrefs.GetString("language");
            if (lang == "LANG_SYS")
                ChangeLanguage(GameUtils.GetSystemLanguage());
            else
                ChangeLanguage(lang);
        }
        else
        {
            ChangeLanguage(GameUtils.GetSystemLanguage());
        }
    }

    public UIFont CURRENT_LANG_NGUI_FONT
    {
        get
        {
            return m_curNguiFont;
        }
    }

    public void Add(LocalizeFont lf)
    {
        m_localizeFonts.Add(lf);
    }

    public void Remove(LocalizeFont lf)
    {
        m_localizeFonts.Remove(lf);
    }

    public static void AddLocalizeFont(LocalizeFont lf)
    {
        SharedInstance.Add(lf);
    }

    /// <summary>
    /// Uses m_instance rather than SharedInstance, so a LocalizeFont being destroyed after the
    /// manager is gone does not create a new one.
    /// </summary>
    public static void RemoveLocalizeFont(LocalizeFont lf)
    {
        if (m_instance != null)
        {
            m_instance.Remove(lf);
        }
    }

    /// <summary>
    /// The lang value must appear in m_langNameList, because its index selects the font path.
    /// </summary>
    public void ChangeLanguage(string lang)
    {
        Localization.language = lang;

        GameObject fontRes = ResourceCache.Load<GameObject>(m_nguiFontList[m_langNameList.IndexOf(lang)], true);
        m_curNguiFont = fontRes.GetComponent<UIFont>();

        foreach (LocalizeFont font in m_localizeFonts)
        {
            font.SetNguiFont(CURRENT_LANG_NGUI_FONT);
        }
    }

    /// <summary>
    /// Only stores the choice; it takes effect through Init on a later start unless ChangeLanguage
    /// is also called.
    /// </summary>
    public void SetSavedLanguage(string lang)
    {
        ObscuredPrefs.SetString("language", lang);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Editor context-menu action. It broadcasts the default font to every object under the UI
    /// roots through the message name SetNguiFont, which matches the method on LocalizeFont.
    /// </summary>
    [ContextMenu("Refresh All Font")]
    public void RefreshAllFont()
    {
        GameObject fontRes = ResourceCache.Load<GameObject>(m_nguiFontList[0], true);
        UIRoot.Broadcast("SetNguiFont", fontRes.GetComponent<UIFont>());
    }

    public bool IsEastAsiaLanguage
    {
        get
        {
            string currentLang = Localization.language;
            return (currentLang == "PRC" || currentLang == "ROC" || currentLang == "JP" || currentLang == "KR");
        }
    }

    public bool IsChinese
    {
        get
        {
            string currentLang = Localization.language;
            return (currentLang == "PRC" || currentLang == "ROC");
        }
    }

    public bool IsSChinese
    {
        get
        {
            string currentLang = Localization.language;
            return (currentLang == "PRC");
        }
    }

    public bool IsHongKong
    {
        get
        {
            string currentLang = Localization.language;
            return (currentLang == "ROC");
        }
    }

    public bool IsJapnese
    {
        get
        {
            string currentLang = Localization.language;
            return (currentLang == "JP");
        }
    }
}
