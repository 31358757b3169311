using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sharing to social apps (ShareSDK), a plain stand-in of the social networks: a share request goes nowhere, shows
/// nothing and completes.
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
			m_shareHandler(m_reqID, SocialResponseState.Success, type, new Hashtable());
		}
	}
}
