/*
 * Fills one sickroom card in a list from three inputs: a room's status record, its static
 * definition and comparison data for the whole list. It then reports upgrade and icon taps back to
 * the owner by the card's index. SetSickroom is the single entry point. It picks the locked or
 * unlocked layout, derives per-shift income, cost and cure counts from the sickroom proxy, colors
 * each figure against the range in the comparison data, and resets the card to its first page.
 * Rooms whose id starts with "Watch" get a reduced layout and ignore taps. Colors come from a
 * parse cache shared by every card.
 */
using UnityEngine;
using System.Collections.Generic;

public class SickroomCardItem : MonoBehaviour
{
	public UISprite m_icon;
	public UILabel m_roomNumber;
	public UILabel m_roomName;
	public UILabel m_roomLevel;
	public GameObject m_star1;
	public GameObject m_star2;
	public GameObject m_star3;
	public GameObject m_upgradeNode;
	public GameObject m_levelMaxNode;
	public UILabel m_coinIncome;
	public UILabel m_rpIncome;
	public UILabel m_roomCost;
	public UILabel m_doctorName;
	public UILabel m_workTime;
	public GameObject m_leftTimeNode;
	public GameObject m_offWorkNode;
	public UILabel m_leftWorkTime;
	public UIProgressBar m_progressWorkTime;

	public UILabel m_maxCureCount;
	public UILabel m_minCureCount;
	public UILabel m_missCount;

	public UILabel m_unlockFunction;

	public GameObject m_lockedNode;
	public GameObject m_unlockedNode;

	public GameObject[] m_pages;

	/// <summary>
	/// Index handed in by SetSickroom and passed back unchanged by both click events, so the owner
	/// can map a tap to its list entry.
	/// </summary>
	protected int m_itemIndex;

	/// <summary>
	/// Raised by onClickUpgrade and onClickSickroomIcon with the card's index; left null, taps do
	/// nothing.
	/// </summary>
	public System.Action<int> EVENT_CLICK_UPGRADE;
	public System.Action<int> EVENT_CLICK_ICON;

	public int ITEM_INDEX
	{
		get
		{
			return m_itemIndex;
		}
	}

	/// <summary>
	/// Looked up from the facade on the first SetSickroom call and reused on later refreshes.
	/// </summary>
	private SickroomProxy m_pxSickroom;
	private DoctorProxy m_pxDoctor;

	/// <summary>
	/// Written only when the room has a doctor; refreshing a doctorless room leaves the previous
	/// values in place.
	/// </summary>
	public int m_maxCureCountValue;
	public int m_minCureCountValue;
	public int m_missCountValue;

	/// <summary>
	/// Set on every SetSickroom call; true makes both click handlers return without raising events.
	/// </summary>
	protected bool m_iswatch;
	/// <summary>
	/// Can be called repeatedly on the same card to refresh it. The proxies are fetched first, then
	/// ssv.m_status picks the layout branch.
	/// </summary>
	public void SetSickroom(int index, SickroomStatusVO ssv, SickroomVO sv, SickroomListMediator.CureData cureData)
	{
		m_itemIndex = index;

		// A room counts as a watch room purely by its id prefix; this flag hides level text and
		// stars and blocks clicks.
		bool iswatch = sv.m_id.StartsWith("Watch");
		m_iswatch = iswatch;

		if (iswatch) {
			Debug.Log (ssv.m_status);
		}

		if (m_pxSickroom == null) {
			m_pxSickroom = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		}

		if (m_pxDoctor == null) {
			m_pxDoctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
		}

		if (ssv.m_status == SickroomStatusVO.DONT_UNLOCK)		// if not unlocked
		{
			// Each node is toggled only when its active state differs from the wanted one.
			if (!m_lockedNode.activeSelf) {
				m_lockedNode.SetActive(true);
			}

			if (m_unlockedNode.activeSelf) {
				m_unlockedNode.SetActive(false);
			}
			// Unlock-function values 0 to 3 each pick a localized hint; any other value leaves the
			// label's previous text.
			switch (sv.m_unlockFunction.m_value) {
			case 0:
				m_unlockFunction.text = Localization.Get("text_387");
				break;
			case 1:
				m_unlockFunction.text = Localization.Get("text_388");
				break;
			case 2:
				m_unlockFunction.text = Localization.Get("text_389");
				break;
			case 3:
				m_unlockFunction.text = Localization.Get("brarevel_338");
				break;
			default:
				break;
			}

			m_icon.spriteName = "small_icon_lock";
		}
		else
		{
			if (m_lockedNode.activeSelf) {
				m_lockedNode.SetActive(false);
			}

			if (!m_unlockedNode.activeSelf) {
				m_unlockedNode.SetActive(true);
			}

			m_icon.spriteName = sv.m_iconSmall;
			if(iswatch){	// Watch001
				// Parses the digits after a fixed prefix length and pads to two places, e.g. 5
				// becomes "05", while 123 stays "123".
				m_roomNumber.text = int.Parse(sv.m_id.Substring(9)).ToString("00");

			}else{			// Room001
				m_roomNumber.text = int.Parse(sv.m_id.Substring(8)).ToString("00");
			}

			m_roomName.text = sv.m_displayName;
			// Stored level is zero-based, so level 0 displays as 1.
			m_roomLevel.text = iswatch ? string.Empty : string.Format(Localization.Get("brarevel_343"), ssv.m_level + 1);
			if (iswatch) {
				// Watch rooms hide the whole star group two parents up; otherwise each star
				// mirrors one of mission indexes 0 to 2.
				m_star1.transform.parent.parent.gameObject.SetActive (false);
		
			} else {
				m_star1.transform.parent.parent.gameObject.SetActive (true);
				m_star1.SetActive (m_pxSickroom.IsMissionDone (sv.m_id, 0));
				m_star2.SetActive (m_pxSickroom.IsMissionDone (sv.m_id, 1));
				m_star3.SetActive (m_pxSickroom.IsMissionDone (sv.m_id, 2));
			}

			// The upgrade button shows only for a working room below MAX_SICKROOM_LEVEL.
			// Upgrading, upgraded, and maxed working or harvest rooms show a status label instead,
			// and every other state hides both.
			if (ssv.m_status == SickroomStatusVO.UPGRADING) {
				m_upgradeNode.SetActive (false);
				m_levelMaxNode.SetActive (true);
				m_levelMaxNode.GetComponent<UILabel> ().text = Localization.Get ("text_382");
			} else if (ssv.m_status == SickroomStatusVO.WORKING) {

				if (ssv.m_level >= GameDefines.MAX_SICKROOM_LEVEL) {
					m_upgradeNode.SetActive (false);
					m_levelMaxNode.SetActive (true);
					m_levelMaxNode.GetComponent<UILabel> ().text = Localization.Get ("text_105");
				} else {

					m_upgradeNode.SetActive (true);
					m_levelMaxNode.SetActive (false);
			
				}
			} else if(ssv.m_status == SickroomStatusVO.UPGRADED){
				m_upgradeNode.SetActive (false);
				m_levelMaxNode.SetActive (true);
				m_levelMaxNode.GetComponent<UILabel> ().text = Localization.Get ("brarevel_029");
			}else if(ssv.m_status == SickroomStatusVO.HARVEST && ssv.m_level >= GameDefines.MAX_SICKROOM_LEVEL){
				m_upgradeNode.SetActive (false);
				m_levelMaxNode.SetActive (true);
				m_levelMaxNode.GetComponent<UILabel> ().text = Localization.Get ("text_105");
			}else if(ssv.m_status == SickroomStatusVO.HARVEST){
				m_upgradeNode.SetActive(false);
				m_levelMaxNode.SetActive(false);
			}else{
				m_upgradeNode.SetActive(false);
				m_levelMaxNode.SetActive(false);
			}

			// No doctor means no shift to project, so every figure shows a dash and the
			// remaining-time and off-work nodes are hidden.
			if (string.IsNullOrEmpty(ssv.m_doctor))
			{
				m_coinIncome.text = "——";
				m_rpIncome.text = "——";
				m_roomCost.text = "——";
				m_doctorName.text = iswatch ? "——" : Localization.Get("text_383");
				m_doctorName.color = GetColor("626262");
				m_workTime.text = "——";
				m_leftTimeNode.SetActive(false);
				m_offWorkNode.SetActive(false);
				m_maxCureCount.text = "——";
				m_minCureCount.text = "——";
				m_missCount.text = "——";
			}
			else
			{
				bool isEastAsia = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;

				// With only one room there is nothing to rank against, so every figure keeps the
				// neutral color.
				bool hasCompared = cureData.m_sickroomCount > 1;

				float theoryTime = m_pxSickroom.GetTheoryWorkingTime(sv.m_id);
				float perPatientTime = (m_pxSickroom.GetPerPatientMinTherapyTime(sv.m_id) 
				                        + m_pxSickroom.GetPerPatientMaxTherapyTime(sv.m_id))
					* 0.5f;
				// scale is the expected patient count per shift: shift length divided by the mean
				// of the min and max treatment times. E.g. a 3600 s shift with 100 s and 200 s per
				// patient gives 3600 / 150 = 24.
				float scale = theoryTime / perPatientTime;

				// Cost is negated so it displays as a negative and adds straight into income; 5
				// per patient at scale 24 gives -120.
				int roomCost = - Mathf.RoundToInt(ssv.m_perPatientMaintenanceCost * scale);
				if (isEastAsia)
				{
					m_roomCost.text = roomCost.ToString() + GameDefines.COIN_NAME;
				}
				else
				{
					m_roomCost.text = roomCost.ToString();
				}

				// Net income: 10 per patient at scale 24 is 240, plus -120 cost, so it shows 120.
				int finalCoinIncome = Mathf.RoundToInt(m_pxSickroom.GetPerPatientIncome(sv.m_id) * scale) + roomCost;
				if (isEastAsia)
				{
					m_coinIncome.text = finalCoinIncome.ToString() + GameDefines.COIN_NAME;
				}
				else
				{
					m_coinIncome.text = finalCoinIncome.ToString();
				}

				// At or above the list maximum gets the top color, and at or below the minimum
				// gets the bottom color. The maximum test wins if both hold.
				if (hasCompared && finalCoinIncome >= cureData.m_maxCoinIncome)
				{
					m_coinIncome.color = GetColor("FFFF00");
				}
				else if (hasCompared && finalCoinIncome <= cureData.m_minCoinIncome)
				{
					m_coinIncome.color = GetColor("FF1E1E");
				}
				else
				{
					m_coinIncome.color = GetColor("ABEAFC");
				}

				int butter = Mathf.RoundToInt(m_pxSickroom.GetPerPatientButter(sv.m_id) * scale);
				if (isEastAsia)
				{
					m_rpIncome.text = butter.ToString() + GameDefines.BUTTER_UNIT_NAME;
				}
				else
				{
					m_rpIncome.text = butter.ToString();
				}
				if (hasCompared && butter >= cureData.m_maxRpIncome )
				{
					m_rpIncome.color = GetColor("FFFF00");
				}
				else if (hasCompared && butter <= cureData.m_minRpIncome)
				{
					m_rpIncome.color = GetColor("FF1E1E");
				}
				else
				{
					m_rpIncome.color = GetColor("ABEAFC");
				}

				DoctorVO docVo = m_pxDoctor.GetDoctorById(ssv.m_doctor);

				m_doctorName.text = docVo.GetDisplayName();

				// Rarity 0 to 4 picks the name color; other values keep the color from the last
				// refresh.
				switch (docVo.m_rare)
				{
				case 0:
					m_doctorName.color = GetColor("C1C1C1");
					break;
				case 1:
					m_doctorName.color = GetColor("10D900");
					break;
				case 2:
					m_doctorName.color = GetColor("FFD800");
					break;
				case 3:
					m_doctorName.color = GetColor("FF7900");
					break;
				case 4:
					m_doctorName.color = GetColor("F43AFF");
					break;
				default:
					break;
				}

				int hours, minutes;
				// The full shift length is formatted as hours and minutes only.
				GameUtils.SecondToTimeFormat(theoryTime, out hours, out minutes);

				string timeStr = GameUtils.GetTimeString(0, minutes, hours, 0);

				m_workTime.text = timeStr;

				// Epsilon widens the float compare so a time equal to the list extreme still
				// matches.
				if (hasCompared && theoryTime >= cureData.m_maxWorkTime - float.Epsilon)
				{
					m_workTime.color = GetColor("FFFF00");
				}
				else if (hasCompared && theoryTime <= cureData.m_minWorkTime + float.Epsilon)
				{
					m_workTime.color = GetColor("FF1E1E");
				}
				else
				{
					m_workTime.color = GetColor("ABEAFC");
				}

				// HARVEST shows the off-work label, WORKING shows time left and progress, and
				// anything else hides both.
				if (ssv.m_status == SickroomStatusVO.HARVEST)
				{
					m_leftTimeNode.SetActive(false);
					m_offWorkNode.SetActive(true);
					m_offWorkNode.GetComponent<UILabel>().text = Localization.Get("text_384");
				}
				else if (ssv.m_status == SickroomStatusVO.WORKING)
				{
					m_leftTimeNode.SetActive(true);
					m_offWorkNode.SetActive(false);

					GameUtils.SecondToTimeFormat(theoryTime - ssv.m_processTime, out hours, out minutes);
					timeStr = GameUtils.GetTimeString(0, minutes, hours, 0);
					m_leftWorkTime.text = timeStr;
					// Fraction of the shift elapsed; e.g. 900 s into a 3600 s shift gives 0.25.
					m_progressWorkTime.value = ssv.m_processTime / theoryTime;
				}
				else
				{
					m_leftTimeNode.SetActive(false);
					m_offWorkNode.SetActive(false);
				}

				theoryTime = m_pxSickroom.GetTheoryWorkingTime(sv.m_id);
				// Misses are expected patients times the misdiagnosis rate, rounded: 24 × 0.1 =
				// 2.4 gives 2.
				m_missCountValue = Mathf.RoundToInt(theoryTime / perPatientTime * ssv.m_misdiagnosisRate);

				// The best case uses the shortest treatment time and the worst case the longest,
				// each minus misses: round(3600/100) - 2 = 34 and round(3600/200) - 2 = 16.
				m_maxCureCountValue = Mathf.RoundToInt(theoryTime 
					/ m_pxSickroom.GetPerPatientMinTherapyTime(sv.m_id)) - m_missCountValue;
				m_minCureCountValue = Mathf.RoundToInt(theoryTime 
					/ m_pxSickroom.GetPerPatientMaxTherapyTime(sv.m_id)) - m_missCountValue;

				// The unit suffix is added only for East Asian languages, matching the coin and
				// butter labels.
				m_maxCureCount.text = m_maxCureCountValue.ToString() + (isEastAsia ? Localization.Get("text_87") : string.Empty);
				m_minCureCount.text = m_minCureCountValue.ToString() + (isEastAsia ? Localization.Get("text_87") : string.Empty);
				m_missCount.text = "-" + m_missCountValue.ToString() + (isEastAsia ? Localization.Get("text_87") : string.Empty);

				if (hasCompared && m_maxCureCountValue >= cureData.m_maxMaxCureCountValue)
				{
					m_maxCureCount.color = GetColor("FFFF00");
				}
				else if (hasCompared && m_maxCureCountValue <= cureData.m_minMaxCureCountValue)
				{
					m_maxCureCount.color = GetColor("FF1E1E");
				}
				else
				{
					m_maxCureCount.color = GetColor("ABEAFC");
				}

				if (hasCompared && m_minCureCountValue >= cureData.m_maxMinCureCountValue)
				{
					m_minCureCount.color = GetColor("FFFF00");
				}
				else if (hasCompared && m_minCureCountValue <= cureData.m_minMinCureCountValue)
				{
					m_minCureCount.color = GetColor("FF1E1E");
				}
				else
				{
					m_minCureCount.color = GetColor("ABEAFC");
				}

				// Colors are inverted for misses: the highest count gets the color other figures
				// use for their lowest, and vice versa.
				if (hasCompared && m_missCountValue >= cureData.m_maxMissCountValue)
				{
					m_missCount.color = GetColor("FF1E1E");
				}
				else if (hasCompared && m_missCountValue <= cureData.m_minMissCountValue)
				{
					m_missCount.color = GetColor("FFFF00");
				}
				else
				{
					m_missCount.color = GetColor("ABEAFC");
				}
			}
		}

		// Every refresh returns the card to its first page.
		ShowPage(0);
	}
	

	/// <summary>
	/// Activates only the page at the given index; an out-of-range index hides all pages.
	/// </summary>
	public void ShowPage(int page) {
		for (int i = 0; i < m_pages.Length; i++)
		{
			m_pages[i].SetActive(i == page);
		}
	}

	public void onClickUpgrade()
	{
		if (m_iswatch) {
			return;
		}
		if (EVENT_CLICK_UPGRADE != null)
		{
			EVENT_CLICK_UPGRADE(m_itemIndex);
		}
	}

	public void onClickSickroomIcon()
	{
		if (m_iswatch) {
			return;
		}
		if (EVENT_CLICK_ICON != null)
		{
			EVENT_CLICK_ICON(m_itemIndex);
		}
	}

	/// <summary>
	/// Parses a hex color code once and keeps the result in a static cache shared by all cards, so
	/// repeated refreshes skip parsing.
	/// </summary>
	private static Color GetColor(string colorCode)
	{
		Color color;
		if (m_colorGroup.TryGetValue(colorCode, out color))
		{
			return color;
		}

		color = NGUIText.ParseColor(colorCode, 0);

		m_colorGroup[colorCode] = color;
		return color;
	}

	private static Dictionary<string, Color> m_colorGroup = new Dictionary<string, Color>();
}
