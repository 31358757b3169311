/*
 * Shows a daily doctor ranking in five categories: working time, finished patients, coin income,
 * butter income and misdiagnoses, indexed 0 to 4. Set1 fills a summary card by copying the doctor
 * proxy's list, sorting it descending on the category's stat and showing the top doctor. It also
 * wires the detail button and the panel's left/right buttons. Those buttons move the static mindex
 * and call SetAllDoctorList, which re-sorts this card's list and has the "Container2" loader build
 * up to 30 rows. The loader fills each row with Set2, which takes the shared list and category and
 * works out a rank that ties share.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class TodayStarItem : UnityEngine.MonoBehaviour
{
	public UILabel prizeName;

	public UILabel prizeDetail;

	public UILabel doctorName;

	public UILabel doctorIndex;

	public UILabel doctorName2;

	public UILabel prizeDetai2;

	public UISprite detailIcon;

	public UISprite bg;

	public GameObject detailObj;

	public GameObject bestObj;

	public GameObject nameObj;

	public GameObject nameObj2;

	public UIButton detailBtn;

	public DoctorUI doctorUI;

	/// <summary>
	/// Static, so the selected category is shared by every TodayStarItem; rows receive it as a
	/// parameter to Set2 instead of reading it.
	/// </summary>
	public static int mindex;

	private List<DoctorVO> mDoctorList = new List<DoctorVO>();

	/// <summary>
	/// Highest category index; the left/right handlers wrap between 0 and this value, so left from
	/// 0 goes to 4 and right from 4 goes to 0.
	/// </summary>
	private int lastPrizeIndex = 4;

	public void Set1(int index, TabPanel m_ui)
	{
		DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
		mDoctorList.Clear();
		// Copies into this item's own list, so the sorts below reorder only mDoctorList and not
		// the proxy's collection.
		mDoctorList.AddRange(doctorProxy.DOCTOR_LIST);
		mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_id.CompareTo(y.m_id));
		// The category's title key is offset by 4: index 0 reads "lzl_4" and index 4 reads
		// "lzl_8".
		prizeName.text = Localization.Get($"lzl_{index + 4}");
		detailObj.SetActive(true);
		bestObj.SetActive(true);
		nameObj.SetActive(true);
		nameObj2.SetActive(false);
		doctorIndex.gameObject.SetActive(false);
		prizeDetai2.gameObject.SetActive(false);
		// Each handler list is cleared before adding, so repeated Set1 calls don't stack handlers.
		// The panel-wide left/right buttons get replaced each time, so they act on the card set
		// last.
		detailBtn.onClick.Clear();
		detailBtn.onClick.Add(new EventDelegate(delegate
		{
			AudioMgr.SharedInstance.PlayButtonClickSE();
			m_ui.ShowTab("Bg2");
			mindex = index;
			SetAllDoctorList(m_ui);
		}));
		m_ui.GetWidget<UIButton>("btnLeftOne").onClick.Clear();
		m_ui.GetWidget<UIButton>("btnLeftOne").onClick.Add(new EventDelegate(delegate
		{
			AudioMgr.SharedInstance.PlayButtonClickSE();
			mindex--;
			if (mindex == -1)
			{
				mindex = lastPrizeIndex;
			}
			SetAllDoctorList(m_ui);
		}));
		m_ui.GetWidget<UIButton>("btnRightOne").onClick.Clear();
		m_ui.GetWidget<UIButton>("btnRightOne").onClick.Add(new EventDelegate(delegate
		{
			AudioMgr.SharedInstance.PlayButtonClickSE();
			mindex++;
			if (mindex == lastPrizeIndex + 1)
			{
				mindex = 0;
			}
			SetAllDoctorList(m_ui);
		}));
		switch (index)
		{
		case 0:
		{
			detailIcon.spriteName = "DailyStar_mifeng";
			// Negating the comparison sorts descending, so mDoctorList[0] is the leader. An empty
			// doctor list makes that index throw ArgumentOutOfRangeException.
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_workingTime.CompareTo(y.m_workingTime)*-1);
			GameUtils.SecondToTimeFormat(mDoctorList[0].m_workingTime, out var hour, out var minute);
			string timeString = GameUtils.GetTimeString(0f, minute, hour);
			prizeDetail.text = Localization.Get("lzl_15") + timeString;
			break;
		}
		case 1:
			detailIcon.spriteName = "DailyStar_workr";
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_finishPatient.CompareTo(y.m_finishPatient)*-1);
			prizeDetail.text = Localization.Get("lzl_16") + mDoctorList[0].m_finishPatient + Localization.Get("lzl_19");
			break;
		case 2:
			detailIcon.spriteName = "DailyStar_coin";
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_incomeCoin.CompareTo(y.m_incomeCoin)*-1);
			// The cast drops any fraction, so an income of 152.9 is shown as 152.
			prizeDetail.text = Localization.Get("lzl_17") + (int)mDoctorList[0].m_incomeCoin + Localization.Get("text_305");
			break;
		case 3:
			detailIcon.spriteName = "DailyStar_genius";
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_incomeButter.CompareTo(y.m_incomeButter)*-1);
			prizeDetail.text = Localization.Get("lzl_17") + (int)mDoctorList[0].m_incomeButter + Localization.Get("text_307");
			break;
		case 4:
			detailIcon.spriteName = "DailyStar_bug";
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_misdiagnose.CompareTo(y.m_misdiagnose)*-1);
			prizeDetail.text = Localization.Get("lzl_18") + mDoctorList[0].m_misdiagnose + Localization.Get("lzl_19");
			break;
		}
		detailIcon.MakePixelPerfect();

		setDoctorAbout(mDoctorList[0], doctorName);
	}

	/// <summary>
	/// Colours the name by rarity, sets the text and the avatar. A rarity outside the five checked
	/// values keeps whatever colour the label already had.
	/// </summary>
	private void setDoctorAbout(DoctorVO _doctorVO, UILabel doctorName)
	{
		if (_doctorVO.m_rare == DoctorRareDegree.FRESHMAN)
		{
			doctorName.color = NGUIText.ParseColor("C1C1C1");
		}
		else if (_doctorVO.m_rare == DoctorRareDegree.NORMAL)
		{
			doctorName.color = NGUIText.ParseColor("10D900");
		}
		else if (_doctorVO.m_rare == DoctorRareDegree.SUB_HERO)
		{
			doctorName.color = NGUIText.ParseColor("FFD800");
		}
		else if (_doctorVO.m_rare == DoctorRareDegree.HERO)
		{
			doctorName.color = NGUIText.ParseColor("FF7900");
		}
		else if (_doctorVO.m_rare == DoctorRareDegree.EPIC)
		{
			doctorName.color = NGUIText.ParseColor("F43AFF");
		}
		doctorName.text = _doctorVO.GetDisplayName();

		doctorUI.SetAvatar(_doctorVO);
	}

	/// <summary>
	/// Rebuilds the detail view for the current mindex. The header, icon and sort are all chosen
	/// from the same index, which the wrapping buttons keep within 0 to 4.
	/// </summary>
	private void SetAllDoctorList(TabPanel m_ui)
	{
		mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_id.CompareTo(y.m_id));
		switch (mindex)
		{
		case 0:
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_workingTime.CompareTo(y.m_workingTime)*-1);
			break;
		case 1:
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_finishPatient.CompareTo(y.m_finishPatient)*-1);
			break;
		case 2:
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_incomeCoin.CompareTo(y.m_incomeCoin)*-1);
			break;
		case 3:
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_incomeButter.CompareTo(y.m_incomeButter)*-1);
			break;
		case 4:
			mDoctorList.Sort((DoctorVO x, DoctorVO y) => x.m_misdiagnose.CompareTo(y.m_misdiagnose)*-1);
			break;
		}
		m_ui.GetWidget("prizenamebar").SetValue(Localization.Get($"lzl_{mindex + 4}"));
		UISprite uisprite = m_ui.GetWidget<UISprite>("detailprizeIcon");
		switch (mindex)
		{
		case 0:
			uisprite.spriteName = "DailyStar_mifeng";
			break;
		case 1:
			uisprite.spriteName = "DailyStar_workr";
			break;
		case 2:
			uisprite.spriteName = "DailyStar_coin";
			break;
		case 3:
			uisprite.spriteName = "DailyStar_genius";
			break;
		case 4:
			uisprite.spriteName = "DailyStar_bug";
			break;
		}
		uisprite.MakePixelPerfect();
		// Caps the list at 30 rows: 12 doctors give 12 rows and 45 give 30.
		m_ui.GetWidget<Loader>("Container2").Load(mDoctorList.Count < 30 ? mDoctorList.Count : 30, onSetToday2);
	}

	/// <summary>
	/// Loader callback for each created row; it passes this item's sorted list and category, so
	/// every row ranks against the same order.
	/// </summary>
	protected void onSetToday2(GameObject go, int index)
	{
		go.GetComponent<TodayStarItem>().Set2(index, mDoctorList, mindex);
	}

	/// <summary>
	/// index is the row's position in the list, which must already be sorted descending on the stat
	/// _mindex picks.
	/// </summary>
	public void Set2(int index, List<DoctorVO> _mDoctorList, int _mindex)
	{
		detailObj.SetActive(false);
		bestObj.SetActive(false);
		nameObj.SetActive(false);
		nameObj2.SetActive(true);
		doctorIndex.gameObject.SetActive(true);
		prizeName.gameObject.SetActive(false);
		prizeDetail.gameObject.SetActive(false);
		setDoctorAbout(_mDoctorList[index], doctorName2);
		prizeDetai2.gameObject.SetActive(true);
		// Dense ranking: rank starts at 1 and rises each time a value differs from the one before
		// it, up to index. Values 50, 50, 40, 40, 30 give ranks 1, 1, 2, 2, 3.
		int rank = 1;
		switch (_mindex)
		{
		case 0:
		{
			GameUtils.SecondToTimeFormat(_mDoctorList[index].m_workingTime, out var hour, out var minute);
			string timeString = GameUtils.GetTimeString(0f, minute, hour);
			prizeDetai2.text = Localization.Get("lzl_15") + timeString;
			for (int i = 1; i <= index; i++)
			{
				// Ties are judged on the values truncated to int, so 10.2 and 10.7 count as equal
				// here even though the sort told them apart.
				int prevValue = (int)_mDoctorList[i - 1].m_workingTime;
				int value = (int)_mDoctorList[i].m_workingTime;
				if (value != prevValue)
				{
					rank++;
				}
			}
			break;
		}
		case 1:
			prizeDetai2.text = Localization.Get("lzl_16") + _mDoctorList[index].m_finishPatient + Localization.Get("lzl_19");
			for (int j = 1; j <= index; j++)
			{
				int prevValue = _mDoctorList[j - 1].m_finishPatient;
				int value = _mDoctorList[j].m_finishPatient;
				if (value != prevValue)
				{
					rank++;
				}
			}
			break;
		case 2:
			prizeDetai2.text = Localization.Get("lzl_17") + (int)_mDoctorList[index].m_incomeCoin + Localization.Get("text_305");
			for (int k = 1; k <= index; k++)
			{
				int prevValue = (int)_mDoctorList[k - 1].m_incomeCoin;
				int value = (int)_mDoctorList[k].m_incomeCoin;
				if (value != prevValue)
				{
					rank++;
				}
			}
			break;
		case 3:
			prizeDetai2.text = Localization.Get("lzl_17") + (int)_mDoctorList[index].m_incomeButter + Localization.Get("text_307");
			for (int l = 1; l <= index; l++)
			{
				int prevValue = (int)_mDoctorList[l - 1].m_incomeButter;
				int value = (int)_mDoctorList[l].m_incomeButter;
				if (value != prevValue)
				{
					rank++;
				}
			}
			break;
		case 4:
			prizeDetai2.text = Localization.Get("lzl_18") + _mDoctorList[index].m_misdiagnose + Localization.Get("lzl_19");
			for (int m = 1; m <= index; m++)
			{
				int prevValue = _mDoctorList[m - 1].m_misdiagnose;
				int value = _mDoctorList[m].m_misdiagnose;
				if (value != prevValue)
				{
					rank++;
				}
			}
			break;
		}
		doctorIndex.text = rank.ToString();
	}
}
