/*
 * Fills one photo wall entry with its icon, title, new flag and count text, and hides the count
 * sprite.
 */
using UnityEngine;

public class PhotoWallItem : MonoBehaviour
{
	public UISprite m_icon;
	public UISprite m_flagNew;
	public UISprite m_spCount;
	public UILabel txtCount;
	public UILabel txtTitle;

	public void setIcon ( string icon, string title, bool isNew, int count=1)
	{
		m_icon.spriteName = icon;
		txtTitle.text = title;
		m_flagNew.gameObject.SetActive ( isNew );
		m_spCount.gameObject.SetActive ( false );
		txtCount.text = count.ToString ();

		// A zero count tints this object's own sprite; nothing here sets the colour back for a
		// later nonzero count.
		if (count == 0) {
			this.gameObject.GetComponent<UISprite>().color = new Color(34f/256f,104f/256f,173f/256f);
		}
	}
}
