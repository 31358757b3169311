using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sharing to social apps (ShareSDK). No social app or share SDK is on this device: a share request is accepted and
/// ends as cancelled, showing nothing.
/// </summary>
public class SocialManager : PELTARO.SingletonMonoBehaviourClass<SocialManager>
{
	private Action<int, SocialResponseState, SocialType, Hashtable> m_shareHandler;
	private int m_reqID;

	public void Init(Hashtable arg, HashSet<SocialType> sdks)
	{
	}

	/// <summary>handler(request id, state, target, result) answers every share request.</summary>
	public void InitShareSdk(Action<int, SocialResponseState, SocialType, Hashtable> handler)
	{
		m_shareHandler = handler;
	}

	public void ShareImageInfo(SocialType type, string imagePath, string content, string title)
	{
		m_reqID++;
		if (m_shareHandler != null)
		{
			m_shareHandler(m_reqID, SocialResponseState.Cancel, type, new Hashtable());
		}
	}
}
