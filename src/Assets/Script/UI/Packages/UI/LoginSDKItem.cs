/*
 * Drives one row of a login-channel list: Awake caches the row's buttons and labels by child name,
 * InitDisplay clones the layout of a template row, SetButtonCallback binds the login and logout
 * buttons to caller actions, and Refresh reads PELTARO.LoginManager to pick texts and visibility.
 * Awake must run before the other methods, since they all use the cached references.
 */
using UnityEngine;

using System;

public class LoginSDKItem : MonoBehaviour
{
	private UIButton m_buttonLogin = null;
	private UIButton m_buttonLogout = null;

	private UILabel m_txtSDKtype = null;
	private UILabel m_txtSDKaccount = null;
	private UILabel m_txtBtnLogin = null;

	private UILabel m_txtStatus = null;
	private UILabel m_txtHint = null;
	/// <summary>
	/// UI主体
	/// </summary>
	private void Awake()
	{
		// Each FindChild path must exist under this object; a missing child makes GetComponent
		// throw, leaving later fields null.
		m_buttonLogin = this.transform.FindChild("btnLoginSDK").GetComponent<UIButton>();
		m_buttonLogout = this.transform.FindChild("btnLogoutSDK").GetComponent<UIButton>();
		m_txtSDKtype = this.transform.FindChild("txSDKtype").GetComponent<UILabel>();
		m_txtSDKaccount = this.transform.FindChild("txtSDKAccount").GetComponent<UILabel>();

		m_txtStatus = this.transform.FindChild("txtStatus").GetComponent<UILabel>();
		m_txtHint = this.transform.FindChild("txtHint").GetComponent<UILabel>();

		// The login button's caption label sits under the button, so it is found from the button's
		// transform, not the row's.
		m_txtBtnLogin = m_buttonLogin.transform.FindChild("txtSDKLoginLabel").GetComponent<UILabel>();
	}

	/// <summary>
	/// 根据模板设置名字、父节点、位置和缩放
	/// </summary>
	public void InitDisplay(LoginSDKItem template, PELTARO.LoginSDKEnum sdk, int index)
	{
		this.gameObject.name = sdk.ToString();
		this.transform.SetParent(template.transform.parent);
		// Rows stack downward 140 units apart from the template, e.g. index 2 lands 280 below it;
		// index 0 overlaps the template's position.
		this.transform.localPosition = template.transform.localPosition + new Vector3(0f, -140 * index, 0f);
		this.transform.localScale = template.transform.localScale;
	}

	/// <summary>
	/// Each call appends new delegates to onClick, so calling it twice for one row makes each click
	/// run bind or unbind twice.
	/// </summary>
	public void SetButtonCallback(PELTARO.LoginSDKEnum sdk, System.Action<PELTARO.LoginSDKEnum> bind, System.Action<PELTARO.LoginSDKEnum> unbind)
	{
		m_buttonLogin.onClick.Add(new EventDelegate(() =>
		{
			bind(sdk);
		}));

		m_buttonLogout.onClick.Add(new EventDelegate(() =>
		{
			unbind(sdk);
		}));
	}

	/// <summary>
	/// 获得渠道的显示名字
	/// </summary>
	/// <param name="sdk"></param>
	/// <returns></returns>
	private string GetDisplayName(PELTARO.LoginSDKEnum sdk)
	{
		// Only SMSLoginSDKInfo has a localized name; every other channel shows an empty type
		// label.
		switch (sdk)
		{
			case PELTARO.LoginSDKEnum.SMSLoginSDKInfo:
				return Localization.Get("leo_333");
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// 处理userinfo信息，使其不会特别长
	/// </summary>
	/// <param name="info"></param>
	/// <returns></returns>
	public string ProcessUserInfo(string info)
	{
		string infoNeedProcess = info;
		int dashIndex = infoNeedProcess.LastIndexOf('-');
		if (dashIndex < 0)
		{
			dashIndex = 0;
		}
		// The masked span covers roughly 30% to 77% of the text after the last dash, or of the
		// whole text when there is none. For "abc-1234567890": dash at 3, tail length 11, left
		// 3+3=6, right 3+8=11, giving "abc-12******90". An empty string returns empty.
		int left = dashIndex + Mathf.RoundToInt((infoNeedProcess.Length - dashIndex) * 0.3f);
		int right = dashIndex + Mathf.RoundToInt((infoNeedProcess.Length - dashIndex) * 0.77f);


		System.Text.StringBuilder proStr = new System.Text.StringBuilder();
		for (int i = 0; i < infoNeedProcess.Length; i++)
		{
			if (i >= left && i <= right)
			{
				proStr.Append("*");
			}
			else
			{
				proStr.Append(infoNeedProcess[i]);
			}
		}
		return proStr.ToString();
	}

	/// <summary>
	/// 逻辑主体
	/// </summary>
	public void Refresh(PELTARO.LoginSDKEnum sdk)
	{
		PELTARO.LoginSDKInfo sdkInfo = PELTARO.LoginManager.instance.GetSDKInfo(sdk);
		// sdkInfo.Name must exactly match a LoginSDKEnum member name, or Enum.Parse throws before
		// any text is set.
		m_txtSDKtype.text = this.GetDisplayName((PELTARO.LoginSDKEnum)Enum.Parse(typeof(PELTARO.LoginSDKEnum), sdkInfo.Name));
		bool isLogin = PELTARO.LoginManager.instance.IsLogin();
		if (isLogin)
		{
			bool isSdkLogin = PELTARO.LoginManager.instance.GetLoginData().IsSDKauthed(sdk);
			if (isSdkLogin)
			{
				// Channels reported as forced logins never get a logout button, even when authed.
				if (PELTARO.LoginManager.instance.IsSDKForceLogin(sdk))
				{
					m_buttonLogout.gameObject.SetActive(false);
				}
				else
				{
					m_buttonLogout.gameObject.SetActive(true);
				}
				string userInfo = PELTARO.LoginManager.instance.GetLoginData().GetSDKauthUserId(sdk);
				m_txtSDKaccount.text = ProcessUserInfo(userInfo);
				m_txtBtnLogin.text = Localization.Get("leo_350");
				m_txtStatus.enabled = true;
				m_txtHint.enabled = false;
			}
			else
			{
				m_txtSDKaccount.text = Localization.Get("login_08");
				m_buttonLogout.gameObject.SetActive(false);
				m_txtBtnLogin.text = Localization.Get("leo_341");
				m_txtStatus.enabled = false;
				m_txtHint.enabled = true;
			}
		}
		else
		{
			m_txtSDKaccount.text = string.Empty;
			m_buttonLogout.gameObject.SetActive(false);
			m_txtBtnLogin.text = Localization.Get("leo_341");

			m_txtStatus.enabled = false;
			m_txtHint.enabled = true;
		}

	}
}
