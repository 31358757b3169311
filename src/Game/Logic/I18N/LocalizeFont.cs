/*
 * Keeps the font of this object's NGUI label or TextMesh in step with the current language. On
 * Start it registers with LocalizeMgr, which calls SetNguiFont again whenever the language
 * changes, and OnDestroy unregisters it. UILabel and TextMesh are each looked up lazily and
 * cached.
 */
using UnityEngine;

public class LocalizeFont : MonoBehaviour
{
    protected UILabel m_uiLabel;
    protected TextMesh m_textMesh;

    private void Awake()
    {
    }

    void Start()
    {
        if (MyLabel == null && MyMeshLabel == null)
        {

        }

        if (gameObject.name == "Label1021")
        {
            Debug.Log("cutscene");
        }
        // AddLocalizeFont goes through SharedInstance, so registering creates the manager if none
        // exists.
        LocalizeMgr.AddLocalizeFont(this);
        SetNguiFont(LocalizeMgr.SharedInstance.CURRENT_LANG_NGUI_FONT);
    }

    void OnDestroy()
    {
        LocalizeMgr.RemoveLocalizeFont(this);
    }

   

    UILabel MyLabel
    {
        get
        {
            if (null == m_uiLabel)
            {
                m_uiLabel = GetComponent<UILabel>();
            }
            return m_uiLabel;
        }
    }

    TextMesh MyMeshLabel
    {
        get
        {
            if (null == m_textMesh)
            {
                m_textMesh = GetComponent<TextMesh>();
            }
            return m_textMesh;
        }
    }

    /// <summary>
    /// Handles both label kinds and applies to whichever are present. A TextMesh uses the font's
    /// dynamicFont, and its MeshRenderer material is swapped to match, so the glyph texture and the
    /// font stay consistent.
    /// </summary>
    public void SetNguiFont(UIFont font)
    {
        if (MyLabel != null)
        {
            MyLabel.bitmapFont = font;
        }
        if (MyMeshLabel != null)
        {
            MyMeshLabel.font = font.dynamicFont;
            MyMeshLabel.GetComponent<MeshRenderer>().material = font.dynamicFont.material;
        }
    }
}
