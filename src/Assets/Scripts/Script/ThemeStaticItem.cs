/*
 * Swaps a sprite and a pair of objects between a themed and a normal look, following a named
 * remote-config switch. The check runs on enable, on pool reset and on RemoteConfigUpdate. The
 * proxy is cached after the first lookup that finds it. A look is applied only when the switch
 * value differs from the last recorded one.
 */
using UnityEngine;

/**********************************
 * 每一次组件在enableChange时会起作用
 * 所以Active不会改变了
 * 建议不使用这种方式改成使用序列化数据的方式
 * 
 * ******************************/
public class ThemeStaticItem : MonoBehaviour {

    public string SwitchName = string.Empty;
    private RemoteConfigProxy m_proxy= null;
    private bool m_ontheme = false;

    public Sprite spriteMidAutumnFestival;
    public Sprite spriteNormal;
    public SpriteRenderer targetSpriteRender;
    // 附加的物体，仅仅做显示处理的类型
    public GameObject additionObject;

    public GameObject normalObject;
    // Use this for initialization
    void Start() {
        if (targetSpriteRender != null) {
            // The normal sprite is taken from the renderer at Start and replaces any value set in
            // the inspector.
            spriteNormal = targetSpriteRender.sprite;
        }
    }

    // 第一次OnEnable的时候监测就够了，但是发现不对
    // RemoteConfig第一次读取的时候是在Prefetch阶段之后，然而这里是在场景加载完后的
    // 在底图阶段OnEnable执行的，出现错误，所以还是每次OnEnable都检查，干脆不再读取一次本地的配置了，省略此过程
    void OnEnable() {
        CheckMidAutumn();
    }

    public void onPoolReset() {
        CheckMidAutumn();
    }

    public void RemoteConfigUpdate() {
        CheckMidAutumn();
    }

    void CheckMidAutumn() {
        if (m_proxy == null) {
            m_proxy = GameFacade.Instance.RetrieveProxy(RemoteConfigProxy.NAME) as RemoteConfigProxy;
        }
        if (m_proxy == null) {
            return;
        }

        bool ontheme = m_proxy.IsEnable(SwitchName);
        // m_ontheme starts false, so if the switch is off at the first check, SetTheme never runs
        // and the objects keep their scene state.
        if (m_ontheme != ontheme) {
            m_ontheme = ontheme;
            SetTheme(m_ontheme);
        }
    }

    public void SetTheme(bool ontheme) {
        if (targetSpriteRender != null) {
            targetSpriteRender.sprite = ontheme ? spriteMidAutumnFestival : spriteNormal;
        }

        if(additionObject != null) {
            additionObject.SetActive(ontheme);
            // normalObject is toggled only when additionObject is assigned.
            if(normalObject != null) {
                normalObject.SetActive(!ontheme);
            }
        }
    }
}
