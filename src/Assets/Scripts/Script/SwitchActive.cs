/*
 * Shows or hides a controlled object according to a named remote-config switch. The check runs on
 * enable and whenever RemoteConfigUpdate is called.
 */
using UnityEngine;

/**********************************
 * 每一次组件在enableChange时会起作用
 * 所以Active不会改变了
 * 建议不使用这种方式改成使用序列化数据的方式
 * 
 * ******************************/
public class SwitchActive : MonoBehaviour {

    public string m_switchName;
    public GameObject m_chontrolNode;
    public bool m_ifEnableIsTure = true;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    void OnEnable() {
        DoCheck();
    }
        
    public void RemoteConfigUpdate() {
        DoCheck();
    }


    void DoCheck(){
        var proxy = GameFacade.Instance.RetrieveProxy(RemoteConfigProxy.NAME) as RemoteConfigProxy;
        if (proxy != null && m_chontrolNode != null) {
            // The node is active when the switch state equals m_ifEnableIsTure, so clearing that
            // flag inverts the logic. Without a proxy, the node is hidden.
            m_chontrolNode.SetActive(proxy.IsEnable(m_switchName) == m_ifEnableIsTure);
        } else {
            if (m_chontrolNode != null) {
                m_chontrolNode.SetActive(false);
            }
        }
    }

}
