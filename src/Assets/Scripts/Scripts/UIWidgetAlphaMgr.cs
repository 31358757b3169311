using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UIWidgetAlphaMgr : MonoBehaviour {
	private UIWidget m_myWidget;
	private UIWidget MyWidget{
		get{
			if(m_myWidget == null){
				m_myWidget = gameObject.GetComponent<UIWidget>();
			}
			return m_myWidget;
		}
	}

	public float m_alpha = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		MyWidget.alpha = m_alpha;
	}
}
