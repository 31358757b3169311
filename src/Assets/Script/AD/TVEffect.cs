using UnityEngine;

public class TVEffect : MonoBehaviour {
    public Material m_matAndoroid;
    public Material m_matIOS;
    UITexture m_texture = null;
    public float phase = 1.0f;

	// Use this for initialization
	void Start () {
        if (null == m_texture)
            m_texture = this.gameObject.GetComponent<UITexture>();
        m_texture.material = m_matAndoroid;
	}
	
	// Update is called once per frame
	void Update () {
        phase+=Time.deltaTime*0.25f;
        m_texture.material.SetFloat("_Phase", phase);
	}
}
