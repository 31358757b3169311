/*
 * Shows one recruit type as a selectable card, in one of two states. Open, it has a price, a logo
 * and per-rarity counts of doctors still available; locked, it has an unlock hint and no active
 * collider. SetRecruitType turns back on what SetLocked hid, except the price and free nodes,
 * which SetFree controls, and it stores the callback that onClick calls with the current
 * HireTypeVO.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemRecruitType : MonoBehaviour
{
	public GameObject m_flagLock;
	public UILabel m_txtName;
	public UILabel m_txtCost;
	public UITexture m_logo;
	public UIToggle m_uiToggle;
	public BoxCollider2D m_collider;
	public GameObject m_iconCoin;
	public GameObject m_iconGem;
	public UILabel m_txtUnlockDate;
	public GameObject m_hintButton;
	public UILabel m_txtWhiteNumber;
	public UILabel m_txtGreenNumber;
	public UILabel m_txtGoldNumber;
	public UILabel m_txtOrangeNumber;
	public UILabel m_txtPurpleNumber;
	public GameObject m_nodePrice;
	public GameObject m_nodeFree;

	protected HireTypeVO m_hireType;
	protected System.Action<HireTypeVO> m_onClick;

	/// <summary>
	/// Resets the card to its open state and unchecks the toggle; the activeSelf checks change only
	/// objects whose state differs.
	/// </summary>
	public void SetRecruitType ( HireTypeVO hireType, System.Action<HireTypeVO> onChoose )
	{
		m_hireType = hireType;
		if (m_flagLock.activeSelf)
			m_flagLock.SetActive(false);
		if(!m_logo.gameObject.activeSelf)
			m_logo.gameObject.SetActive(true);
		if(!m_txtName.gameObject.activeSelf)
			m_txtName.gameObject.SetActive(true);
		if(!m_txtCost.gameObject.activeSelf)
			m_txtCost.gameObject.SetActive(true);
		if(!m_collider.enabled)
			m_collider.enabled = true;

		m_uiToggle.Set (false, true);

		m_txtName.text = m_hireType.m_displayName;

		// Money type 0 shows the coin cost and coin icon, and any other value shows the gem cost
		// and gem icon.
		if (m_hireType.m_hireMoneyType == 0)
		{
			m_txtCost.text = m_hireType.m_hireCoinCost.ToString();
			if(!m_iconCoin.activeSelf)
				m_iconCoin.SetActive(true);
			if(m_iconGem.activeSelf)
				m_iconGem.SetActive(false);
		}
		else
		{
			m_txtCost.text = m_hireType.m_hireGemCost.ToString();
			if(m_iconCoin.activeSelf)
				m_iconCoin.SetActive(false);
			if(!m_iconGem.activeSelf)
				m_iconGem.SetActive(true);
		}
		
		m_logo.mainTexture = ResourceCache.Load<Texture2D> ( "Images/HireType/" + GetIconLocalize(m_hireType.m_icon) );

		m_hintButton.SetActive ( true );

		DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy ("proxy_doctor") as DoctorProxy;
		GameDataProxy gameDataProxy = GameFacade.Instance.RetrieveProxy ("proxy_game_data") as GameDataProxy;

		// Hired doctors are keyed by unique id with their rarity, so a doctor hired twice is
		// subtracted once below; entries with no id are skipped.
		Dictionary<string, int> hiredDoctor = new Dictionary<string, int> ();
		foreach (var item in doctorProxy.HIRED_DOCTORS) {
			DoctorVO vo = doctorProxy.GetDoctorById(item);
			if (!string.IsNullOrEmpty(vo.m_uniqueID)) {
				hiredDoctor[vo.m_uniqueID] = vo.m_rare;
			}
		}

		// The preview file maps rarities 0 to 4 to the doctor ids of this group and must contain
		// all five keys, or the lookups below throw.
		Dictionary<int, List<string>> preview = gameDataProxy.LoadJsonSettingFile<Dictionary<int, List<string>>>("Settings/" + hireType.m_doctorGroup + "_preview");
		int whiteNumber = preview [0].Count;
		int greenNumber = preview [1].Count;
		int goldNumber = preview [2].Count;
		int orangeNumber = preview [3].Count;
		int purpleNumber = preview [4].Count;

		// Each count is the list size minus the hired doctors whose id is in the list for their
		// own rarity, minus locking doctors for rarities 3 and 4. With five ids at rarity 3, one
		// hired and one locking, 3 is shown.
		foreach (string key in hiredDoctor.Keys) {
			int rare = hiredDoctor [key];
			if (!preview.ContainsKey (rare))
				continue;
			if (preview [rare].Contains(key)) {
				switch(rare)
				{
				case 0:
					whiteNumber --;
					break;
				case 1:
					greenNumber --;
					break;
				case 2:
					goldNumber --;
					break;
				case 3:
					orangeNumber --;
					break;
				case 4:
					purpleNumber --;
					break;
				}
			}
		}

		RecruitProxy recruitProxy = GameFacade.Instance.RetrieveProxy ("proxy_recruit") as RecruitProxy;
		// Locking doctors reduce only the rarity 3 and 4 counts.
		foreach (string key in recruitProxy.LockingDoctors) {
			if (preview [3].Contains (key)) {
				orangeNumber --;
			}
			if (preview [4].Contains (key)) {
				purpleNumber --;
			}
		}

		string remainingPrefix = Localization.Get ("leo_270");
		m_txtWhiteNumber.text = remainingPrefix + whiteNumber.ToString ();
		m_txtGreenNumber.text = remainingPrefix + greenNumber.ToString ();
		m_txtGoldNumber.text = remainingPrefix + goldNumber.ToString ();
		m_txtOrangeNumber.text = remainingPrefix + orangeNumber.ToString ();
		m_txtPurpleNumber.text = remainingPrefix + purpleNumber.ToString ();

		m_onClick = onChoose;
	}

	/// <summary>
	/// For any language other than PRC, two icons are swapped for their -eng files; all other names
	/// pass through unchanged.
	/// </summary>
	public static string GetIconLocalize(string settingIcon)
	{
		if ( Localization.language == "PRC" )
		{
			return settingIcon;
		}
		else
		{
			if ( settingIcon == "icon_hire_1" )
			{
				return "icon_hire_1-eng";
			}
			else if ( settingIcon == "icon_hire_3" )
			{
				return "icon_hire_3-eng";
			}
			else
			{
				return settingIcon;
			}
		}
	}

	/// <summary>
	/// The collider is turned off and the toggle cleared, so the locked card cannot be chosen. The
	/// unlock text follows m_unlockFunction: values 2 to 8 have their own texts, and others get the
	/// fallback.
	/// </summary>
	public void SetLocked ( HireTypeVO hireType )
	{
		m_hireType = hireType;

		m_flagLock.SetActive ( true );
		m_logo.gameObject.SetActive( true );
		m_txtName.gameObject.SetActive( true );
		m_txtCost.gameObject.SetActive( false );
		m_iconCoin.SetActive( false );
		m_iconGem.SetActive( false );
		m_nodeFree.SetActive(false);
		m_nodePrice.SetActive(false);

		m_collider.enabled = false;
		m_uiToggle.Set (false, true);

		m_hintButton.SetActive ( false );

		m_txtName.text = m_hireType.m_displayName;

		m_logo.mainTexture = ResourceCache.Load<Texture2D> ( "Images/HireType/" + GetIconLocalize(hireType.m_icon) );

		switch(hireType.m_unlockFunction.m_value)
		{
		case 2:
			m_txtUnlockDate.text = Localization.Get ( "leo_020" );
			break;
		case 3:
			m_txtUnlockDate.text = Localization.Get ( "leo_021" );
			break;
		case 4:
			m_txtUnlockDate.text = Localization.Get ( "leo_022" );
			break;
		case 5:
			m_txtUnlockDate.text = Localization.Get ( "leo_023" );
			break;
		case 6:
			m_txtUnlockDate.text = Localization.Get ( "leo_024" );
			break;
		case 7:
			m_txtUnlockDate.text = Localization.Get ( "leo_025" );
			break;
		case 8:
			m_txtUnlockDate.text = Localization.Get ( "leo_026" );
			break;
		default:
			m_txtUnlockDate.text = Localization.Get ( "text_389" );		
			break;
		}
	}

	/// <summary>
	/// Calls the callback stored by SetRecruitType; SetLocked does not set one.
	/// </summary>
	public void onClick ()
	{
		m_onClick (m_hireType);
	}

	/// <summary>
	/// Shows either the free node or the price node, never both.
	/// </summary>
	public void SetFree(bool enabled) {
		m_nodePrice.SetActive (!enabled);
		m_nodeFree.SetActive (enabled);
	}
}
