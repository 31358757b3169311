/*
 * Drives per-frame timing from notification 01-04. Once started, it adds up frame time and about
 * once a second sends 01-05, increments the profile's game time, checks remote config and syncs
 * the save; it then counts down queued delay actions. Notification 04-01 starts it unless the game
 * is locked, and also runs platform login, marks a stored redeem code as used and may run a
 * network latency test; 01-14 stops it. Other notifications reload or re-login the game, apply
 * save bytes, pass orientation to the ad proxy and fetch network time, with a dialog that lets the
 * player fall back to local time.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// 时间管理器
/// </summary>
public class TimeManagerMediator : BaseMediator
{
	/// <summary>
	/// 是否工作
	/// </summary>
	protected bool m_started = false;

	/// <summary>
	/// 计时器
	/// </summary>
	protected float m_timer = 0;

	/// <summary>
	/// 延时功能列表
	/// </summary>
	protected List<DelayActionInfo> m_delayActions;

	/// <summary>
	/// 时间管理器
	/// </summary>
	public TimeManagerMediator() : base("mediator_time_manager")
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>()
		{
			"01-04",
			"04-01",
			"01-07",
			"01-11",
			"01-14", 
			"01-16", 
			"01-22",
		    "01-09"
		};
	}

	public override void HandleNotification(INotification notification)
	{
        switch (notification.Name)
		{
		case "04-01":
			// A locked game sends 11-50, which MaskMediator counts as an open popup, and never
			// sets m_started, so ticks and delay actions stay idle.
			if (m_pxSaverTransfer.IS_GAME_LOCKED) SendNotification("11-50");
			else m_started = true;
            if (GameChannelMgr.SharedInstance.CurrentChannel == GameChannelMgr.CHANNELS.GooglePlay)
                GameServiceMgr.Instance.Login();
			try
			{
				// A stored code is cleared only when MakeAsUsed reports success, so a failed
				// attempt is retried on a later start. Any exception is logged and swallowed so
				// that start-up continues.
				string redeemCode = PlayerPrefs.GetString("RedeeomCodeUse", string.Empty);
				if (!string.IsNullOrEmpty(redeemCode))
				{
					UniParse.Instance.curConfig = 3;
					PELTARO.SingletonMonoBehaviourClass<PELTARO.RedeemTool>.instance.MakeAsUsed("SaveData", redeemCode, (bool success) =>
					{
						Debug.Log("redeemCode make use:" + success);
						if (success)
						{
							PlayerPrefs.SetString("RedeeomCodeUse", string.Empty);
						}
					});
				}
			}
			catch (Exception e)
			{
				Debug.Log(e);
			}
			if (m_pxRemoteConfig.IsEnable("ServerSpeedTest", false))
			{
				GameFacade.Instance.StartCoroutine(testNetworkTime());
			}
			break;
		case "01-14":
			m_started = false;
			break;
		case "01-16":
			// Type "true" saves and re-logs in; any other type reloads without saving.
			if (notification.Type == "true")
			{
				reloginGame();
			}
			else
			{
				reloadGame();
			}
			break;
		case "01-04":
			if (m_started)
			{
				m_timer += Time.deltaTime;
				// The timer subtracts 1 instead of resetting, so the remainder is kept. At 60 fps
				// (deltaTime ≈0.0167), the 61st frame reaches ≈1.017, fires the tick and leaves
				// ≈0.017. At most one tick fires per frame, so a long frame carries its surplus
				// into the frames that follow.
				if (m_timer > 1)
				{
					SendNotification("01-05");
					m_timer -= 1;
					m_pxProfile.PROFILE_VO.m_gameTime++;

					// 每一秒检查远端设置情况
					m_pxRemoteConfig.FetchCheck();

					// 进行一次数据同步
					m_pxSaverSync.SyncSaver(1);
				}

				// 处理延时功能
				if (m_delayActions.Count > 0)
				{
					// Delay actions count down only while started, so stopping also pauses them.
					processDelayActions();
				}
			}
			break;
		case "01-07":
			addDelayAction(notification.Body as DelayActionInfo);
			break;
		case "01-11":
			m_pxSave.ApplySave(notification.Body as byte[]);
			break;
		case "01-22":
			// Without network reachability, the fallback dialog is shown at once instead of
			// sending the request.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				GameFacade.Instance.StartCoroutine(getNetworkTime());
			}
			else
			{
				onGetNetWorkTimeFail();
			}
			break;
		case "01-09":
			// The body must be a boxed int, or the unboxing cast throws.
			m_pxAd.OnOrientationChange((int)notification.Body);
			break;
		default:
			break;
		}
	}

	public override void OnRegister()
	{
        initProxy("proxy_profile", "proxy_save_data", "proxy_saver_transfer", "proxy_remote_config", "proxy_saver_sync", "proxy_ad");
        m_started = false;
		m_timer = 0;
		// The list is created only here, so 01-04 and 01-07 depend on registration having run
		// first.
		m_delayActions = new List<DelayActionInfo>();
	}

	/// <summary>
	/// 添加延时功能
	/// </summary>
	/// <param name="dai"></param>
	protected void addDelayAction(DelayActionInfo dai)
	{
		m_delayActions.Add(dai);
	}

	/// <summary>
	/// 处理延时动作
	/// </summary>
	protected void processDelayActions()
	{
		// Finished actions are collected and removed after the loop so that indices stay valid
		// while iterating. Each action runs once, on the first frame its remaining time drops to
		// zero or below.
		List<DelayActionInfo> _removeActions = new List<DelayActionInfo>();
		for (int i = 0; i < m_delayActions.Count; i++)
		{
			m_delayActions[i]._dalayTime -= Time.deltaTime;
			if (m_delayActions[i]._dalayTime <= 0)
			{
				m_delayActions[i]._action();
				_removeActions.Add(m_delayActions[i]);
			}
		}

		for (int i = 0; i < _removeActions.Count; i++)
		{
			m_delayActions.Remove(_removeActions[i]);
		}
	}

	/// <summary>
	/// Both restart paths destroy the game before loading LoadingScene. Reload sets
	/// Loading.m_autoLoad to 0 and skips saving, while relogin saves first and sets it to 1.
	/// </summary>
	protected void reloadGame()
	{
		GameFacade.Instance.DestroyGame();
		Loading.m_autoLoad = 0;
		SceneManager.LoadScene("LoadingScene");
	}

	protected void reloginGame()
	{
		// 退出游戏前存储一次档
		m_pxSave.Save();
		GameFacade.Instance.DestroyGame();
		Loading.m_autoLoad = 1;
		SceneManager.LoadScene("LoadingScene");
	}

	protected IEnumerator testNetworkTime()
	{
        DateTime beganSendTime = DateTime.Now;
        WWW www = new WWW("https://gameserver.example/cloudcode/gettime");
        yield return www;
        bool success = string.IsNullOrEmpty(www.error);
        TimeSpan ts = DateTime.Now - beganSendTime;

		// Round-trip time is reported in tenths of a second: a 0.34s request gives 3.4, rounded to
		// 3. A second event reports whether the request had no error.
		SendNotification("17-01", new EventsInfo("GetTimeSpeedTest", Mathf.RoundToInt((float)(ts.TotalSeconds * 10)).ToString()));
		SendNotification("17-01", new EventsInfo("GetTimeSuccessTest", success.ToString()));
	}

	/// <summary>
	/// 获取网络时间
	/// </summary>
	protected IEnumerator getNetworkTime()
	{
        WWW www = new WWW("https://gameserver.example/cloudcode/gettime");

        yield return www;
        bool success = string.IsNullOrEmpty(www.error);
		if (success)
		{
            // The response text is parsed as a JSON DateTime and converted to local time. The
            // result goes back through ThreadMgr with type "true", marking a usable time.
            DateTime date = JsonTool.Deserialize<DateTime>(www.text).ToLocalTime();
            ThreadMgr.SharedInstance.SendNotification("01-23", date, "true");
		}
		else
		{
            ThreadMgr.SharedInstance.CallAction(onGetNetWorkTimeFail);
		}
	}

	/// <summary>
	/// 获取网络时间失败
	/// </summary>
	protected void onGetNetWorkTimeFail()
	{
		// 11-45 makes MaskMediator hide ConnectMask, and 11-17 raises its dialog count. Both
		// message box answers send 01-23 with DateTime.Now and differ only in type: "true" to use
		// local time, "false" to give up.
		SendNotification("11-45");
		ThreadMgr.SharedInstance.SendNotification(
            "11-17", 
            new MsgBoxInfo(
                Localization.Get("text_225"), 
                Localization.Get("hjb_001"), 
                onUseLocalTime, 
                onGiveUpGetTime, false)
        );
	}

	/// <summary>
	/// 使用本地时间
	/// </summary>
	protected void onUseLocalTime()
	{
        ThreadMgr.SharedInstance.SendNotification("01-23", DateTime.Now, "true");
	}

	/// <summary>
	/// 取消获取网络时间
	/// </summary>
	protected void onGiveUpGetTime()
	{
        ThreadMgr.SharedInstance.SendNotification("01-23", DateTime.Now, "false");
	}

	/// <summary>
	/// 转换大小端
	/// </summary>
	protected uint swapEndianness(ulong x)
	{
		// Reverses the byte order of the low 32 bits and drops the upper 32: 0x11223344 becomes
		// 0x44332211.
		return (uint)(((x & 0x000000ff) << 24) +
					   ((x & 0x0000ff00) << 8) +
					   ((x & 0x00ff0000) >> 8) +
					   ((x & 0xff000000) >> 24));
	}
}
