/*
 * Handles a tap on a map billboard by switching on the BillboardType carried in the notification
 * body. Most cases check a channel flag, then send notification 11-17 with a MsgBoxInfo whose
 * confirm callback opens an external link. The video-ad case instead plays an ad through AdProxy,
 * and on success grants gems and rerolls the billboard, but only once the remote cooldown has
 * passed. Designer sends 11-108 with no flag check, and any value not listed does nothing.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class ClickBillboardCmd : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		// The body must be a boxed BillboardType; a null body or another type makes this unboxing
		// cast throw.
		switch ((BillboardType)notification.Body)
		{
		case BillboardType.Coconut:
			// With outside links off for this channel, the tap is ignored without any feedback.
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				// Coconut only shows text: unlike the link cases, it passes no callbacks and no
				// button labels.
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_bill1")));
			}
			break;
		case BillboardType.NaughtyKitties:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				// The first delegate holds the link action and the second, empty one is the other
				// button's action; this pattern repeats in every link case below.
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_bill2"), delegate
				{
					Application.OpenURL("https://itunes.apple.com/cn/app/jue-zhan-miao-xing/id827358884?mt=8");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.OneTapHero:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_bill3"), delegate
				{
					Application.OpenURL("https://social.example/studio");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.MovieAD:
			// This case is gated by the video-ad flag rather than the outside-link flag.
			if (GameChannelMgr.SharedInstance.AllowVideoAD)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_bill4"), delegate
				{
					AdProxy adSvc = Facade.RetrieveProxy("proxy_ad") as AdProxy;
					// The first callback holds the reward logic; the second only sends an 11-17
					// message box, so no state changes on that path.
					adSvc.ShowVideoAd(delegate
					{
						ProfileProxy profileSvc = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
						ProfileVO profile = profileSvc.PROFILE_VO;
						RemoteConfigProxy rcSvc = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
						// For example, if m_time minus m_lastBillBoardTime is 30000 and the
						// parameter comes back as 28800, the reward is granted; at 20000 the ad
						// plays but nothing is given.
						if (profileSvc.PROFILE_VO.m_time - profileSvc.PROFILE_VO.m_lastBillBoardTime >= rcSvc.GetNumParam1("BillboardColldown", 28800f))
						{
							// Stamping the claim time before sending the reward makes another ad
							// watched inside the cooldown give nothing.
							profile.m_lastBillBoardTime = profile.m_time;
							RewardVO reward = new RewardVO();
							reward.m_rewardType = RewardType.REWARD_GEM;
							// The remote value is a float and the cast truncates it, so 5.9 gives
							// 5 gems.
							reward.m_count = (int)rcSvc.GetNumParam1("BillboardGem", 5f);
							// The reward goes out as a one-element RewardVO array.
							SendNotification("07-02", new RewardVO[1]
							{
								reward
							});
							// The object is looked up by name on each reward, and rerolling
							// happens only after a granted reward, so a cooldown miss leaves the
							// billboard as it is.
							GameObject.Find("Billboard").GetComponent<RandomBillboard>().DoRandom();
						}
					}, delegate
					{
						SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_628")));
					});
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.SodaWorld:
			// SodaWorld uses its own channel flag instead of the outside-link flag.
			if (GameChannelMgr.SharedInstance.AllowSodaWorldAD)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_bill5"), delegate
				{
					Application.OpenURL("https://itunes.apple.com/app/apple-store/id1055274701?pt=1187300&ct=studionative&mt=8");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.Designer:
			// Designer sends no body and skips the channel check, so it works even where links are
			// disabled.
			SendNotification("11-108");
			break;
		case BillboardType.HomeBehind:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_billHB"), delegate
				{
					Application.OpenURL("http://www.studio.example/forum.php?mod=viewthread&tid=308&extra=page%3D1");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.FanXiao:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_billFX"), delegate
				{
					Application.OpenURL("http://store.steampowered.com/app/555220/");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.Shio:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_billShio"), delegate
				{
					Application.OpenURL("http://store.steampowered.com/app/525360/");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.EggXEgg:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_billEggXEgg"), delegate
				{
					Application.OpenURL("https://appsto.re/cn/DDD5hb.i");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		case BillboardType.TaoBao:
			if (GameChannelMgr.SharedInstance.AllowOutsideLink)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("lzl_billt"), Localization.Get("lzl_billTB"), delegate
				{
					Application.OpenURL("https://shop.studio.example/");
				}, delegate
				{
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			break;
		}
	}
}
