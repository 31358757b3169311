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
		var spot1 = new SecretaryVO(SecretInfo.AffairType.SLEEP, 3600, 20, "secretary_1", 0);

		var spot2Image = "secretary_2";
		if (GameChannelMgr.SharedInstance.IsGreenSwitch)
			spot2Image = "secretary_2_green";
		
		var spot2 = new SecretaryVO(SecretInfo.AffairType.SLEEP, 28800, 176, spot2Image, 1);
		spot2.m_animType = 1;

		var spot5 = new SecretaryVO(SecretInfo.AffairType.SLEEP, 86400, 600, "secretary_5", -1);

		var spot3 = new SecretaryVO(SecretInfo.AffairType.AUTO_HARVEST, 3, 6, "secretary_3", 2);
		var spot6 = new SecretaryVO(SecretInfo.AffairType.AUTO_HARVEST, 28800, 90, "secretary_6", -1);
		var spot4 = new SecretaryVO(SecretInfo.AffairType.AUTO_HARVEST, 86400, 264, "secretary_4", 3);

		m_secretaryList = new List<SecretaryVO>();
		m_secretaryList.Add(spot1);
		m_secretaryList.Add(spot2);
		m_secretaryList.Add(spot5);

		m_secretaryList.Add(spot3);
		m_secretaryList.Add(spot6);
		m_secretaryList.Add(spot4);
	}

	// ------------ Public Getter & Setter -------------
	public List<SecretaryVO> SECRETARY_AFFAIR_LIST {
		get { return m_secretaryList; }
	}
}
