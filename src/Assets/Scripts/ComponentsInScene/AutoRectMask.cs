/*
 * Cuts a rectangle out of a masked UITexture around the m_digger widget. DigOnce turns the
 * widget's local position and size into 0..1 coordinates across the mask and writes them to the
 * material's _MaskRegion vector. Update repeats this only when the mask size or the widget's x/y
 * position differs from the values saved on the last run.
 */
using UnityEngine;

public class AutoRectMask : MonoBehaviour {

	public UITexture m_rectMask;

	public UIWidget m_digger;

	private Vector2 m_savedScreenSize;

	private Vector3 m_savedLocation;

	// Use this for initialization
	void Start () 
	{
		DigOnce();
	}

	// Update is called once per frame
	void Update () {
		if(!gameObject.activeInHierarchy || m_rectMask == null)
			return;
		Vector2 screeSize = new Vector2(m_rectMask.width,m_rectMask.height);
		if((m_savedScreenSize.x != screeSize.x || m_savedScreenSize.y != screeSize.y) 
		   || (m_savedLocation.x != m_digger.transform.localPosition.x || m_savedLocation.y != m_digger.transform.localPosition.y))
		{
			DigOnce();
		}
	}

	private void OnEnable()
	{
	}

	[ContextMenu("Execute")]
	void DigOnce()
	{
		if(m_rectMask == null)
			return;
		
		Vector2 screeSize = new Vector2(m_rectMask.width,m_rectMask.height);
		m_savedScreenSize = screeSize;
		// These saved values are what Update compares against, so they must be stored on every
		// recompute.
		m_savedLocation = m_digger.transform.localPosition;
		// Example: with a 1000x500 mask and the widget at x=100 with width 200, left =
		// (100-100+500)/1000 = 0.5 and right = (100+100+500)/1000 = 0.7.
		float digger_left	= (m_digger.transform.localPosition.x - m_digger.width*0.5f + screeSize.x*0.5f)/screeSize.x;
		float digger_right	= (m_digger.transform.localPosition.x + m_digger.width*0.5f + screeSize.x*0.5f)/screeSize.x;
		float digger_bottom	= (m_digger.transform.localPosition.y - m_digger.height*0.5f + screeSize.y*0.5f)/screeSize.y;
		float digger_top	= (m_digger.transform.localPosition.y + m_digger.height*0.5f + screeSize.y*0.5f)/screeSize.y;
		m_rectMask.material.SetVector("_MaskRegion", new Vector4(digger_left,digger_bottom,digger_right,digger_top));
		m_rectMask.MarkAsChanged();
		// After MarkAsChanged, the mask object is turned off and back on.
		m_rectMask.gameObject.SetActive(false);
		m_rectMask.gameObject.SetActive(true);
	}
}
