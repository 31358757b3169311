/*
 * Renders one pill slot from a PillVO, reading unlock state and owned count from the pill proxy,
 * and shows a fading selection frame when its id is clicked.
 */
using UnityEngine;

public class PillBoxItem : MonoBehaviour
{
	public UISprite icon;

	public GameObject useobj2;
	public GameObject numobj;
	public UILabel num;
	public UILabel name;

	public GameObject kuang;

	public GameObject newFlag;

	public UISprite NumberBackground;

	protected PatientGiftProxy pxPatientGift;
	protected PillProxy pxPill;

	protected PillVO m_pill;

	public void Init(PillVO pill)
	{
		// A null pill leaves the item untouched and m_pill unset.
		if (pill == null) {
			return;
		}

		m_pill = pill;
		pxPill = GameFacade.Instance.RetrieveProxy("proxy_pill") as PillProxy;

		icon.spriteName = m_pill.m_icon;
		// Locked pills show "???" and a black-tinted icon.
		name.text = pxPill.IsPillUnlocked(pill.m_id) ? pill.m_name.STRING : "???";

		kuang.SetActive(false);
		// Frame alpha starts at 0 so the click tween can fade it in from nothing.
		kuang.GetComponent<UIWidget>().alpha = 0f;
		useobj2.SetActive(false);
		useobj2.GetComponent<UIWidget>().alpha = 0f;

		int count = pxPill.GetPillCount(m_pill.m_id);
		icon.color = pxPill.IsPillUnlocked(m_pill.m_id) ? Color.white : Color.black;
		// The count badge appears only when at least one is owned.
		numobj.SetActive(count > 0);
		num.text = count.ToString();

		newFlag.SetActive(false);
	}

	/// <summary>
	/// Every item receives the clicked id. The match fades its frame in over 0.25 s and plays the
	/// click sound, and the rest hide theirs.
	/// </summary>
	public void OnClickItem (string clickId) {
		if(clickId == m_pill.m_id){
			kuang.SetActive(true);
			TweenAlpha ta = TweenAlpha.Begin(kuang, 0.25f, 1);
			ta.from = 0;

			AudioMgr.SharedInstance.PlayButtonClickSE();
		}else{
			kuang.SetActive(false);
			kuang.GetComponent<UIWidget>().alpha = 0f;
		}
	}


}
