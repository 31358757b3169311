/*
 * Builds a registry of named test switches and runs a test callback only while its switch is on.
 * Before the first scene loads, Init scans the assembly that defines UnitestAttribute for classes
 * marked with it. It groups each attribute's names under its sample key, with every switch
 * starting off. Exec checks that registry, and DrawItem lets at most one name per sample be on at
 * a time. F12 or the corner "+" button flips the shared display flag.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//独立测试工具
public class UniTestTool : PELTARO.SingletonMonoBehaviourClass<UniTestTool>
{
    private const KeyCode HOT_KEY = KeyCode.F12;

    static GUISkin m_skin;
    Vector2 scrollPosition;
    Vector2 scrollPos = Vector2.zero;

    /// <summary>
    /// Static, so the hotkey in Update and the button in OnGUI flip the same flag.
    /// </summary>
    private static bool m_display = false;

    /// <summary>
    /// Maps sample key to name to enabled flag; stays null until Init has run.
    /// </summary>
    static Dictionary<string, Dictionary<string, bool>> config;
    [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InitOnLoad()
    {
        Init();
    }

    [System.Diagnostics.Conditional("UNI_TEST")]
    static void Init()
    {
        // Keeps the singleton's game object alive across scene loads so the registry and GUI
        // persist.
        DontDestroyOnLoad(PELTARO.SingletonMonoBehaviourClass<UniTestTool>.instance.gameObject);
        m_skin = Resources.Load("UnitestUI") as GUISkin;
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(UnitestAttribute));
        // Only types in the same assembly as UnitestAttribute are scanned; marked classes
        // elsewhere are never registered.
        IEnumerable<System.Type> testTypes = assembly.GetTypes().Where(c => Attribute.IsDefined(c, typeof(UnitestAttribute)));
        config = new Dictionary<string, Dictionary<string, bool>>();
        foreach (var t in testTypes)
        {
            UnitestAttribute[] attris = (UnitestAttribute[])t.GetCustomAttributes(typeof(UnitestAttribute), false);
            foreach (var attri in attris)
            {
                // Several classes may share a sample key: their name lists merge into one inner
                // dictionary, and names already present are skipped.
                if (!config.ContainsKey(attri.Sample))
                {
                    Dictionary<string, bool> e = new Dictionary<string, bool>();
                    foreach (string name in attri.Name)
                    {
                        e.Add(name, false);
                    }
                    config.Add(attri.Sample, e);
                }
                else
                {
                    Dictionary<string, bool> e = config[attri.Sample];
                    foreach (string name in attri.Name)
                    {
                        if (!e.ContainsKey(name))
                            e.Add(name, false);
                    }
                }
            }
        }
    }


    [System.Diagnostics.Conditional("UNI_TEST")]
    void Update()
    {
        if (Input.GetKeyUp(HOT_KEY))
        {
            m_display = !m_display;
        }
    }

    [System.Diagnostics.Conditional("UNI_TEST")]
    public void OnGUI()
    {
        GUI.skin = m_skin;

        Rect rect = new Rect(Screen.width - 20, 0, 20, 20);
        if (GUI.Button(rect, "+"))
        {
            m_display = !m_display;
        }
        if (!m_display)
            return;

        //debug下的开关用的ui效果
        Rect panelRect = new Rect(Screen.width - 200, 0, 200, 400);
        GUI.Box(panelRect, string.Empty);
        GUI.BeginGroup(panelRect);
        GUI.EndGroup();
    }

    [System.Diagnostics.Conditional("UNI_TEST")]
    void DrawSample()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(200), GUILayout.Height(200));

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Reset"))
        {
            foreach (var e in config)
            {
                // The keys are copied first because assigning values while enumerating the
                // dictionary's Keys would invalidate the enumerator.
                List<string> list = new List<string>(e.Value.Keys);
                foreach (var item in list)
                {
                    e.Value[item] = false;
                }
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginVertical();
        foreach (var e in config)
        {
            if (GUILayout.Button(e.Key))
            {
                m_selectSample = e.Key;
            }
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
    }
    string m_selectSample = string.Empty;
    [System.Diagnostics.Conditional("UNI_TEST")]
    void DrawItem()
    {
        if (string.IsNullOrEmpty(m_selectSample))
            return;

        if (!config.ContainsKey(m_selectSample))
        {
            // Drops a selection whose sample is no longer registered, so the lookup below cannot
            // throw.
            m_selectSample = null;
            return;
        }


        Dictionary<string, bool> se = config[m_selectSample];

        GUILayout.BeginVertical();
        List<string> subList = new List<string>(se.Keys);
        foreach (var item in subList)
        {
            bool val = GUILayout.Toggle(se[item], item);
            // Acts like radio buttons. If "A" is on and the user ticks "B", every flag is cleared
            // and then "B" is set, leaving only "B" on. Unticking a name leaves the whole sample
            // off.
            if (val != se[item])
            {
                foreach (var key in subList)
                {
                    se[key] = false;
                }
                se[item] = val;
            }
        }
        GUILayout.EndVertical();
    }

    [System.Diagnostics.Conditional("UNI_TEST")]
    public static void Exec(string sample, string name, System.Action f)
    {
        // config is null if Init never ran, for example when UNI_TEST is undefined, so unknown
        // state means the test is skipped.
        if (config == null)
            return;
        if (config.ContainsKey(sample))
        {
            Dictionary<string, bool> se = config[sample];
            if (se.ContainsKey(name))
            {
                bool val = se[name];
                // An unknown sample or name, or a false flag, silently skips f.
                if (val)
                {
                    f();
                }
            }
        }
    }

}

[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
[System.Diagnostics.Conditional("UNI_TEST")]
[MacroDependency("UNI_TEST")]
public class UnitestAttribute : System.Attribute
{
    /// <summary>
    /// sample is the grouping key; the trailing arg values become the switch names listed under it,
    /// and desc is only stored.
    /// </summary>
    public UnitestAttribute(string sample, string desc = null, params string[] arg)
    {
        Sample = sample;
        Name = arg;
        Descript = desc;
    }
    public string Sample;
    public string[] Name;
    public string Descript;
}
