using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The gift pack, discount, after-build offer, payment choice, beggar, billboard and cut-peach screens, opened and used
/// by taps as a player would.
/// </summary>
public class OfferScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }

	static void TapMap(string item) {
		UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/" + item));
		Player.Step();
	}

	/// <summary>The channel's remote config (its lines) is on the CDN and fetched.</summary>
	void RemoteConfig(string lines) {
		string cfg = System.IO.Path.Combine(m_dataPath, "servers", "cdn", GameChannelMgr.SharedInstance.RemoteConfigPath);
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(cfg));
		System.IO.File.WriteAllText(cfg, "m_announceText:{\"PRC\":\"\"}\r\n" + lines);
		Proxy<RemoteConfigProxy>("proxy_remote_config").Fetch();
		Player.Step();
	}

	/// <summary>The reward box closed, once it can be.</summary>
	static void CloseReward() {
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
	}

	[Fact]
	public void AFreePackIsClaimedOnceAndAPaidOneStaysUnpaid() {
		TutorialDone();
		Watch("11-45");
		GiftPackProxy packs = Proxy<GiftPackProxy>("proxy_gift_pack");
		double coin = Profile.m_coin;
		float gem = Profile.m_gem;
		Tap("HudUI/HospitalHudUI/btnGroup/btnGiftPack");
		Assert.Equal("Welcome Gift", Text("GiftPackUI/[TabPack0]/Container/ItemGiftPack0/txtDesc"));
		Tap("GiftPackUI/[TabPack0]/Container/ItemGiftPack0/btnFetch");
		Assert.Equal(coin + 500, Profile.m_coin);                // 5 gems, 500 coins
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.Null(Ui("GiftPackUI"));                          // nothing more to claim: the screen closes

		CloseReward();
		TapMap("GiftPack");
		Assert.Equal("Welcome Gift", Text("GiftPackUI/[TabPack0]/Container/ItemGiftPack4/txtDesc"));   // claimed: last
		Tap("GiftPackUI/[TabPack0]/Container/ItemGiftPack4/btnFetch");
		Assert.Equal(coin + 500, Profile.m_coin);
		Tap("GiftPackUI/[TabPack0]/Container/ItemGiftPack0/btnFetch");                               // the paid pack
		Assert.Single(Seen("11-45"));                           // billing answers unpaid
		Assert.Equal(GiftpackStatus.BUY, packs.GetGiftPackStatus("GiftpackVO2"));
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDiscountOpensAndItsPurchaseStaysUnpaid() {
		TutorialDone();
		Watch("11-45");
		float gem = Profile.m_gem;
		Proxy<DiscountProxy>("proxy_discount").RefreshDiscountInfo(1200f);     // 20 minutes into a new game: the first offer
		Player.Step();
		Tap("HudUI/HospitalHudUI/btnGroup/btnDiscount");
		Assert.Equal("+120", Text("DiscountUI/Panel/txtGemCnt"));
		Assert.Equal("-50%", Text("DiscountUI/Panel/txtCount"));
		Tap("DiscountUI/Panel/btnPurchase");
		Assert.Single(Seen("11-45"));
		Assert.Equal(gem, Profile.m_gem);
		Assert.True(Proxy<DiscountProxy>("proxy_discount").HasDiscountItem());
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheOfferAfterBuildingARoomGoesToBilling() {
		TutorialDone();
		Watch("11-45");
		RemoteConfig("m_remoteText:{\"PopIapWindowID\":\"1\"}");     // the offer follows Sickroom1
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		rooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.UNLOCK);
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(rooms.GetSickroomById("Sickroom1").m_buildingCoin * 2);
		float gem = Profile.m_gem;
		Game.SendNotification("06-02", null, "Sickroom1");     // the sickroom screen's Build
		Player.Step();
		Assert.Equal("New Player Pack is on sale!", Text("MoneyWindowUI/Panel/txtInfo"));
		Assert.Equal(Proxy<IAPProxy>("proxy_iap").GetItemBySku("com.peltaro.ch.giftpack2").m_priceDisplay, Text("MoneyWindowUI/Panel/btnPurchase/txtNewPrice"));
		Tap("MoneyWindowUI/Panel/btnPurchase");
		Assert.Single(Seen("11-45"));
		Assert.Null(Ui("MoneyWindowUI"));
		Assert.Equal(gem, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheVivoPaymentChoiceGoesToBillingUnpaid() {
		TutorialDone();
		PELTARO.IAPSDKInfo vivo = PELTARO.IAPManager.instance.GetSDKInfo(PELTARO.IAPSDKEnum.VivoIAPSDKInfo);
		vivo.IsActive = true;                                   // a vivo build
		try {
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			float gem = Profile.m_gem;
			Tap("HudUI/btnShop");                               // (a restore check on opening)
			Watch("11-45", "11-123");
			Tap("ShopUI/TabShop/BgItem6/btnBuyItem_6_0");
			Assert.Null(Ui("ShopUI"));                          // the choice comes over the shop
			Assert.Empty(Seen("11-45"));
			Tap("PurchaseChooseUI/Panel/btnWCPay");
			Assert.Single(Seen("11-45"));
			Assert.Single(Seen("11-123"));
			Assert.Null(Ui("PurchaseChooseUI"));
			Assert.NotNull(Ui("ShopUI"));
			Assert.Equal(gem, Profile.m_gem);
			Assert.Empty(Errors);
		} finally {
			vivo.IsActive = false;
			Application.internetReachability = NetworkReachability.NotReachable;
		}
	}
}
