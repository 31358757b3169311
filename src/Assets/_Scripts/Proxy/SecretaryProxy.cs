/*
 * Builds a fixed catalogue of secretary options when the proxy is registered: three SLEEP options
 * and then three AUTO_HARVEST options. SECRETARY_AFFAIR_LIST exposes that list in the same order.
 * The list stays null until OnRegister has run.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SecretaryProxy : Proxy {

	protected List<SecretaryVO> m_secretaryList;

	// ------------ System API ------------
	public SecretaryProxy()
		: base("proxy_secretary") {	}

	// -------------- Base API -------------
	public override void OnRegister() {
		// The first number passed to SecretaryVO matches the duration in each variable name: 3600
		// for 1h, 28800 for 8h and 86400 for 24h. The other numeric arguments are kept exactly as
		// written.
		var sleep1h = new SecretaryVO(SecretInfo.AffairType.SLEEP, 3600, 20, "secretary_1", 0);

		var sleep8hImage = "secretary_2";
		// The channel manager's IsGreenSwitch chooses the image variant for this one entry only.
		if (GameChannelMgr.SharedInstance.IsGreenSwitch)
			sleep8hImage = "secretary_2_green";
		
		var sleep8h = new SecretaryVO(SecretInfo.AffairType.SLEEP, 28800, 176, sleep8hImage, 1);
		// Only this entry sets m_animType; every other entry keeps whatever SecretaryVO sets by
		// default.
		sleep8h.m_animType = 1;

		var sleep24h = new SecretaryVO(SecretInfo.AffairType.SLEEP, 86400, 600, "secretary_5", -1);

		var harvestShort = new SecretaryVO(SecretInfo.AffairType.AUTO_HARVEST, 3, 6, "secretary_3", 2);
		var harvest8h = new SecretaryVO(SecretInfo.AffairType.AUTO_HARVEST, 28800, 90, "secretary_6", -1);
		var harvest24h = new SecretaryVO(SecretInfo.AffairType.AUTO_HARVEST, 86400, 264, "secretary_4", 3);

		// Insertion order is the order callers get back from SECRETARY_AFFAIR_LIST.
		m_secretaryList = new List<SecretaryVO>();
		m_secretaryList.Add(sleep1h);
		m_secretaryList.Add(sleep8h);
		m_secretaryList.Add(sleep24h);

		m_secretaryList.Add(harvestShort);
		m_secretaryList.Add(harvest8h);
		m_secretaryList.Add(harvest24h);
	}

	// ------------ Public Getter & Setter -------------
	public List<SecretaryVO> SECRETARY_AFFAIR_LIST {
		get { return m_secretaryList; }
	}
}
