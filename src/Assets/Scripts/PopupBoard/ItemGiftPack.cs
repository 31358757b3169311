/*
 * Fills one gift-pack card from a GiftpackVO and a status code. It sets the colours and mask, the
 * fetch button state and text, a description that depends on the pack type, reward icons with
 * matching hint strings, three food sprites and an optional discount badge. SetGiftPack must run
 * first, because it stores the VO that onFetch passes to ON_FETCH_CALLBACK and builds the hints
 * that PressItem1 to PressItem4 copy into m_txtHint. Reward icons fill slots in order, and
 * special-doctor rewards are grouped by rarity into icons placed after the others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemGiftPack : MonoBehaviour
{
	public Color[] m_lightColors;
	public Color[] m_defaultColors;
	public Color m_disableLightColor;
	public Color m_disableColor;

	public GameObject m_iconTicketStub;
	public GameObject m_iconSockStub;

	public UISprite m_topBar;
	public UISprite m_background;
	public UILabel m_txtDesc;
	public UIButton m_btnFetch;
	public UILabel m_txtBtn;

	public UILabel m_txtBoxDesc;

	public UISprite[] m_icons;
	public UILabel m_txtHint;

	public UISprite m_foodA;
	public UISprite m_foodB;
	public UISprite m_foodC;

	public GameObject m_mask;
	public UILabel m_addDayLabel;
	public GameObject m_iconDiscount;
	public UILabel m_discountLabel;

	/// <summary>
	/// Invoked by onFetch with the pack from the last SetGiftPack call, so it must be assigned
	/// before the button is pressed.
	/// </summary>
	public System.Action<GiftpackVO> ON_FETCH_CALLBACK { get; set; }

	protected GiftpackVO m_giftPackVO;
	/// <summary>
	/// Hint text per icon slot, indexed like m_icons; it is rebuilt on every SetGiftPack call and
	/// read by the PressItem methods.
	/// </summary>
	protected string[] m_hintString;


	/// <summary>
	/// status selects the look and the button; index picks a colour pair, wrapping by the length of
	/// m_defaultColors, so with three colours index 4 uses entry 1.
	/// </summary>
	public void SetGiftPack(GiftpackVO giftPackVO, int status, int index)
	{
		m_giftPackVO = giftPackVO;
		m_txtDesc.text = giftPackVO.m_dispalyName;

		m_hintString = new string[4];

        // Status 3 gets the disabled colours and the mask; every other status uses the colour pair
        // chosen by index.
        if (status == 3)
 		{
			m_topBar.color = m_disableLightColor;
			m_background.color = m_disableColor;
			m_mask.SetActive(true);
		}
		else
		{
			m_topBar.color = m_lightColors[index % m_defaultColors.Length];
			m_background.color = m_defaultColors[index % m_defaultColors.Length];
			m_mask.SetActive(false);
		}
		// Sets button enablement and a default localized text per status. Only FETCH and BUY leave
		// the button clickable, status 5 keeps whatever text the button already had, and any value
		// without a case changes neither.
		switch (status) {
		case 3:
			m_btnFetch.isEnabled = false;
			SetButtonText ( Localization.Get ( "leo_077" ));
			break;
		case 0:
			m_btnFetch.isEnabled = false;
			SetButtonText ( Localization.Get ( "leo_075" ));
			break;
		case GiftpackStatus.FETCH:
			m_btnFetch.isEnabled = true;
			SetButtonText ( Localization.Get ( "leo_076" ));
			break;
		case GiftpackStatus.BUY:
			m_btnFetch.isEnabled = true;
			SetButtonText ( Localization.Get ( "leo_075" ));
			break;
		case 4:
			m_btnFetch.isEnabled = false;
			SetButtonText ( Localization.Get ( "leo_077" ));
			break;
		case 5:
			m_btnFetch.isEnabled = false;
			break;
		}

		IAPProxy iap = GameFacade.Instance.RetrieveProxy( "proxy_iap" ) as IAPProxy;
		GameDataProxy gameData = GameFacade.Instance.RetrieveProxy( "proxy_game_data" ) as GameDataProxy;
		ProfileProxy profile = GameFacade.Instance.RetrieveProxy( "proxy_profile" ) as ProfileProxy;
		// These text overrides run after the status switch, so they win; types 1 and 4 show the
		// store price while buying, looked up by the pack's IAP id.
		if ( giftPackVO.m_type.m_value == 1 || giftPackVO.m_type.m_value == 4 )
		{
			if ( status == GiftpackStatus.BUY )
			{
				IapItemVO iapItem = iap.GetItemBySku( giftPackVO.m_idIAP );
				SetButtonText ( iapItem.m_priceDisplay );
			}
		}
		// For types 7 and 8 in FETCH or status 5, the button shows m_param after leading spaces;
		// this is the only text that status 5 ever receives.
		if ( giftPackVO.m_type.m_value == 7 )
		{
			if ( status == GiftpackStatus.FETCH || status == 5 )
			{
				SetButtonText ( "         " + giftPackVO.m_param );
			}
		}
		if ( giftPackVO.m_type.m_value == 8 )
		{
			if ( status == GiftpackStatus.FETCH || status == 5 )
			{
				SetButtonText ( "         " + giftPackVO.m_param );
			}
		}
		
		// Per-type widgets are reset first, so a card reused for a different pack does not keep
		// them.
		m_addDayLabel.gameObject.SetActive(false);

		m_iconTicketStub.SetActive ( false );
		m_iconSockStub.SetActive ( false );
		// Sets the description line per pack type; types without a case, such as 3, leave the
		// previous text in place.
		switch ( giftPackVO.m_type.m_value )
		{
		case 0:
			m_txtBoxDesc.text = string.Empty;
			break;
		case 1:
			m_txtBoxDesc.text = string.Empty;
			break;
		case 2:
			m_txtBoxDesc.text = Localization.Get ( "leo_078" );
			break;
		// Type 4 shows a day counter: x30 (or /30 in Simplified Chinese) while buying, and
		// otherwise that prefix plus the value the gift pack proxy returns for this pack id.
		case 4:
			m_txtBoxDesc.text = Localization.Get ( "leo_143" );
			m_addDayLabel.gameObject.SetActive(true);
			if (status == GiftpackStatus.BUY)
				m_addDayLabel.text = (LocalizeMgr.SharedInstance.IsSChinese ? "/30" : "x30");
			else
			{
				GiftPackProxy giftpackPorxy = GameFacade.Instance.RetrieveProxy("proxy_gift_pack") as GiftPackProxy;
				m_addDayLabel.text = (LocalizeMgr.SharedInstance.IsSChinese ? "/" : "x") + giftpackPorxy.GetGiftPackExtraStatus(giftPackVO.m_id);
			}
			break;
		case 5:
			// The remaining amount is m_param minus the profile counter; with m_param 100 and a
			// count of 40 the text is formatted with 60, and at 0 or below the line is cleared.
			int gemConsumeLeft = giftPackVO.m_param - (int)profile.PROFILE_VO.m_purchaseGemCount;
			if ( gemConsumeLeft <= 0)
				m_txtBoxDesc.text = string.Empty;
			else
				m_txtBoxDesc.text = string.Format ( Localization.Get("leo_079"), gemConsumeLeft);
			break;
		case 6:
			// Same calculation as type 5, but against m_useGemCount and with a different text key.
			int gemGainLeft = giftPackVO.m_param - (int)profile.PROFILE_VO.m_useGemCount;
			if ( gemGainLeft <= 0)
				m_txtBoxDesc.text = string.Empty;
			else
				m_txtBoxDesc.text = string.Format ( Localization.Get("leo_080"), gemGainLeft);
			break;
		case 7:
			m_txtBoxDesc.text = Localization.Get( "text_668" );
			// The stub icon stays hidden on status 3 cards.
			if(status != 3)
				m_iconTicketStub.SetActive ( true );
			break;
		case 8:
			m_txtBoxDesc.text = Localization.Get( "text_677" );
			if(status != 3)
				m_iconSockStub.SetActive ( true );
			break;
		}

		// Every icon slot is hidden and its hint cleared before refilling, so slots beyond this
		// pack's rewards stay hidden.
		for (int i = 0; i < m_icons.Length; ++i)
		{
			m_icons[i].transform.parent.gameObject.SetActive(false);
			m_hintString[i] = string.Empty;
		}
		// Special-doctor rewards name a doctor by m_uniqueID, and this lookup built from the
		// settings file gives its rarity; a later entry with the same id replaces an earlier one.
		DoctorVO[] doctorList = gameData.LoadSettingFile("Settings/DefaultDoctors_Sprcial", typeof(DoctorVO[])) as DoctorVO[];
		Dictionary<string, DoctorVO> doctorDic = new Dictionary<string, DoctorVO>();
		foreach (var doctor in doctorList) {
			doctorDic[doctor.m_uniqueID] = doctor;
		}
		// count is the next free icon slot; heroCount and epicCount tally special-doctor rewards,
		// which take no slot inside the loop.
		int count = 0, heroCount = 0, epicCount = 0;
		for (int i = 0; i < giftPackVO.m_rewards.Length; ++i)
		{
			RewardVO reward = giftPackVO.m_rewards[i];
			// Each reward starts on the UIAtlas atlas. Clothing tickets get both their sprite and
			// atlas from GetIcon, and the Christmas cases below load their own atlas again.
			string iconAtlas = "UIAtlas";
			string itemIcon = string.Empty;
			if (reward.m_rewardType == RewardType.REWARD_CLOTHING_DOCTOR_TICKET) {
				reward.GetIcon (out itemIcon, out iconAtlas);
			}

			// Each branch below activates slot count, sets the sprite and number label, writes the
			// hint and advances count; reward types without a case take no slot.
			m_icons[count].atlas = ResourceCache.Load<UIAtlas>("Atlas/" + iconAtlas);

			string atalsName = null;
			string iconName = null;
			switch (reward.m_rewardType)
			{
			case RewardType.REWARD_COIN:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "icon_money";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = reward.m_count.ToString();
				m_hintString[count] = string.Format(Localization.Get ( "leo_082" ),reward.m_count);
				count ++;
				break;
			case RewardType.REWARD_BUTTER:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "icon_butter";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = reward.m_count.ToString();
				m_hintString[count] = string.Format(Localization.Get ( "leo_083" ),reward.m_count);
				count ++;
				break;
			case RewardType.REWARD_GEM:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "can";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = reward.m_count.ToString();
				m_hintString[count] = string.Format(Localization.Get ( "leo_084" ),reward.m_count);
				count ++;
				break;
			case RewardType.RECRUIT_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_zpq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_085" );
				count ++;
				break;
			case RewardType.SHORT_SLEEP_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_xsq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_086" );
				count ++;
				break;
			case RewardType.LONG_SLEEP_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_dsq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_087" );
				count ++;
				break;
			case RewardType.SHORT_HARVEST_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_shq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_088" );
				count ++;
				break;
			case RewardType.LONG_HARVEST_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_xunshiq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_089" );
				count ++;
				break;
			case RewardType.EXPAND_DOCTOR_LIMIT_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_meq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_091" );
				count ++;
				break;
			case RewardType.BEGGAR_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_qgq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_090" );
				count ++;
				break;
			case RewardType.RESET_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_csq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_275" );
				count ++;
				break;
			case RewardType.RENAME_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "ticket_gmq";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_276" );
				count ++;
				break;
			case RewardType.REWARD_CLOTHING_DOCTOR_TICKET:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = itemIcon;
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = Localization.Get ( "leo_323" );
				count ++;
				break;
			case RewardType.NO_AD:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "icon_removeAD";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = string.Empty;
				m_hintString[count] = Localization.Get ( "leo_092" );
				count ++;
				break;
			case RewardType.REWARDTYPE_ADUP:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "icon_adUp";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = string.Empty;
				m_hintString[count] = Localization.Get ( "leo_094" );
				count ++;
				break;
			case RewardType.SLOT_INCREASE:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				m_icons[count].spriteName = "icon_doctor_limit";
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
				m_hintString[count] = string.Format ( Localization.Get ( "leo_093" ), reward.m_count);
				count ++;
				break;
			// A doctor is counted only if its id is in the lookup and its rarity is HERO or EPIC;
			// other rarities and unknown ids add nothing.
			case RewardType.SPECIAL_DOCTOR:
				if (doctorDic.ContainsKey((string)reward.m_target)) {
					DoctorVO doctor = doctorDic[(string)reward.m_target];
					if (doctor.m_rare == DoctorRareDegree.HERO) {
						heroCount++;
					} else if (doctor.m_rare == DoctorRareDegree.EPIC) {
						epicCount++;
					}
				}
				break;
			case RewardType.POPULAR_CHRISTMAS:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				reward.GetIcon (out iconName, out atalsName);
				m_icons[count].atlas = ResourceCache.Load<UIAtlas> ( "Atlas/" + atalsName );
				m_icons[count].spriteName = iconName;
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = string.Format("+{0}",reward.m_count);

				// The size is fixed after MakePixelPerfect, so these icons ignore their sprite's
				// own size.
				m_icons[count].height = 120;
				m_icons[count].width = 117;

				m_hintString[count] = Localization.Get ( "text_681" );
				count ++;
				break;
			case RewardType.INTELLECT_CHRISTMAS:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				reward.GetIcon (out iconName, out atalsName);
				m_icons[count].atlas = ResourceCache.Load<UIAtlas> ( "Atlas/" + atalsName );
				m_icons[count].spriteName = iconName;
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = string.Format("+{0}",reward.m_count);
				
				m_icons[count].height = 120;
				m_icons[count].width = 117;
				
				m_hintString[count] = Localization.Get ( "text_682" );
				count ++;
				break;
			case RewardType.STRENGTH_CHRISTMAS:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				reward.GetIcon (out iconName, out atalsName);
				m_icons[count].atlas = ResourceCache.Load<UIAtlas> ( "Atlas/" + atalsName );
				m_icons[count].spriteName = iconName;
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = string.Format("+{0}",reward.m_count);
				m_icons[count].MakePixelPerfect();
				m_hintString[count] = Localization.Get ( "text_683" );
				
				// The icon is scaled by 0.78 and its number label by 1.282, about 1/0.78, so the
				// label ends near its normal size (0.78 × 1.282 ≈ 1.0) at a fixed offset.
				UILabel label = m_icons[count].transform.FindChild("number").GetComponent<UILabel>();
				m_icons[count].transform.localScale = Vector3.one * 0.78f;
				label.transform.localScale = 1.282f * Vector3.one;
				label.transform.localPosition = new Vector3(70, -57, 0);
				count ++;
				break;
			case RewardType.SPECIAL_DOCTOR_RANDOM:
				m_icons[count].transform.parent.gameObject.SetActive(true);
				// m_count picks the rarity sprite 0 to 4, and any other value keeps the sprite the
				// slot already had; the hint shows m_count + 1, so 0 is formatted as 1.
				switch(reward.m_count)
				{
				case 0:
					m_icons[count].spriteName = "icon_rare_doctor0";
					break;
				case 1:
					m_icons[count].spriteName = "icon_rare_doctor1";
					break;
				case 2:
					m_icons[count].spriteName = "icon_rare_doctor2";
					break;
				case 3:
					m_icons[count].spriteName = "icon_rare_doctor3";
					break;
				case 4:
					m_icons[count].spriteName = "icon_rare_doctor4";
					break;
				}
				m_icons[count].MakePixelPerfect();
				m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+1";
				m_hintString[count] = string.Format(Localization.Get ( "text_630" ),reward.m_count+1);
				count ++;
				break;
			}
			// The loop stops once every slot is used, and any further rewards, including special
			// doctors, are not shown.
			if (count >= m_icons.Length)
				break;
		}
		// Grouped doctor icons go after the regular ones, hero first, and only while a slot
		// remains. With four slots, two regular rewards and two hero doctors give one hero icon
		// showing +2 in slot 2.
		if (heroCount > 0 && count < m_icons.Length) {
			m_icons[count].transform.parent.gameObject.SetActive(true);
			m_icons[count].spriteName = "icon_rare_doctor3";
			m_icons[count].MakePixelPerfect();
			m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + heroCount.ToString();
			m_hintString[count] = string.Format(Localization.Get ( "leo_095" ), heroCount);
			count ++;
		}
		if (epicCount > 0 && count < m_icons.Length) {
			m_icons[count].transform.parent.gameObject.SetActive(true);
			m_icons[count].spriteName = "icon_rare_doctor4";
			m_icons[count].MakePixelPerfect();
			m_icons[count].transform.FindChild("number").GetComponent<UILabel>().text = "+" + epicCount.ToString();
			m_hintString[count] = string.Format(Localization.Get ( "leo_096" ), epicCount);
			count ++;
		}
		// m_foods needs at least three entries; each sprite is then resized to its image.
		m_foodA.spriteName = giftPackVO.m_foods[0];
		m_foodB.spriteName = giftPackVO.m_foods[1];
		m_foodC.spriteName = giftPackVO.m_foods[2];

		m_foodA.MakePixelPerfect ();
		m_foodB.MakePixelPerfect ();
		m_foodC.MakePixelPerfect ();

		// Only three pack ids have a remote discount key. The badge shows only while buying and
		// when the configured value lies strictly between 0 and 100, so 25 shows -25% while 0 or
		// 100 hides it.
		string discountKey = string.Empty;
		if (giftPackVO.m_id == "GiftpackVO2") {
			discountKey = "DiscountGiftpack2";
		} else if (giftPackVO.m_id == "GiftpackVO3") {
			discountKey = "DiscountGiftpack3";
		} else if (giftPackVO.m_id == "GiftpackVO6") {
			discountKey = "DiscountGiftpack6";
		}
		if (string.IsNullOrEmpty (discountKey) || status != GiftpackStatus.BUY) {
			m_iconDiscount.SetActive (false);
		} else {
			RemoteConfigProxy remoteConfig = GameFacade.Instance.RetrieveProxy ("proxy_remote_config") as RemoteConfigProxy;
			int discount = remoteConfig.GetNumParam1ToInt (discountKey, 0);
			if (discount > 0 && discount < 100) {
				m_iconDiscount.SetActive(true);
				m_discountLabel.text = string.Format("-{0}%", discount);
			} else {
				m_iconDiscount.SetActive(false);
			}
		}
	}

	public void SetButtonText(string text)
	{
		m_txtBtn.text = text;

	}

	/// <summary>
	/// Passes the pack from the last SetGiftPack call to ON_FETCH_CALLBACK.
	/// </summary>
	public void onFetch()
	{
		ON_FETCH_CALLBACK ( m_giftPackVO );
	}

	/// <summary>
	/// Shows the hint built for slot 0; PressItem2 to PressItem4 do the same for slots 1 to 3.
	/// </summary>
	public void PressItem1()
	{	
		m_txtHint.text = m_hintString [0];
	}
	
	public void PressItem2()
	{	
		m_txtHint.text = m_hintString [1];
	}
	
	public void PressItem3()
	{	
		m_txtHint.text = m_hintString [2];
	}
	public void PressItem4()
	{	
		m_txtHint.text = m_hintString [3];
	}
}
