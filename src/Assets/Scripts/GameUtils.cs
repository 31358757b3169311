/*
 * Static helpers used across the game: text, time and date formatting, version comparison, reward
 * display lookup, image preparation for QR decoding, random doctor generation, and building map
 * regions from tile map data. The class keeps no fields of its own; shared game state is reached
 * through GameFacade.Instance proxies and mediators looked up by string keys, so those must be
 * registered before these helpers run. Map building works in grid cells: gridToCoordinate turns a
 * cell into isometric map coordinates and GetTileZ gives its draw depth, and BuildRegion,
 * AddStaticItem and GetItemZOrder place and sort tiles, walls and items from those two. Doctor
 * creation fills one DoctorVO in a fixed order, because later steps such as skills and hire price
 * read fields set by earlier ones.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using HospitalMap;
using UnityEngine;

public class GameUtils : MonoBehaviour
{
	/// <summary>
	/// Treats null, empty and whitespace-only input alike: "   " trims to an empty string and
	/// counts as blank.
	/// </summary>
	public static bool IsBlankString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return true;
		}
		return string.IsNullOrEmpty(str.Trim());
	}

	public static void CleanIosNotification()
	{
	}

	/// <summary>
	/// Any system language other than the three listed, including other Chinese values of
	/// SystemLanguage, falls back to "English".
	/// </summary>
	public static string GetSystemLanguage()
	{
		if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			return "ROC";
		}
		if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
			return "PRC";
		}
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			return "JP";
		}
		return "English";
	}

	/// <summary>
	/// Returns a new opaque grayscale array of the same length with stretched contrast and darkened
	/// midtones; the input array is not modified. Null or empty input returns null.
	/// </summary>
	public static Color32[] Convert2QrTexture(Color32[] pixels)
	{
		if (pixels == null || pixels.Length == 0)
		{
			return null;
		}
		// The first pass stores each gray value only in the r channel and tracks the darkest and
		// brightest values; g, b and a are filled in the second pass.
		Color32[] grayPixels = new Color32[pixels.Length];
		byte minGray = 255;
		byte maxGray = 0;
		for (int i = 0; i < pixels.Length; i++)
		{
			byte gray = convert2Grayscale(pixels[i].r, pixels[i].g, pixels[i].b);
			minGray = Math.Min(minGray, gray);
			maxGray = Math.Max(maxGray, gray);
			grayPixels[i].r = gray;
		}
		// Example: min 40 and max 200 give a range of 160; a pixel of gray 120 stretches to
		// 255*80/160 = 127.5, stored as 127, then 127 is at most 166 so it becomes 127*0.7 = 88.
		float grayRange = maxGray - minGray;
		// For a low-contrast image (range under 50) the divisor becomes 255, so pixels are only
		// shifted down by the minimum and every stretched value stays below 50 before darkening.
		if (grayRange < 50f)
		{
			grayRange = 255f;
		}
		for (int j = 0; j < grayPixels.Length; j++)
		{
			byte value = grayPixels[j].r;
			value = strengthenContrast(value, grayRange, minGray);
			// Values up to 166 are scaled by 0.7 while brighter ones pass unchanged, so 166 maps
			// to 116 but 167 stays 167, widening the gap between dark and light.
			value = enhanceDeepColor(value, 166, 0.7f);
			grayPixels[j].r = value;
			grayPixels[j].g = value;
			grayPixels[j].b = value;
			grayPixels[j].a = byte.MaxValue;
		}
		return grayPixels;
	}

	protected static byte convert2Grayscale(byte r, byte g, byte b)
	{
		// Integer luminance with weights summing to 100, so the result never exceeds 255: pure red
		// (255,0,0) gives 7650/100 = 76.
		return (byte)((r * 30 + g * 59 + b * 11) / 100);
	}

	/// <summary>
	/// The byte argument converts implicitly to float; a pixel at minGray maps to 0 and one at
	/// minGray plus originalRange maps to 255.
	/// </summary>
	protected static byte strengthenContrast(float gray, float originalRange, byte minGray)
	{
		return (byte)(255f * (gray - minGray) / originalRange);
	}

	/// <summary>
	/// Only colors at or below clip are multiplied by setup; the fractional part is truncated by
	/// the byte cast.
	/// </summary>
	protected static byte enhanceDeepColor(byte color, byte clip = 127, float setup = 0.8f)
	{
		if (color <= clip)
		{
			return (byte)(color * setup);
		}
		return color;
	}

	/// <summary>
	/// True only when the text parses into a story node (non-null result) whose id starts with
	/// "StoryItem"; unparsable text returns false.
	/// </summary>
	public static bool IsStoryNodeCode(string code)
	{
		SwapStoryNodeVO swapStoryNodeVO = SwapStoryNodeVO.CreateFromText(code);
		if (swapStoryNodeVO != null)
		{
			return swapStoryNodeVO.m_storyNodeId.StartsWith("StoryItem");
		}
		return false;
	}

	/// <summary>
	/// Three modes: autoRotation enables all four orientations, forcePortrait locks to upright
	/// portrait, and otherwise only the orientation the device reports right now stays allowed.
	/// </summary>
	public static void RefreshScreenRotation(bool autoRotation, bool forcePortrait = false)
	{
		if (autoRotation)
		{
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
		}
		else if (forcePortrait)
		{
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
		else
		{
			// When the device reports FaceUp, FaceDown or Unknown, none of the four comparisons
			// match and every autorotation flag is set false.
			Screen.autorotateToPortrait = Input.deviceOrientation == DeviceOrientation.Portrait;
			Screen.autorotateToPortraitUpsideDown = Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown;
			Screen.autorotateToLandscapeLeft = Input.deviceOrientation == DeviceOrientation.LandscapeLeft;
			Screen.autorotateToLandscapeRight = Input.deviceOrientation == DeviceOrientation.LandscapeRight;
		}
	}

	/// <summary>
	/// Returns 1 for any landscape screen orientation and 0 for portrait; other values, such as
	/// AutoRotation, fall through to GetDeviceOrientation.
	/// </summary>
	public static int GetScreenOrientation(int defaultOrientation = 1)
	{
		int result = 1;
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			result = 1;
		}
		else if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
		{
			result = 0;
		}
		else
		{
			result = GetDeviceOrientation(defaultOrientation);
		}
		return result;
	}

	/// <summary>
	/// Returns its argument unchanged, so GetScreenOrientation's fallback is simply the caller's
	/// defaultOrientation.
	/// </summary>
	public static int GetDeviceOrientation(int defaultOrientation)
	{
		return defaultOrientation;
	}

	/// <summary>
	/// Any text that SwapAvatarInfoVO.CreateFromText turns into a non-null object counts as a
	/// doctor code.
	/// </summary>
	public static bool IsDoctorCode(string code)
	{
		SwapAvatarInfoVO swapAvatarInfoVO = SwapAvatarInfoVO.CreateFromText(code);
		if (swapAvatarInfoVO != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when curVersion is strictly lower than minVersion; null or empty versions are
	/// treated as "1.0.0".
	/// </summary>
	public static bool IsVersionSmaller(string curVersion, string minVersion)
	{
		Debug.Log("compare " + curVersion + " " + minVersion);
		if (string.IsNullOrEmpty(curVersion))
		{
			curVersion = "1.0.0";
		}
		if (string.IsNullOrEmpty(minVersion))
		{
			minVersion = "1.0.0";
		}
		// Parts are compared up to the longer list, and a part missing on one side counts as 0, so
		// "1.2" and "1.2.0" are equal.
		string[] curParts = curVersion.Split('.');
		string[] minParts = minVersion.Split('.');
		int partCount = curParts.Length;
		if (partCount < minParts.Length)
		{
			partCount = minParts.Length;
		}
		for (int i = 0; i < partCount; i++)
		{
			int curPart = 0;
			int minPart = 0;
			// Only three parts are compared, and when the current major version is above 1 only
			// two: "2.0.5" vs "2.0.9" returns false, while "1.2.3" vs "1.2.4" returns true.
			if (i >= 3 || (int.Parse(curParts[0]) > 1 && i >= 2))
			{
				break;
			}
			if (i < curParts.Length)
			{
				// int.Parse throws FormatException on a non-numeric part such as "3b", and the
				// major part of curVersion is parsed on every iteration by the check above.
				curPart = int.Parse(curParts[i]);
			}
			if (i < minParts.Length)
			{
				minPart = int.Parse(minParts[i]);
			}
			if (curPart != minPart)
			{
				if (curPart < minPart)
				{
					return true;
				}
				// The first differing part decides: a higher current part stops the loop and the
				// method returns false.
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks uniformly among areas whose _inUse is false and returns that area's index in the
	/// original list, not in the filtered one.
	/// </summary>
	public static int GetRandomIdleWaittingArea(List<WaittingArea> areaList)
	{
		List<WaittingArea> list = new List<WaittingArea>();
		foreach (WaittingArea area in areaList)
		{
			if (!area._inUse)
			{
				list.Add(area);
			}
		}
		// The int overload of Random.Range excludes its upper bound, so every idle area is
		// reachable; if no area is idle the filtered list is empty and indexing it throws.
		WaittingArea item = list[UnityEngine.Random.Range(0, list.Count)];
		return areaList.IndexOf(item);
	}

	/// <summary>
	/// Resolves icon sprite, atlas, localized description and display count for a reward; atlasName
	/// stays "UIAtlas" for every listed type.
	/// </summary>
	public static void GetRewardInfo(RewardVO reward, out string iconName, out string atlasName, out string text, out int count)
	{
		// Listed types fill all outputs in the switch; any other type is resolved afterwards by
		// the reward itself through GetIcon and GetNameString.
		bool isKnownType = true;
		atlasName = "UIAtlas";
		switch (reward.m_rewardType)
		{
		case RewardType.REWARD_COIN:
			iconName = "icon_money";
			count = reward.m_count;
			text = string.Format(Localization.Get("leo_082"), reward.m_count);
			break;
		case RewardType.REWARD_BUTTER:
			iconName = "icon_butter";
			count = reward.m_count;
			text = string.Format(Localization.Get("leo_083"), reward.m_count);
			break;
		case RewardType.REWARD_GEM:
			iconName = "can";
			count = reward.m_count;
			text = string.Format(Localization.Get("leo_084"), reward.m_count);
			break;
		case RewardType.RECRUIT_TICKET:
			iconName = "ticket_zpq";
			count = reward.m_count;
			text = Localization.Get("leo_085");
			break;
		case RewardType.SHORT_SLEEP_TICKET:
			iconName = "ticket_xsq";
			count = reward.m_count;
			text = Localization.Get("leo_086");
			break;
		case RewardType.LONG_SLEEP_TICKET:
			iconName = "ticket_dsq";
			count = reward.m_count;
			text = Localization.Get("leo_087");
			break;
		case RewardType.SHORT_HARVEST_TICKET:
			iconName = "ticket_shq";
			count = reward.m_count;
			text = Localization.Get("leo_088");
			break;
		case RewardType.LONG_HARVEST_TICKET:
			iconName = "ticket_xsq";
			count = reward.m_count;
			text = Localization.Get("leo_089");
			break;
		case RewardType.EXPAND_DOCTOR_LIMIT_TICKET:
			iconName = "ticket_meq";
			count = reward.m_count;
			text = Localization.Get("leo_091");
			break;
		case RewardType.BEGGAR_TICKET:
			iconName = "ticket_qgq";
			count = reward.m_count;
			text = Localization.Get("leo_090");
			break;
		case RewardType.NO_AD:
			iconName = "icon_removeAD";
			// Unlock-style rewards report a count of 0 because they grant a feature rather than a
			// quantity.
			count = 0;
			text = Localization.Get("leo_092");
			break;
		case RewardType.UNLOCK_CHAT:
			iconName = "icon_adUp";
			count = 0;
			text = Localization.Get("leo_094");
			break;
		case RewardType.SLOT_INCREASE:
			iconName = "icon_doctor_limit";
			count = reward.m_count;
			text = string.Format(Localization.Get("leo_093"), reward.m_count);
			break;
		case RewardType.UNLOCK_SICKROOM:
		{
			iconName = "lock2";
			count = 0;
			// Needs the sickroom and sick proxies registered; m_target is read as the sickroom id,
			// and the text names the disease that sickroom treats.
			SickroomProxy sickroomProxy = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
			SickroomVO sickroomById = sickroomProxy.GetSickroomById((string)reward.m_target);
			SickProxy sickProxy = GameFacade.Instance.RetrieveProxy("proxy_sick") as SickProxy;
			SickVO sickById = sickProxy.GetSickById(sickroomById.m_sickName);
			text = string.Format(Localization.Get("text_599"), sickById.m_displayName);
			break;
		}
		case RewardType.NEW_DEAL:
			iconName = "make";
			count = 0;
			text = Localization.Get("text_600");
			break;
		case RewardType.UNLOCK_SPY:
			iconName = "lock2";
			count = 0;
			text = Localization.Get("text_601");
			break;
		case RewardType.UNLOCK_TIMELINE:
			iconName = "lock2";
			count = 0;
			text = Localization.Get("text_602");
			break;
		case RewardType.UNLOCK_URGENCY:
			iconName = "lock2";
			count = 0;
			text = Localization.Get("text_603");
			break;
		case RewardType.UNLOCK_MAP_REGION:
			iconName = "lock2";
			count = 0;
			text = Localization.Get("text_604");
			break;
		case RewardType.UPGRADE_SCANNER:
			iconName = "make";
			count = 0;
			text = Localization.Get("text_605");
			break;
		case RewardType.SPECIAL_DOCTOR:
			iconName = string.Empty;
			count = 0;
			text = string.Empty;
			break;
		case RewardType.RESET_TICKET:
			iconName = "ticket_csq";
			count = reward.m_count;
			text = Localization.Get("leo_275");
			break;
		case RewardType.RENAME_TICKET:
			iconName = "ticket_gmq";
			count = reward.m_count;
			text = Localization.Get("leo_276");
			break;
		default:
			iconName = string.Empty;
			count = 0;
			text = string.Empty;
			isKnownType = false;
			break;
		}
		// Fallback for unlisted types: the reward supplies its own icon and atlas and its count is
		// always taken from m_count.
		if (!isKnownType)
		{
			reward.GetIcon(out iconName, out atlasName);
			count = reward.m_count;
			string nameString = reward.GetNameString();
			// The name string is used as a format with the count in {0}; when it is empty the text
			// stays string.Empty from the default case.
			if (!string.IsNullOrEmpty(nameString))
			{
				text = string.Format(nameString, count);
			}
		}
	}

	/// <summary>
	/// Returns the center cell of a sickroom through its mediator, found under "mediator_sickroom_"
	/// plus the id; without that mediator it outputs 0,0 and returns false.
	/// </summary>
	public static bool CalculateSickroomPositioin(string sickroomId, out int x, out int y)
	{
		string key = "mediator_sickroom_" + sickroomId;
		if (!GameFacade.Instance.HasMediator(key))
		{
			x = 0;
			y = 0;
			return false;
		}
		SickroomMediator sickroomMediator = GameFacade.Instance.RetrieveMediator(key) as SickroomMediator;
		x = sickroomMediator.SICKROOM_CENTER_X;
		y = sickroomMediator.SICKROOM_CENTER_Y;
		return true;
	}

	/// <summary>
	/// Returns true when the player cannot pay; ProfileProxy reports 0 for enough money, and codes
	/// 1 and 2 each send their own notification with the message box info.
	/// </summary>
	public static bool CheckIfMoneyInsufficient(ProfileProxy pxProfile, Price price, MsgBoxInfo mbi)
	{
		int shortage = pxProfile.IsMoneyInsufficient(price);
		if (shortage == 0)
		{
			return false;
		}
		if (shortage == 1)
		{
			GameFacade.Instance.SendNotification("11-17", mbi);
		}
		if (shortage == 2)
		{
			// The second notification also passes the price value as a string for display.
			GameFacade.Instance.SendNotification("01-12", mbi, price._value.ToString());
		}
		// Any nonzero code other than 1 and 2 still returns true but sends no notification.
		return true;
	}

	/// <summary>
	/// Adds one free waiting area per footprint cell, x outer and y inner: m_x 3, width 2, m_y 5,
	/// height 1 adds (3,5) then (4,5).
	/// </summary>
	public static void AddWaittingAreas(List<WaittingArea> areaList, StaticItemVO siv)
	{
		for (int i = siv.m_x; i < siv.m_x + siv.m_width; i++)
		{
			for (int j = siv.m_y; j < siv.m_y + siv.m_height; j++)
			{
				areaList.Add(new WaittingArea(i, j, 0f));
			}
		}
	}

	/// <summary>
	/// Case labels mix Price.PriceType and GameEnum.Unit constants, so they must stay distinct
	/// integers; an unmatched type returns null.
	/// </summary>
	public static string GetMoneyUnitText(int type)
	{
		string result = null;
		switch (type)
		{
		case Price.PriceType.BUTTER:
			result = Localization.Get("text_307");
			break;
		case GameEnum.Unit.Coin:
			result = Localization.Get("text_305");
			break;
		case Price.PriceType.GEM:
			result = Localization.Get("text_306");
			break;
		}
		return result;
	}

	/// <summary>
	/// Coin has no unit name and yields string.Empty, while an unmatched type yields null, so
	/// callers can tell the two apart.
	/// </summary>
	public static string GetMoneyUnitName(int type)
	{
		string result = null;
		switch (type)
		{
		case Price.PriceType.BUTTER:
			result = GameDefines.BUTTER_UNIT_NAME;
			break;
		case GameEnum.Unit.Coin:
			result = string.Empty;
			break;
		case Price.PriceType.GEM:
			result = GameDefines.GEM_UNIT_NAME;
			break;
		}
		return result;
	}

	/// <summary>
	/// Clamps value into [minVal, maxVal]; the lower bound is checked first, so if minVal exceeds
	/// maxVal a low value returns minVal.
	/// </summary>
	public static float KeepRange(float value, float minVal, float maxVal)
	{
		if (value < minVal)
		{
			return minVal;
		}
		if (value > maxVal)
		{
			return maxVal;
		}
		return value;
	}

	/// <summary>
	/// Uniform pick among the arguments; an empty argument list makes the index 0 out of range.
	/// </summary>
	public static int GetRandomValue(params int[] ints)
	{
		return ints[UnityEngine.Random.Range(0, ints.Length)];
	}

	/// <summary>
	/// Fills doctorVO in place: constellation, tendency, rarity, stats, skills, name, price, coat,
	/// colors, clothing and face, in that order, since later steps read earlier fields.
	/// </summary>
	public static void CreateRandomDoctor(DoctorVO doctorVO, int defaultRare = -1, string defaultTendencyId = "", string defaultClothingGroupId = "")
	{
		DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
		SickProxy pxSick = GameFacade.Instance.RetrieveProxy("proxy_sick") as SickProxy;
		NameProxy nameProxy = GameFacade.Instance.RetrieveProxy("proxy_name") as NameProxy;
		// The constellation is chosen first because the tendency list, rarity weights and base
		// stat ranges all come from it.
		ConstellationVO randomConstellation = doctorProxy.GetRandomConstellation();
		doctorVO.m_constellation = randomConstellation.m_id;
		string tendencyId;
		if (string.IsNullOrEmpty(defaultTendencyId))
		{
			ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
			// Players flagged as cheaters only ever get a tendency from the constellation's own
			// list, never the two rare ones below.
			if (profileProxy.IsCheater())
			{
				tendencyId = randomConstellation.m_tendencyList[UnityEngine.Random.Range(0, randomConstellation.m_tendencyList.Length)];
			}
			else
			{
				// Random.value is in [0,1]: about 0.5% of rolls give Tendency19, the next 5%
				// (above 0.005 up to 0.055) give Tendency16, and the rest pick uniformly from the
				// constellation list.
				float value = UnityEngine.Random.value;
				if (value <= 0.005f)
				{
					tendencyId = "Tendency19";
				}
				else if (value <= 0.055f)
				{
					tendencyId = "Tendency16";
				}
				else
				{
					tendencyId = randomConstellation.m_tendencyList[UnityEngine.Random.Range(0, randomConstellation.m_tendencyList.Length)];
				}
			}
		}
		else
		{
			tendencyId = defaultTendencyId;
		}
		// Rarity uses the constellation's m_rareList as weights, unless a defaultRare other than
		// -1 is given.
		List<int> rareWeights = new List<int>();
		for (int i = 0; i < randomConstellation.m_rareList.Length; i++)
		{
			rareWeights.Add(randomConstellation.m_rareList[i]);
		}
		doctorVO.m_rare = ((defaultRare == -1) ? GetRandomIndexByWeights(rareWeights) : defaultRare);
		// Runs after rarity is known and before stats, so an epic doctor never keeps Tendency2 and
		// gets Tendency1's tables instead.
		if (doctorVO.m_rare == DoctorRareDegree.EPIC && tendencyId == "Tendency2")
		{
			tendencyId = "Tendency1";
		}
		doctorVO.m_tendency = tendencyId;
		TendencyVO tendencyById = doctorProxy.GetTendencyById(tendencyId);
		// Tendency19 uses fixed ceilings: 284*1 = 284 for epic and (int)(284*0.8) = 227 otherwise,
		// minus 0 to 19; a ceiling of 270 gives maturity (int)(270*0.75) = 202.
		if (tendencyId == "Tendency19")
		{
			float statScale = ((doctorVO.m_rare == DoctorRareDegree.EPIC) ? 1f : 0.8f);
			// The int Random.Range excludes its maximum, so base stats lie from the min up to one
			// below the max.
			doctorVO.m_popular = UnityEngine.Random.Range(randomConstellation.m_basePopularityMin, randomConstellation.m_basePopularityMax);
			doctorVO.m_popularSlationary = (int)(284f * statScale) - UnityEngine.Random.Range(0, 20);
			doctorVO.m_popularMaturity = (int)(doctorVO.m_popularSlationary * 0.75f);
			doctorVO.m_strength = UnityEngine.Random.Range(randomConstellation.m_baseStrengthMin, randomConstellation.m_baseStrengthMax);
			doctorVO.m_strengthSlationary = (int)(284f * statScale) - UnityEngine.Random.Range(0, 20);
			doctorVO.m_strengthMaturity = (int)(doctorVO.m_strengthSlationary * 0.75f);
			doctorVO.m_intellect = UnityEngine.Random.Range(randomConstellation.m_baseIntellectMin, randomConstellation.m_baseIntellectMax);
			doctorVO.m_intellectSlationary = (int)(284f * statScale) - UnityEngine.Random.Range(0, 20);
			doctorVO.m_intellectMaturity = (int)(doctorVO.m_intellectSlationary * 0.75f);
		}
		else if (tendencyId == "Tendency16")
		{
			// Tendency16 starts every stat at 1 and shares one ceiling for all three: 184 to 263
			// for epic, 124 to 223 otherwise.
			int slationary = 10;
			slationary = ((doctorVO.m_rare != DoctorRareDegree.EPIC) ? UnityEngine.Random.Range(124, 224) : UnityEngine.Random.Range(184, 264));
			doctorVO.m_popular = 1;
			doctorVO.m_popularSlationary = slationary;
			doctorVO.m_popularMaturity = (int)(doctorVO.m_popularSlationary * 0.75f);
			doctorVO.m_strength = 1;
			doctorVO.m_strengthSlationary = slationary;
			doctorVO.m_strengthMaturity = (int)(doctorVO.m_strengthSlationary * 0.75f);
			doctorVO.m_intellect = 1;
			doctorVO.m_intellectSlationary = slationary;
			doctorVO.m_intellectMaturity = (int)(doctorVO.m_intellectSlationary * 0.75f);
		}
		else
		{
			// Other tendencies read per-rarity tables indexed by m_rare, scaled by
			// PropertyMultiple and by a random factor of 0.8 to 1 for maturity and 0.9 to 1 for
			// the ceiling, then rounded.
			doctorVO.m_popular = UnityEngine.Random.Range(randomConstellation.m_basePopularityMin, randomConstellation.m_basePopularityMax);
			doctorVO.m_popularMaturity = Mathf.RoundToInt(tendencyById.m_popularityMaturity[doctorVO.m_rare] * doctorVO.PropertyMultiple * UnityEngine.Random.Range(0.8f, 1f));
			doctorVO.m_popularSlationary = Mathf.RoundToInt(tendencyById.m_popularitySlationary[doctorVO.m_rare] * doctorVO.PropertyMultiple * UnityEngine.Random.Range(0.9f, 1f));
			doctorVO.m_strength = UnityEngine.Random.Range(randomConstellation.m_baseStrengthMin, randomConstellation.m_baseStrengthMax);
			doctorVO.m_strengthMaturity = Mathf.RoundToInt(tendencyById.m_strengthMaturity[doctorVO.m_rare] * doctorVO.PropertyMultiple * UnityEngine.Random.Range(0.8f, 1f));
			doctorVO.m_strengthSlationary = Mathf.RoundToInt(tendencyById.m_strengthSlationary[doctorVO.m_rare] * doctorVO.PropertyMultiple * UnityEngine.Random.Range(0.9f, 1f));
			doctorVO.m_intellect = UnityEngine.Random.Range(randomConstellation.m_baseIntellectMin, randomConstellation.m_baseIntellectMax);
			doctorVO.m_intellectMaturity = Mathf.RoundToInt(tendencyById.m_intellectMaturity[doctorVO.m_rare] * doctorVO.PropertyMultiple * UnityEngine.Random.Range(0.8f, 1f));
			doctorVO.m_intellectSlationary = Mathf.RoundToInt(tendencyById.m_intellectSlationary[doctorVO.m_rare] * doctorVO.PropertyMultiple * UnityEngine.Random.Range(0.9f, 1f));
		}
		// createDoctorSickSkill branches on m_tendency and m_rare, so both must be set before this
		// call.
		createDoctorSickSkill(pxSick, doctorVO);
		doctorVO.m_firstName = nameProxy.GetRandomFirstName();
		doctorVO.m_lastName = nameProxy.GetRandomLastName();
		doctorVO.m_introduce = tendencyById.m_textIntroduce[UnityEngine.Random.Range(0, tendencyById.m_textIntroduce.Length)].GetOriginalString();
		// Hire price is the tendency's base price for the rarity plus a per-stat rate times the
		// sum of the three base stats; a normal doctor with stats 5+6+7 = 18 adds 19*18 = 342.
		doctorVO.m_hirePrice = tendencyById.m_basePrice[doctorVO.m_rare];
		int statSum = doctorVO.m_strength + doctorVO.m_intellect + doctorVO.m_popular;
		int pricePerStat = 0;
		switch (doctorVO.m_rare)
		{
		case DoctorRareDegree.FRESHMAN:
			pricePerStat = 9;
			break;
		case DoctorRareDegree.NORMAL:
			pricePerStat = 19;
			break;
		case DoctorRareDegree.SUB_HERO:
			pricePerStat = 49;
			break;
		case DoctorRareDegree.HERO:
			pricePerStat = 199;
			break;
		case DoctorRareDegree.EPIC:
			pricePerStat = 399;
			break;
		}
		doctorVO.m_hirePrice += pricePerStat * statSum;
		CatPatternVO randomCatPattern = doctorProxy.GetRandomCatPattern();
		doctorVO.m_showLightLayer = randomCatPattern.m_showLightLayer;
		doctorVO.m_showDarkLayer = randomCatPattern.m_showDarkLayer;
		doctorVO.m_showWhiteLayer = randomCatPattern.m_showWhiteLayer;
		// Dark and white patterns are picked only when their layer is shown; a hidden layer keeps
		// an empty pattern name.
		doctorVO.m_darkPattern = (randomCatPattern.m_showDarkLayer ? randomCatPattern.m_darkPatterns[UnityEngine.Random.Range(0, randomCatPattern.m_darkPatterns.Length)] : string.Empty);
		doctorVO.m_whitePattern = (randomCatPattern.m_showWhiteLayer ? randomCatPattern.m_whitePatterns[UnityEngine.Random.Range(0, randomCatPattern.m_whitePatterns.Length)] : string.Empty);
		doctorVO.m_tailPattern = randomCatPattern.m_tailPatterns[UnityEngine.Random.Range(0, randomCatPattern.m_tailPatterns.Length)];
		ColorGroupVO randomColorGroup = doctorProxy.GetRandomColorGroup();
		doctorVO.m_lightColor = randomColorGroup.m_lightColors[UnityEngine.Random.Range(0, randomColorGroup.m_lightColors.Length)];
		doctorVO.m_darkColor = randomColorGroup.m_darkColors[UnityEngine.Random.Range(0, randomColorGroup.m_darkColors.Length)];
		doctorVO.m_whiteColor = randomColorGroup.m_whiteColors[UnityEngine.Random.Range(0, randomColorGroup.m_whiteColors.Length)];
		// Tail colors are drawn only from layers the coat pattern shows, each picked
		// independently, so tail and background can match; a pattern showing no layer leaves the
		// list empty and the pick throws.
		List<string> shownColors = new List<string>();
		if (doctorVO.m_showLightLayer)
		{
			shownColors.Add(doctorVO.m_lightColor);
		}
		if (doctorVO.m_showDarkLayer)
		{
			shownColors.Add(doctorVO.m_darkColor);
		}
		if (doctorVO.m_showWhiteLayer)
		{
			shownColors.Add(doctorVO.m_whiteColor);
		}
		doctorVO.m_tailBgColor = shownColors[UnityEngine.Random.Range(0, shownColors.Count)];
		doctorVO.m_tailColor = shownColors[UnityEngine.Random.Range(0, shownColors.Count)];
		doctorVO.m_ear = randomColorGroup.m_ears[UnityEngine.Random.Range(0, randomColorGroup.m_ears.Length)];
		// A non-empty defaultClothingGroupId forces that group by id, otherwise a random group is
		// used.
		ClothingGroupVO clothingGroupVO = (string.IsNullOrEmpty(defaultClothingGroupId) ? doctorProxy.GetRandomClothingGroup() : doctorProxy.GetClothingGroupByID(defaultClothingGroupId));
		doctorVO.m_avatarBody = clothingGroupVO.m_avatarBody;
		doctorVO.m_avatarArm = clothingGroupVO.m_avatarArm;
		doctorVO.m_avatarFoot = clothingGroupVO.m_avatarFoot;
		doctorVO.m_avatarHeadOrnaments = clothingGroupVO.m_avatarHeadOrnaments;
		doctorVO.m_avatarBodyOrnaments = clothingGroupVO.m_avatarBodyOrnaments;
		doctorVO.m_face = tendencyById.m_avatars[UnityEngine.Random.Range(0, tendencyById.m_avatars.Length)];
		// Training time and stat bonuses start at zero for every new doctor.
		doctorVO.m_lastTrainingTime = 0.0;
		doctorVO.m_popularAdd = 0;
		doctorVO.m_intellectAdd = 0;
		doctorVO.m_strengthAdd = 0;
	}

	/// <summary>
	/// Rebuilds the doctor's known diseases from scratch: Tendency17 knows none, Tendency18 knows
	/// two distinct ones at specialist level, and other tendencies follow the rarity table below.
	/// </summary>
	public static void createDoctorSickSkill(SickProxy pxSick, DoctorVO doctorVO)
	{
		SickVO sickVO = null;
		doctorVO.m_sickExp = new SerializableDictionary<string, int>();
		doctorVO.m_skilledSick = new List<string>();
		if (doctorVO.m_tendency == "Tendency17")
		{
			return;
		}
		if (doctorVO.m_tendency == "Tendency18")
		{
			// Repeats random picks until two different ids are held, so it only ends when
			// GetRandomSick can return at least two different diseases.
			while (doctorVO.m_skilledSick.Count < 2)
			{
				sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
				if (!doctorVO.m_skilledSick.Contains(sickVO.m_id))
				{
					doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpSpecialist);
					doctorVO.m_skilledSick.Add(sickVO.m_id);
				}
			}
			return;
		}
		switch (doctorVO.m_rare)
		{
		// Freshmen start with no skills; normal get one familiar, sub-heroes one adept, heroes one
		// familiar plus one adept, epics one adept plus one specialist.
		case DoctorRareDegree.FRESHMAN:
			break;
		case DoctorRareDegree.NORMAL:
			sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
			doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpFamiliar);
			doctorVO.m_skilledSick.Add(sickVO.m_id);
			break;
		case DoctorRareDegree.SUB_HERO:
			sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
			doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpAdept);
			doctorVO.m_skilledSick.Add(sickVO.m_id);
			break;
		case DoctorRareDegree.HERO:
			sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
			doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpFamiliar);
			doctorVO.m_skilledSick.Add(sickVO.m_id);
			// Redraws until the second disease differs from the first; the dictionary Add would
			// throw on a duplicate id, and this needs at least two diseases to exist.
			while (true)
			{
				sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
				if (sickVO.m_id != doctorVO.m_skilledSick[0])
				{
					doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpAdept);
					doctorVO.m_skilledSick.Add(sickVO.m_id);
					break;
				}
			}
			break;
		case DoctorRareDegree.EPIC:
			sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
			doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpAdept);
			doctorVO.m_skilledSick.Add(sickVO.m_id);
			while (true)
			{
				sickVO = pxSick.GetSickById(pxSick.GetRandomSick());
				if (sickVO.m_id != doctorVO.m_skilledSick[0])
				{
					doctorVO.m_sickExp.Add(sickVO.m_id, sickVO.m_skillExpSpecialist);
					doctorVO.m_skilledSick.Add(sickVO.m_id);
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Allocates a fresh DoctorVO and fills it through the overload above.
	/// </summary>
	public static DoctorVO CreateRandomDoctor(int defaultRare = -1, string defaultTendencyId = "", string defaultClothingGroupId = "")
	{
		DoctorVO doctorVO = new DoctorVO();
		CreateRandomDoctor(doctorVO, defaultRare, defaultTendencyId, defaultClothingGroupId);
		return doctorVO;
	}

	/// <summary>
	/// Builds the tiles, walls and static items of one region under mr, records the region's
	/// extreme vertices, and returns the highest region id found anywhere on the map.
	/// </summary>
	public static int BuildRegion(TileMapVO tileMapVO, MapRegion mr, int regionId, HashSet<int> virtualItems, Dictionary<string, SimpleObjectPool> pools)
	{
		// Each extreme starts at the opposite limit so the first tile of the region replaces all
		// four; a region with no tiles keeps these sentinel values.
		mr.m_leftVertex = new Vector2(float.MaxValue, 0f);
		mr.m_rightVertex = new Vector2(float.MinValue, 0f);
		mr.m_topVertex = new Vector2(0f, float.MinValue);
		mr.m_bottomVertex = new Vector2(0f, float.MaxValue);
		Vector2 gridPos;
		Vector3 coordOnMap;
		TileVO tileVO = null;
		// Same depth offset as GetTileZ; tile depths run from 40 minus mapDepth up to -40, so
		// -mapDepth draws below every tile. A 10 by 8 map gives 17*40 + 40 = 720.
		int mapDepth = (tileMapVO.m_height + tileMapVO.m_width - 1) * 40 + 40;
		int maxRegionId = 0;
		// Three static child containers on the "Hospital" layer split tiles, walls and items so
		// each group can be handled as a whole through mr.m_tiles, m_walls and m_items.
		GameObject tilesGo = new GameObject("_tiles");
		tilesGo.transform.parent = mr.transform;
		tilesGo.layer = LayerMask.NameToLayer("Hospital");
		Transform tilesRoot = tilesGo.transform;
		tilesRoot.localPosition = Vector3.zero;
		tilesRoot.localRotation = Quaternion.identity;
		tilesRoot.localScale = Vector3.one;
		tilesGo.isStatic = true;
		GameObject wallsGo = new GameObject("_walls");
		wallsGo.transform.parent = mr.transform;
		wallsGo.layer = LayerMask.NameToLayer("Hospital");
		Transform wallsRoot = wallsGo.transform;
		wallsRoot.localPosition = Vector3.zero;
		wallsRoot.localRotation = Quaternion.identity;
		wallsRoot.localScale = Vector3.one;
		wallsGo.isStatic = true;
		GameObject itemsGo = new GameObject("_items");
		itemsGo.transform.parent = mr.transform;
		itemsGo.layer = LayerMask.NameToLayer("Hospital");
		Transform itemsRoot = itemsGo.transform;
		itemsRoot.localPosition = Vector3.zero;
		itemsRoot.localRotation = Quaternion.identity;
		itemsRoot.localScale = Vector3.one;
		itemsGo.isStatic = true;
		// Presizes the transform hierarchy buffer of the items container.
		itemsRoot.hierarchyCapacity = 221156;
		int layer = LayerMask.NameToLayer("Hospital");
		Vector3 uponOffset = new Vector3(0f, 0f, -0.1f);
		for (int i = 0; i < tileMapVO.m_width; i++)
		{
			for (int j = 0; j < tileMapVO.m_height; j++)
			{
				tileVO = tileMapVO.GetTile(i, j);
				if (tileVO == null)
				{
					continue;
				}
				// Measured over every tile before the region filter, and id 99 is excluded, so the
				// return value describes the whole map rather than this region.
				if (tileVO.m_regionID != 99 && tileVO.m_regionID > maxRegionId)
				{
					maxRegionId = tileVO.m_regionID;
				}
				if (tileVO.m_regionID != regionId)
				{
					continue;
				}
				// Half tile sizes feed the isometric projection in gridToCoordinate.
				gridToCoordinate(tileMapVO.m_tileWidth * 0.5f, tileMapVO.m_tileHeight * 0.5f, i, j, out gridPos.x, out gridPos.y);
				coordOnMap = new Vector3(gridPos.x, gridPos.y, 0f);
				if (gridPos.x > mr.m_rightVertex.x)
				{
					mr.m_rightVertex = gridPos;
				}
				if (gridPos.x < mr.m_leftVertex.x)
				{
					mr.m_leftVertex = gridPos;
				}
				if (gridPos.y > mr.m_topVertex.y)
				{
					mr.m_topVertex = gridPos;
				}
				if (gridPos.y < mr.m_bottomVertex.y)
				{
					mr.m_bottomVertex = gridPos;
				}
				int tileZ = GetTileZ(tileMapVO.m_width, tileMapVO.m_height, i, j);
				int zOrder = tileZ + 1;
				int wallMaxZ = tileZ + 40 - 1;
				TileOnGrid tileOnGrid = new TileOnGrid(tileVO);
				MapEntityVO mapEntity = tileMapVO.GetMapEntity(tileVO.m_btEntity);
				// Tiles whose base entity is the plain "BaseTile" image get no base object; only
				// other base images are drawn.
				if (mapEntity.m_imageName != "BaseTile")
				{
					tileOnGrid.m_baseTileEntity = mapEntity;
					tileOnGrid.m_baseVirtualTile = new VirtualCameraTile();
					tileOnGrid.m_baseVirtualTile.m_name = "bTile_" + i + "_" + j;
					// A base tile landing exactly on the map origin is placed at (0.1, 0.1)
					// instead.
					if (coordOnMap.x == 0f && coordOnMap.y == 0f)
					{
						tileOnGrid.m_baseVirtualTile.m_position = new Vector3(0.1f, 0.1f, 0f);
					}
					else
					{
						tileOnGrid.m_baseVirtualTile.m_position = coordOnMap;
					}
					tileOnGrid.m_baseVirtualTile.m_isStatic = true;
					tileOnGrid.m_baseVirtualTile.m_layer = layer;
					tileOnGrid.m_baseVirtualTile.m_isEnable = true;
					tileOnGrid.m_baseVirtualTile.m_needForceShow = false;
					tileOnGrid.m_baseVirtualTile.m_entity = mapEntity;
					tileOnGrid.m_baseVirtualTile.m_parent = tilesRoot;
					// Base and upper tiles share depth -mapDepth, below every wall and item, which
					// all use tile depths.
					tileOnGrid.m_baseVirtualTile.SetZOrder(-mapDepth);
					tileOnGrid.m_baseVirtualTile.m_pool = pools[VirtualCameraTile.PERFAB_NAME];
					tileOnGrid.m_baseVirtualTile.Init();
					mr.AddVirtualObject(tileOnGrid.m_baseVirtualTile);
				}
				mapEntity = tileMapVO.GetMapEntity(tileVO.m_upEntity);
				if (mapEntity != null)
				{
					tileOnGrid.m_uponTileEntity = mapEntity;
					tileOnGrid.m_uponVirtualTile = new VirtualCameraTile();
					tileOnGrid.m_uponVirtualTile.m_name = "uTile_" + i + "_" + j;
					// The upper tile sits 0.1 lower in z than the base tile at the same cell.
					tileOnGrid.m_uponVirtualTile.m_position = coordOnMap + uponOffset;
					tileOnGrid.m_uponVirtualTile.m_isStatic = true;
					tileOnGrid.m_uponVirtualTile.m_layer = layer;
					tileOnGrid.m_uponVirtualTile.m_isEnable = true;
					tileOnGrid.m_uponVirtualTile.m_needForceShow = false;
					tileOnGrid.m_uponVirtualTile.m_entity = mapEntity;
					tileOnGrid.m_uponVirtualTile.m_parent = tilesRoot;
					tileOnGrid.m_uponVirtualTile.SetZOrder(-mapDepth);
					tileOnGrid.m_uponVirtualTile.m_pool = pools[VirtualCameraTile.PERFAB_NAME];
					tileOnGrid.m_uponVirtualTile.Init();
					mr.AddVirtualObject(tileOnGrid.m_uponVirtualTile);
				}
				mr.AddTileOnGrid(tileOnGrid);
				// Tiles without walls are finished after being recorded on the region.
				if (tileVO.m_walls == null)
				{
					continue;
				}
				for (int k = 0; k < tileVO.m_walls.Count; k++)
				{
					TileWallVO tileWallVO = tileVO.m_walls[k];
					VirtualCameraWall virtualCameraWall = new VirtualCameraWall();
					virtualCameraWall.m_name = "wall_" + i + "_" + j + "_" + tileWallVO.m_type;
					virtualCameraWall.m_position = coordOnMap;
					virtualCameraWall.m_isStatic = true;
					virtualCameraWall.m_layer = layer;
					virtualCameraWall.m_isEnable = true;
					virtualCameraWall.m_needForceShow = false;
					virtualCameraWall.m_entity = tileMapVO.GetMapEntity(tileWallVO.m_entity);
					virtualCameraWall.m_wall = tileWallVO;
					virtualCameraWall.m_parent = wallsRoot;
					// Walls get a z-order window from one above the tile depth up to just below
					// the next diagonal row, 40 steps higher.
					virtualCameraWall.SetZOrder(zOrder, wallMaxZ);
					virtualCameraWall.m_pool = pools[VirtualCameraWall.PERFAB_NAME];
					virtualCameraWall.Init();
					mr.AddVirtualObject(virtualCameraWall);
				}
			}
		}
		// Replaced on every call, so items from an earlier build of this region are dropped.
		mr.m_staticItems = new List<IStaticMapItem>();
		for (int l = 0; l < tileMapVO.m_staticItems.Count; l++)
		{
			StaticItemVO staticItemVO = tileMapVO.m_staticItems[l];
			if (!staticItemVO.m_enable)
			{
				continue;
			}
			tileVO = tileMapVO.GetTile(staticItemVO.m_x, staticItemVO.m_y);
			// Region membership is decided by the tile under the item's origin cell only.
			if (tileVO.m_regionID != regionId)
			{
				continue;
			}
			// Item types listed in virtualItems are only recorded as VirtualStaticItem entries; no
			// scene object is built for them here.
			if (virtualItems.Contains(staticItemVO.m_type))
			{
				VirtualStaticItem item = new VirtualStaticItem(l, staticItemVO);
				mr.m_staticItems.Add(item);
				continue;
			}
			gridToCoordinate(tileMapVO.m_tileWidth * 0.5f, tileMapVO.m_tileHeight * 0.5f, staticItemVO.m_x, staticItemVO.m_y, out gridPos.x, out gridPos.y);
			coordOnMap = new Vector3(gridPos.x, gridPos.y, 0f);
			MapEntityVO itemEntity = tileMapVO.GetMapEntity(staticItemVO.m_entity);
			// Visible type-0 image items that belong to no room become lightweight virtual objects
			// sorted one above the tile depth from GetItemZOrder.
			if (staticItemVO.m_visible && staticItemVO.m_enable && string.IsNullOrEmpty(staticItemVO.m_roomID) && staticItemVO.m_type == 0 && itemEntity.IsImage)
			{
				VirtualCameraStaticItem virtualCameraStaticItem = new VirtualCameraStaticItem();
				virtualCameraStaticItem.m_name = "commonItem_" + itemEntity.m_imageName;
				virtualCameraStaticItem.m_position = coordOnMap;
				virtualCameraStaticItem.m_isStatic = true;
				virtualCameraStaticItem.m_layer = layer;
				virtualCameraStaticItem.m_isEnable = true;
				virtualCameraStaticItem.m_needForceShow = false;
				virtualCameraStaticItem.m_index = l;
				virtualCameraStaticItem.m_entity = itemEntity;
				virtualCameraStaticItem.m_staticItemVO = staticItemVO;
				virtualCameraStaticItem.m_parent = itemsRoot;
				virtualCameraStaticItem.SetZOrder(GetItemZOrder(tileMapVO, staticItemVO) + 1);
				virtualCameraStaticItem.m_pool = pools[VirtualCameraStaticItem.PERFAB_NAME];
				virtualCameraStaticItem.Init();
				mr.AddVirtualObject(virtualCameraStaticItem);
				continue;
			}
			string finalPrefabName;
			// Everything else becomes a real scene object, gets its z-order and region
			// registration in AddStaticItem, and is tracked on the grid through ItemOnGrid.
			StaticMapItem staticMapItem = createStaticItem(tileMapVO, staticItemVO, coordOnMap, itemsRoot, out finalPrefabName);
			staticMapItem.SetStaticItem(l, staticItemVO);
			AddStaticItem(tileMapVO, mr, staticMapItem);
			ItemOnGrid itemOnGrid = new ItemOnGrid();
			itemOnGrid.m_staticItemVO = staticItemVO;
			itemOnGrid.m_staticItem = staticMapItem;
			itemOnGrid.m_mapRegion = mr;
			itemOnGrid.m_coordOnMap = coordOnMap;
			// A negative entity index means no entity, so m_staticItemEntity is left unset.
			if (staticItemVO.m_entity >= 0)
			{
				itemOnGrid.m_staticItemEntity = tileMapVO.GetMapEntity(staticItemVO.m_entity);
			}
			mr.AddItemOnGrid(itemOnGrid);
			// Type 24 also gets a second copy built with editable garnish turned off, which uses
			// the entity's own prefab or image; it gets a z-order but is not added to the region's
			// list, and is kept as the deco item.
			if (staticItemVO.m_type == 24)
			{
				itemOnGrid.m_staticItem.gameObject.SetActive(false);
				staticMapItem = createStaticItem(tileMapVO, staticItemVO, coordOnMap, itemsRoot, out finalPrefabName, false);
				staticMapItem.SetStaticItem(l, staticItemVO);
				AddStaticItem(tileMapVO, null, staticMapItem);
				itemOnGrid.m_staticItem.gameObject.SetActive(true);
				itemOnGrid.m_decoItem = staticMapItem;
				itemOnGrid.m_decoPrefabName = finalPrefabName;
			}
		}
		mr.m_tiles = tilesGo;
		mr.m_walls = wallsGo;
		mr.m_items = itemsGo;
		return maxRegionId;
	}

	/// <summary>
	/// Builds a standalone region object that covers every cell of the region with a "grass" image
	/// tile at the lowest depth, with no walls or items; the caller owns the returned GameObject.
	/// </summary>
	public static GameObject BuildRegionPlaceholder(TileMapVO tileMapVO, int regionId, Dictionary<string, SimpleObjectPool> pools)
	{
		GameObject gameObject = new GameObject();
		MapRegion mapRegion = gameObject.AddComponent(typeof(MapRegion)) as MapRegion;
		gameObject.name = "RegionPlaceholder" + regionId;
		gameObject.layer = LayerMask.NameToLayer("Hospital");
		Transform transform = gameObject.transform;
		MapEntityVO mapEntityVO = new MapEntityVO();
		mapEntityVO.m_prefabName = null;
		mapEntityVO.m_imageName = "grass";
		mapEntityVO.m_scale = 1f;
		// Same depth offset as BuildRegion and GetTileZ, so the grass sits below any tile depth.
		int num = (tileMapVO.m_height + tileMapVO.m_width - 1) * 40 + 40;
		int layer = LayerMask.NameToLayer("Hospital");
		for (int i = 0; i < tileMapVO.m_width; i++)
		{
			for (int j = 0; j < tileMapVO.m_height; j++)
			{
				TileVO tile = tileMapVO.GetTile(i, j);
				if (tile == null || tile.m_regionID != regionId)
				{
					continue;
				}
				float x;
				float y;
				gridToCoordinate(tileMapVO.m_tileWidth * 0.5f, tileMapVO.m_tileHeight * 0.5f, i, j, out x, out y);
				int tileZ = GetTileZ(tileMapVO.m_width, tileMapVO.m_height, i, j);
				Vector3 position = new Vector3(x, y);
				TileOnGrid tileOnGrid = new TileOnGrid(tile);
				tileOnGrid.m_baseTileEntity = mapEntityVO;
				tileOnGrid.m_baseVirtualTile = new VirtualCameraTile();
				tileOnGrid.m_baseVirtualTile.m_name = "bTile_" + i + "_" + j;
				tileOnGrid.m_baseVirtualTile.m_position = position;
				tileOnGrid.m_baseVirtualTile.m_isStatic = true;
				tileOnGrid.m_baseVirtualTile.m_layer = layer;
				tileOnGrid.m_baseVirtualTile.m_isEnable = true;
				tileOnGrid.m_baseVirtualTile.m_needForceShow = false;
				tileOnGrid.m_baseVirtualTile.m_entity = mapEntityVO;
				tileOnGrid.m_baseVirtualTile.m_parent = transform;
				tileOnGrid.m_baseVirtualTile.SetZOrder(-num);
				tileOnGrid.m_baseVirtualTile.m_pool = pools[VirtualCameraTile.PERFAB_NAME];
				tileOnGrid.m_baseVirtualTile.Init();
				mapRegion.AddVirtualObject(tileOnGrid.m_baseVirtualTile);
				mapRegion.AddTileOnGrid(tileOnGrid);
			}
		}
		return gameObject;
	}

	/// <summary>
	/// Cumulative-weight pick: weights [50,30,20] total 100, and a roll of 65 lies in [50,80) so
	/// index 1 is returned; zero weights are never chosen.
	/// </summary>
	public static int GetRandomIndexByWeights(List<int> weights)
	{
		int result = 0;
		int totalWeight = 0;
		for (int i = 0; i < weights.Count; i++)
		{
			totalWeight += weights[i];
		}
		// If every weight is 0, the roll is 0 and no bucket matches, so the method returns index
		// 0.
		int roll = UnityEngine.Random.Range(0, totalWeight);
		totalWeight = 0;
		for (int j = 0; j < weights.Count; j++)
		{
			if (roll >= totalWeight && roll < totalWeight + weights[j])
			{
				result = j;
				break;
			}
			totalWeight += weights[j];
		}
		return result;
	}

	/// <summary>
	/// Hours come from TotalHours and are not wrapped at 24: 90061 seconds gives hour 25 and min 1.
	/// NaN yields zeros.
	/// </summary>
	public static void SecondToTimeFormat(float timeInSec, out int hour, out int min)
	{
		if (float.IsNaN(timeInSec))
		{
			hour = 0;
			min = 0;
			return;
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(timeInSec);
		hour = Mathf.FloorToInt((float)timeSpan.TotalHours);
		min = timeSpan.Minutes;
	}

	/// <summary>
	/// Same as the two-output overload but also returns the seconds component, 1 for 90061 seconds.
	/// </summary>
	public static void SecondToTimeFormat(float timeInSec, out int hour, out int min, out int sec)
	{
		if (float.IsNaN(timeInSec))
		{
			hour = 0;
			min = 0;
			sec = 0;
			return;
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(timeInSec);
		hour = Mathf.FloorToInt((float)timeSpan.TotalHours);
		min = timeSpan.Minutes;
		sec = timeSpan.Seconds;
	}

	/// <summary>
	/// Builds a localized duration string from the largest nonzero unit downward; NaN seconds
	/// return an empty string.
	/// </summary>
	public static string GetTimeString(float sec = 0f, int min = 0, int hour = 0, int day = 0)
	{
		if (float.IsNaN(sec))
		{
			return string.Empty;
		}
		string result = string.Empty;
		string secText = string.Empty;
		// Fractional seconds show one decimal and whole seconds none: 12.5 gives "12.5", 12.0
		// gives "12".
		if (Mathf.CeilToInt(sec) != Mathf.FloorToInt(sec))
		{
			secText = sec.ToString("F1");
		}
		else
		{
			secText = Mathf.RoundToInt(sec).ToString();
		}
		// The day formats never include seconds.
		if (day > 0)
		{
			if (hour == 0 && min == 0)
			{
				result = string.Format(Localization.Get("timeset_d"), day);
			}
			else if (hour == 0)
			{
				result = string.Format(Localization.Get("timeset_dh"), day, hour);
			}
			else
			{
				result = string.Format(Localization.Get("timeset_dhs"), day, hour, min);
			}
		}
		else if (hour > 0)
		{
			// With hours, seconds are shown whenever they are nonzero even if minutes are 0, and
			// minutes appear whenever seconds do.
			if (min == 0 && sec == 0f)
			{
				result = string.Format(Localization.Get("timeset_h"), hour);
			}
			else if (sec == 0f)
			{
				result = string.Format(Localization.Get("timeset_hm"), hour, min);
			}
			else
			{
				result = string.Format(Localization.Get("timeset_hms"), hour, min, secText);
			}
		}
		else if (min > 0)
		{
			if (sec == 0f)
			{
				result = string.Format(Localization.Get("timeset_m"), min);
			}
			else
			{
				result = string.Format(Localization.Get("timeset_ms"), min, secText);
			}
		}
		else
		{
			// With no days, hours or minutes, the seconds-only format is used even for 0.
			result = string.Format(Localization.Get("timeset_s"), secText);
		}
		return result;
	}

	/// <summary>
	/// Game times are seconds after GameDefines.STANDARD_TIME; the month and day have no leading
	/// zeros, and "/" is replaced by the current culture's date separator.
	/// </summary>
	public static string GetDateStringFromSecond(double time)
	{
		DateTime dateTime = GameDefines.STANDARD_TIME;
		dateTime = dateTime.AddSeconds(time);
		return dateTime.ToString("yyyy/M/d");
	}

	/// <summary>
	/// Sets every SpriteRenderer, or else UI2DSprite, in the hierarchy, inactive children included,
	/// to pure black or white, replacing any earlier tint and alpha.
	/// </summary>
	public static void BlackSpriteRenderGo(GameObject go, bool isBlack)
	{
		SetBlackSpriteRenderGo(go.transform, isBlack);
	}

	private static void SetBlackSpriteRenderGo(Transform trans, bool isBlack)
	{
		SpriteRenderer spriteRenderer = trans.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
		{
			spriteRenderer.color = (isBlack ? Color.black : Color.white);
		}
		else
		{
			UI2DSprite uiSprite = trans.GetComponent<UI2DSprite>();
			if (uiSprite != null)
			{
				uiSprite.color = (isBlack ? Color.black : Color.white);
			}
		}
		for (int i = 0; i < trans.childCount; i++)
		{
			SetBlackSpriteRenderGo(trans.GetChild(i), isBlack);
		}
	}

	/// <summary>
	/// Changes alpha relatively: true subtracts 0.8 and false adds it back, so calls must be
	/// paired; alpha 1 becomes 0.2 and then 1 again.
	/// </summary>
	public static void TransSpriteRenderGo(GameObject go, bool isTrans)
	{
		if (isTrans)
		{
			SetUI2DTrans(go.transform, 0.8f);
		}
		else
		{
			SetUI2DTrans(go.transform, -0.8f);
		}
	}

	private static void SetUI2DTrans(Transform tran, float ratio)
	{
		if (tran.GetComponent<UI2DSprite>() != null)
		{
			tran.GetComponent<UI2DSprite>().color -= new Color(0f, 0f, 0f, ratio);
		}
		for (int i = 0; i < tran.childCount; i++)
		{
			// Only active children are visited, so inactive branches keep their alpha and would be
			// out of step after a later reverse call.
			if (tran.GetChild(i).gameObject.activeSelf)
			{
				SetUI2DTrans(tran.GetChild(i), ratio);
			}
		}
	}

	/// <summary>
	/// Compares calendar dates of the game time and the device's local clock, with no time zone
	/// conversion in this method.
	/// </summary>
	public static bool IsToday(double time)
	{
		DateTime dateTime = GameDefines.STANDARD_TIME.AddSeconds(time);
		DateTime now = DateTime.Now;
		return dateTime.Date == now.Date;
	}

	public static bool IsCutscenePlayed()
	{
		// The flag is read from and written to ObscuredPrefs under "cutscene_played"; it defaults
		// to false when never set.
		return ObscuredPrefs.GetBool("cutscene_played", false);
	}

	public static void SetCutsceneFlag(bool played = true)
	{
		ObscuredPrefs.SetBool("cutscene_played", played);
		// Saves immediately so the flag persists even if the app quits right after.
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Draw depth of a cell: each step in +y adds 40 and each step in +x subtracts 40. On a 10 by 8
	/// map (offset 720), cell (0,0) gives -320, (9,0) gives -680 and (0,7) gives -40.
	/// </summary>
	public static int GetTileZ(int mapWid, int mapHei, int x, int y)
	{
		int num = (mapHei + mapWid - 1) * 40 + 40;
		return (mapWid - x + y) * 40 - num;
	}

	/// <summary>
	/// Chooses a prefab for a static item, instantiates it under transform at coordOnMap, applies
	/// image settings, and reports the prefab name the caller stores for the deco copy.
	/// </summary>
	protected static StaticMapItem createStaticItem(TileMapVO tileMapVO, StaticItemVO itemVO, Vector3 coordOnMap, Transform transform, out string finalPrefabName, bool enableEditableGarnish = true)
	{
		StaticMapItem staticMapItem = null;
		string prefabPath = null;
		MapEntityVO mapEntityVO = null;
		string name = "staticItem";
		bool isImage = false;
		// Types 24 and 31 use building or statue prefabs only while enableEditableGarnish is true;
		// with it false they go through the entity path below.
		if (enableEditableGarnish && (itemVO.m_type == 24 || itemVO.m_type == 31))
		{
			if (itemVO.m_type == 31)
			{
				prefabPath = "Prefabs/StaticItem/BuildingStatue";
				name = "commonItem_Statue";
			}
			else if (itemVO.m_width == 1 && itemVO.m_height == 1)
			{
				prefabPath = "Prefabs/StaticItem/Building1x1";
				name = "commonItem_Building1x1";
			}
			else if (itemVO.m_width == 2 && itemVO.m_height == 2)
			{
				prefabPath = "Prefabs/StaticItem/Building2x2";
				name = "commonItem_Building2x2";
			}
			else if (itemVO.m_width == 5 && itemVO.m_height == 5)
			{
				prefabPath = "Prefabs/StaticItem/Building5x5";
				name = "commonItem_Building5x5";
			}
			else
			{
				// Only 1x1, 2x2 and 5x5 footprints have building prefabs; other sizes are reported
				// through Debug.LogException.
				Debug.LogException(new Exception("StaticItem error ! no this size of editable garnish x=" + itemVO.m_x + " y=" + itemVO.m_y));
			}
			// finalPrefabName holds the full resource path for buildings, "NULL" for image or
			// empty items, and the bare prefab name for prefab entities.
			finalPrefabName = prefabPath;
		}
		else if (itemVO.m_entity < 0)
		{
			prefabPath = "Prefabs/StaticItem/CommonMapItem";
			name = "emptyItem";
			finalPrefabName = "NULL";
		}
		else
		{
			mapEntityVO = tileMapVO.GetMapEntity(itemVO.m_entity);
			if (mapEntityVO.IsImage)
			{
				prefabPath = "Prefabs/StaticItem/CommonMapItem";
				name = "commonItem_" + mapEntityVO.m_imageName;
				finalPrefabName = "NULL";
			}
			else
			{
				prefabPath = "Prefabs/StaticItem/" + mapEntityVO.m_prefabName;
				name = mapEntityVO.m_prefabName;
				finalPrefabName = mapEntityVO.m_prefabName;
			}
			isImage = mapEntityVO.IsImage;
		}
		UnityEngine.Object original = ResourceCache.Load<UnityEngine.Object>(prefabPath);
		GameObject gameObject;
		// Type 24 items come from the shared object pool whichever prefab was chosen; all others
		// are instantiated directly.
		if (itemVO.m_type == 24)
		{
			gameObject = ObjectPool.SharedInstance.CreateGO(prefabPath, "Hospital", transform);
		}
		else
		{
			gameObject = UnityEngine.Object.Instantiate(original, transform) as GameObject;
		}
		// Scale is copied from the prefab asset, and z is kept from the new instance's own local
		// position while x and y come from the map coordinate.
		Vector3 localScale = (original as GameObject).transform.localScale;
		gameObject.transform.localScale = localScale;
		coordOnMap.z = gameObject.transform.localPosition.z;
		gameObject.transform.localPosition = coordOnMap;
		gameObject.name = name;
		staticMapItem = gameObject.GetComponent<StaticMapItem>();
		if (isImage)
		{
			staticMapItem.SetImage(mapEntityVO.m_imageName);
			staticMapItem.SetOffset(mapEntityVO.m_offsetX, mapEntityVO.m_offsetY);
			staticMapItem.SetScale(mapEntityVO.m_scale);
		}
		gameObject.SetActive(itemVO.m_visible);
		// Only objects without an Animator found below them are marked static.
		if (gameObject.GetComponentInChildren<Animator>() == null)
		{
			gameObject.isStatic = true;
		}
		return staticMapItem;
	}

	/// <summary>
	/// Anchors the draw depth on the cell that best represents the item's front: square items use
	/// their origin, wider items shift x by floor((W-H)/2) and taller ones shift y by
	/// ceil((H-W)/2). Width 3 and height 1 shift x by 1; width 1 and height 4 shift y by 2.
	/// </summary>
	public static void AddStaticItem(TileMapVO tileMapVO, MapRegion mr, StaticMapItem item)
	{
		int zOrder = 0;
		if (item.WIDTH == item.HEIGHT)
		{
			zOrder = GetTileZ(tileMapVO.m_width, tileMapVO.m_height, item.GRID_X, item.GRID_Y);
		}
		else if (item.WIDTH > item.HEIGHT)
		{
			zOrder = GetTileZ(tileMapVO.m_width, tileMapVO.m_height, item.GRID_X + Mathf.FloorToInt((item.WIDTH - item.HEIGHT) / 2f), item.GRID_Y);
		}
		else
		{
			zOrder = GetTileZ(tileMapVO.m_width, tileMapVO.m_height, item.GRID_X, item.GRID_Y + Mathf.CeilToInt((item.HEIGHT - item.WIDTH) / 2f));
		}
		// One above the anchor tile depth, so the item draws over that tile.
		item.SetZOrder(zOrder + 1);
		// A null region only sets the z-order, as for the type 24 deco copy in BuildRegion.
		if (mr != null)
		{
			mr.m_staticItems.Add(item);
		}
	}

	/// <summary>
	/// Same anchor rule as AddStaticItem, computed from the VO for virtual items that have no
	/// StaticMapItem; both must stay in step.
	/// </summary>
	private static int GetItemZOrder(TileMapVO tileMapVO, StaticItemVO item)
	{
		if (item.m_width == item.m_height)
		{
			return GetTileZ(tileMapVO.m_width, tileMapVO.m_height, item.m_x, item.m_y);
		}
		if (item.m_width > item.m_height)
		{
			return GetTileZ(tileMapVO.m_width, tileMapVO.m_height, item.m_x + Mathf.FloorToInt((item.m_width - item.m_height) / 2f), item.m_y);
		}
		return GetTileZ(tileMapVO.m_width, tileMapVO.m_height, item.m_x, item.m_y + Mathf.CeilToInt((item.m_height - item.m_width) / 2f));
	}

	/// <summary>
	/// Instantiates a wall prefab, using "CommonWall" for image walls and the entity's prefab
	/// otherwise.
	/// </summary>
	protected static Wall createMapWall(TileMapVO tileMapVO, TileWallVO wallVO, Vector3 coordOnMap, Transform transform)
	{
		Wall wall = null;
		MapEntityVO mapEntity = tileMapVO.GetMapEntity(wallVO.m_entity);
		string prefabName = "CommonWall";
		if (!mapEntity.IsImage)
		{
			prefabName = mapEntity.m_prefabName;
		}
		string text = "Prefabs/Wall/" + prefabName;
		UnityEngine.Object original = ResourceCache.Load<UnityEngine.Object>(text);
		GameObject gameObject = UnityEngine.Object.Instantiate(original, transform) as GameObject;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = coordOnMap;
		wall = gameObject.GetComponent<Wall>();
		if (mapEntity.IsImage)
		{
			wall.SetImage(mapEntity.m_realImageName);
			wall.SetOffset(mapEntity.m_offsetX, mapEntity.m_offsetY);
			// Mirrored walls keep a positive scale; the others have their x scale negated.
			if (wallVO.IsMirror)
			{
				wall.SetScale(Vector3.one * mapEntity.m_scale);
			}
			else
			{
				wall.SetScale(new Vector3(-1f, 1f, 1f) * mapEntity.m_scale);
			}
		}
		gameObject.isStatic = true;
		return wall;
	}

	/// <summary>
	/// Tile counterpart of createMapWall: image entities use "CommonTile" with the image set, and
	/// the whole object is scaled by the entity scale.
	/// </summary>
	protected static Tile createMapTile(MapEntityVO mev, Vector3 coordOnMap, Transform transform, bool bottom)
	{
		Tile tile = null;
		string path;
		if (!mev.IsImage)
		{
			path = "Prefabs/Tile/" + mev.m_prefabName;
		}
		else
		{
			path = "Prefabs/Tile/CommonTile";
		}
		UnityEngine.Object original = ResourceCache.Load<UnityEngine.Object>(path);
		GameObject gameObject = UnityEngine.Object.Instantiate(original, transform) as GameObject;
		gameObject.transform.localScale = Vector3.one * mev.m_scale;
		gameObject.transform.localPosition = coordOnMap;
		tile = gameObject.GetComponent<Tile>();
		if (mev.IsImage)
		{
			tile.SetImage(mev.m_imageName);
		}
		gameObject.isStatic = true;
		return tile;
	}

	/// <summary>
	/// Isometric projection: with half sizes 50 and 25, cell (2,1) maps to x = 3*50 = 150 and y =
	/// 1*25 = 25; +x moves up-right and +y moves down-right.
	/// </summary>
	protected static void gridToCoordinate(float hw, float hh, int gridX, int gridY, out float x, out float y)
	{
		x = (gridX + gridY) * hw;
		y = (gridX - gridY) * hh;
	}

	/// <summary>
	/// Calls SetActive only when the active state actually changes.
	/// </summary>
	public static void SetEnable(GameObject obj, bool enable)
	{
		if (obj.activeSelf != enable)
		{
			obj.SetActive(enable);
		}
	}

	public static void SetEnable(Transform trans, bool enable)
	{
		if (trans.gameObject.activeSelf != enable)
		{
			trans.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Reads a TextAsset from resources, optionally BZip2-decompresses it, decodes it as UTF-8 and
	/// parses it as T; a missing asset fails when its bytes are read.
	/// </summary>
	public static T DeserializeJsonFile<T>(string path, bool decompress = false)
	{
		TextAsset textAsset = ResourceCache.Load<TextAsset>(path);
		byte[] bytes = textAsset.bytes;
		byte[] data = ((!decompress) ? bytes : BZip2CompressTool.Decompress(bytes));
		string json = System.Text.Encoding.UTF8.GetString(data);
		return JsonTool.Deserialize<T>(json);
	}
}
