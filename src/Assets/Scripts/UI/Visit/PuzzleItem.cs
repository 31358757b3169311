/*
 * Shows one puzzle entry: setIcon turns the index into a sprite name, fills the labels, greys the
 * icon when no pieces are held and toggles the frame and flags.
 */
using UnityEngine;

public class PuzzleItem : MonoBehaviour
{
	public UISprite m_icon;
	public UISprite m_back;
	public UITexture m_frame;
	public UISprite m_flagNew;
	public UISprite m_flagGift;
	public UISprite m_flagDone;
	public UILabel m_labelName;
	public UILabel m_labelNum;

	public void setIcon(int iconIndex, string sName, int puzzleCount, bool bCollectAll, bool bHasNewPiece, bool bHasGift, bool bDone)
	{
		m_icon.spriteName = iconIndex.ToString();
		m_labelName.text = sName;
		m_labelNum.text = puzzleCount.ToString();
		m_labelNum.gameObject.SetActive(puzzleCount > 0 && !bDone);

		// A done puzzle hides both the frame and the count, even when all pieces are collected.
		bool bFrame = bCollectAll && !bDone;

		m_icon.color = puzzleCount > 0 ? new Color(1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f);
		m_frame.gameObject.SetActive(bFrame);
		m_flagNew.gameObject.SetActive(bHasNewPiece);
		m_flagGift.gameObject.SetActive(bHasGift);
		m_flagDone.gameObject.SetActive(bDone);
	}
}
