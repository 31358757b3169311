/*
 * Tracks timed sick-ad entries restored from save data, and sends image shares to social
 * platforms, reacting to the results with notifications. LoadSaveData must run first. It binds
 * m_sickAdStatus to the saved object and builds m_sickAdVoDic as an id index over its m_curSickAds
 * list, and the other sick-ad methods read or update both together. ShareMessagePoly records the
 * share origin in mfromType. The delayed WeChat actions and SuccessCallBack, reached through the
 * handler registered in InitShareSdk, read that tag later, and AD-origin shares also need m_sickVO
 * from SetSickVO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using PELTARO;
using UnityEngine;

public class PromotionProxy : Proxy
{
	protected SickAdStatusVO m_sickAdStatus;
	protected ProfileVO m_profileVO;
	/// <summary>
	/// Id index over m_sickAdStatus.m_curSickAds; every add and removal is done on both, so they
	/// hold the same entries.
	/// </summary>
	protected Dictionary<string, SickAdVO> m_sickAdVoDic;
	protected SickVO m_sickVO;
	/// <summary>
	/// Origin tag of the latest share, read when results arrive, so a newer ShareMessagePoly call
	/// replaces the tag an earlier share's callback sees.
	/// </summary>
	private string mfromType = string.Empty;
	public PromotionProxy() : base ("proxy_promotion")
	{
	}

	public void LoadSaveData(AllSaveData save)
	{
		// A save without ad status gets one here; storing it back into save keeps later changes
		// persisted.
		if (save.m_sickADStatus == null)
		{
			save.m_sickADStatus = new SickAdStatusVO();
		}
		m_sickAdStatus = save.m_sickADStatus;
		m_profileVO = save.m_profileVO;
		m_sickAdVoDic = new Dictionary<string, SickAdVO>();
		// Dictionary.Add throws if the saved list holds the same m_sickId twice.
		foreach (SickAdVO curSickAdVo in m_sickAdStatus.m_curSickAds) {
			m_sickAdVoDic.Add(curSickAdVo.m_sickId, curSickAdVo);
		}
	}

	public void InitShareSdk() {
		SocialManager.instance.Init(null, null);
		// ShareResultHandler receives every SDK share result from here on.
		SocialManager.instance.InitShareSdk(ShareResultHandler);
	}

	/// <summary>
	/// Advances one ad by elapsed. Example: m_displayTime 5, m_count 800, m_rate 10 and elapsed 0.5
	/// give 4.5 and 795. Below zero display time the entry leaves both list and index; unknown ids
	/// return without notifying.
	/// </summary>
	public void RefreshSickAds(string sickId, float elapsed) {
		if (!m_sickAdVoDic.ContainsKey (sickId)) {
			return;
		}
		SickAdVO sickAdVO = m_sickAdVoDic [sickId];
		sickAdVO.m_displayTime -= elapsed;
		sickAdVO.m_count -= sickAdVO.m_rate * elapsed;
		if (sickAdVO.m_displayTime < 0) {
			m_sickAdStatus.m_curSickAds.Remove (sickAdVO);
			m_sickAdVoDic.Remove (sickAdVO.m_sickId);
		}
		SendNotification ("10-22");
	}

	/// <summary>
	/// 1 with no active ad, otherwise 2 + 2*count/1000; a count of 500 gives 3, and a count of 0
	/// gives 2.
	/// </summary>
	public float GetBuffRate(string sickId) {
		float rate = 1f;
		if (m_sickAdVoDic.ContainsKey (sickId)) {
			SickAdVO sickAdVo = m_sickAdVoDic [sickId];
			rate = 2 + 2*sickAdVo.m_count / 1000;
		}
		return rate;
	}

	public bool IsContainsSickAd(string sickAdId) {
		return m_sickAdVoDic.ContainsKey (sickAdId);
	}

	public bool IsFirstAd(string sickId) {
		return !m_sickAdStatus.m_firstSickAd.Contains (sickId);
	}

	public List<SickAdVO> CUR_SICK_ADS {
		get {
			return m_sickAdStatus.m_curSickAds;
		}
	}

	public bool IS_FIRST_SHARE_AD {
		get {
			return m_sickAdStatus.m_firstShareAd;
		}
	}

	/// <summary>
	/// A duplicate id keeps the existing entry but still clears the first-share flag, records the
	/// id as seen and notifies.
	/// </summary>
	public void AddSickAd(SickAdVO sickAdVO) {
		if (!IsContainsSickAd (sickAdVO.m_sickId)) {
			m_sickAdStatus.m_curSickAds.Add (sickAdVO);
			m_sickAdVoDic.Add(sickAdVO.m_sickId, sickAdVO);
		}
		m_sickAdStatus.m_firstShareAd = false;
		if (!m_sickAdStatus.m_firstSickAd.Contains(sickAdVO.m_sickId)) {
			m_sickAdStatus.m_firstSickAd.Add (sickAdVO.m_sickId);
		}
		SendNotification ("10-22");
	}

	/// <summary>
	/// type 0 WeChat, 1 WeChatMoments, 2 QQ, 3 SinaWeibo, 4 Facebook, 5 Twitter, 6 QZone, 7 saves
	/// to the gallery; other values do nothing.
	/// </summary>
	public void ShareMessagePoly(int type, string imagePath, string contentTxt = "", int contenttype = 0, string fromType = ""){
		mfromType = fromType;
		switch (type) {
		case 0:
			SocialManager.instance.ShareImageInfo (SocialType.WeChat, imagePath, contentTxt, Localization.Get ("text_241"));
			// For the WeChat targets the AD follow-up is queued through "01-07" to run after 0.05,
			// reading mfromType and m_sickVO at run time. An existing ad for the sick gives
			// leo_168, exactly three running ads give leo_169, otherwise "09-15" carries m_sickVO.
			SendNotification ("01-07", new DelayActionInfo(()=>{
				if(mfromType=="AD"){
					SendNotification("17-01", new EventsInfo("ShareHandbillSuccess", type.ToString()));
					if (IsContainsSickAd(m_sickVO.m_id)) {
						SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("leo_168")));
					} else if (CUR_SICK_ADS.Count == 3) {
						SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("leo_169")));
					} else {
						SendNotification("09-15", m_sickVO);
					}
				}
			}, 0.05f));
			break;
		case 1:
			SocialManager.instance.ShareImageInfo (SocialType.WeChatMoments, imagePath, contentTxt, Localization.Get ("text_241"));
			SendNotification ("01-07", new DelayActionInfo(()=>{
				if(mfromType=="AD"){
					SendNotification("17-01", new EventsInfo("ShareHandbillSuccess", type.ToString()));
					if (IsContainsSickAd(m_sickVO.m_id)) {
						SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("leo_168")));
					} else if (CUR_SICK_ADS.Count == 3) {
						SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("leo_169")));
					} else {
						SendNotification("09-15", m_sickVO);
					}
				}
			}, 0.05f));
			break;
		case 2:
			SocialManager.instance.ShareImageInfo (SocialType.QQ, imagePath, contentTxt, Localization.Get ("text_241"));
			break;
		case 6:
			SocialManager.instance.ShareImageInfo (SocialType.QZone, imagePath, contentTxt, Localization.Get ("text_241"));
			break;
		case 3:
			SocialManager.instance.ShareImageInfo (SocialType.SinaWeibo, imagePath, contentTxt, Localization.Get ("text_241"));
			break;
		case 4:
			SocialManager.instance.ShareImageInfo (SocialType.Facebook, imagePath, contentTxt, Localization.Get ("text_241"));
			break;
		case 5:
			SocialManager.instance.ShareImageInfo (SocialType.Twitter, imagePath, contentTxt, Localization.Get ("text_241"));
			break;
		case 7:
			// The proxy is not a MonoBehaviour, so the load runs as a coroutine on
			// GameFacade.Instance; "18-13" goes out before the image is saved.
			GameFacade.Instance.StartCoroutine (LoadTexture (imagePath));
			SendNotification ("18-13");
			break;
		default:
			break;
		}
	}

	public void SetSickVO(SickVO s){
		m_sickVO = s;
	}

	protected void ShareResultHandler(int reqID , SocialResponseState state,SocialType type,Hashtable result){
		if(state == SocialResponseState.Success){
			UnityEngine.Debug.Log("share success");
			SuccessCallBack(type);
		}else if(state == SocialResponseState.Fail){
			UnityEngine.Debug.Log("有问题"+result["error_code"]+"; error msg = "+result["error_msg"] );
		}else if(state == SocialResponseState.Cancel){
		}
	}

	private void SuccessCallBack(SocialType type){
		// These three platforms get the lzl_24 box whatever the origin tag.
		if (type == SocialType.SinaWeibo || type == SocialType.Twitter || type == SocialType.Facebook) {
			SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("lzl_24")));
		}
		// Tags other than AD, ST, QRDO and QRST get no further handling.
		if (mfromType == "AD") {
			SendNotification("17-01", new EventsInfo("ShareHandbillSuccess", type.ToString()));
			if (IsContainsSickAd(m_sickVO.m_id)) {
				SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("leo_168")));
			} else if (CUR_SICK_ADS.Count == 3) {
				SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("leo_169")));
			} else {
				SendNotification("09-15", m_sickVO);
			}
		} else if (mfromType == "ST") {
			SendNotification("17-01", new EventsInfo("SharePhotoSuccess", type.ToString()));
			if (type == SocialType.SinaWeibo) {
				SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("lzl_24")));
			}
		}else if (mfromType == "QRDO") {
			if (type == SocialType.SinaWeibo) {
				SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("lzl_24")));
			}
		}else if (mfromType == "QRST") {
			if (type == SocialType.SinaWeibo) {
				SendNotification("11-17", new MsgBoxInfo (Localization.Get ("text_597"), Localization.Get ("lzl_24")));
			}
		}
	}

	private IEnumerator LoadTexture(string url)
	{
		WWW www = new WWW("file:///"+url);
		yield return www;
		SA.Common.Pattern.Singleton<AndroidCamera>.Instance.SaveImageToGallery(www.texture, "Screenshot");
		AndroidToast.ShowToastNotification(Localization.Get("lzl_phosu"), 1);
	}
}
