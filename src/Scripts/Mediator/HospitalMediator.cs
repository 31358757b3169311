/*
 * Builds the hospital map the first time 01-03 arrives, then routes the facade's notifications to
 * camera moves, zoom, drag inertia, tile-map edit mode and a set of temporary map characters.
 * Until m_isShow is set, every notification except 01-03 is dropped, so initialHospital must run
 * before any other handler; it registers the sickroom and reception mediators before
 * connectStaticItems looks them up. connectStaticItems reads each static item's type and either
 * attaches a click callback or feeds its grid cell to a proxy as a spot, entry, exit or path
 * point. A tick counter on 01-05 drives the periodic refresh of the spy dog, trouble, seasonal
 * characters, fish trees and pill patients. m_isLiteMode and m_dragSpeed are shared by the zoom,
 * mask, drag and inertia paths.
 */
using PureMVC.Patterns;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// As an IMapHook it is added to the map in initialHospital, so onAddMoveableItem and
/// onRemoveMoveableItem run for items the map adds or removes after that point.
/// </summary>
public class HospitalMediator : BaseMediator, IMapHook
{
	/// <summary>
	/// Fetched in OnRegister; every scene, camera and map access in this class goes through it.
	/// </summary>
	protected HospitalScene m_hospital;

	/// <summary>
	/// Set by the type 18 static item in connectStaticItems; refreshBeggar uses it with no null
	/// check, so that item must be in a connected region before the first tick refresh.
	/// </summary>
	protected GameObject m_beggar;

	/// <summary>
	/// Each of these five fields holds the item while it is on the map and is null otherwise; the
	/// refresh methods only spawn a new one while the field is null.
	/// </summary>
	protected StaticMapItem m_spyDog;

	protected StaticMapItem m_wuKong;

	protected StaticMapItem m_changE;

	protected StaticMapItem m_trouble;

	protected StaticMapItem m_christmasSock;

	/// <summary>
	/// Set from the type 21 item; initialHospital calls refreshMissionLights right after connecting
	/// regions, so that item must be in the starting regions.
	/// </summary>
	protected MissionLights m_missionLights;

	protected JobfairEntry m_jobFairEntry;

	protected GameObject m_giftPackEntry;

	/// <summary>
	/// Highest map region already connected; -1 until initialHospital, then raised by
	/// expandHospital.
	/// </summary>
	protected int m_curRegion;

	/// <summary>
	/// Current patient detail level; changed through setPatientLOD and copied onto each patient the
	/// map adds later by onAddMoveableItem.
	/// </summary>
	protected bool m_isLiteMode;

	/// <summary>
	/// Cleared on every hit and set only when a hit finishes the trouble, so stopBeat can skip the
	/// disappointment sound after a kill.
	/// </summary>
	private bool m_troubleKilled = false;

	protected bool m_hudUIShow = true;

	public HospitalMediator(GameObject viewComponent) : base("mediator_hospital", viewComponent)
	{
		this.m_viewObject = viewComponent;
	}

	/// <summary>
	/// Every name listed here has a case in HandleNotification except 01-03, which is acted on only
	/// before the scene is shown. 02-05 and 05-11 are also sent by this class, so those sends come
	/// back to this handler.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>
		{
			"10-04",
			"02-02",
			"01-05",
			"01-04",
			"02-03",
			"02-04",
			"02-05",
			"02-07",
			"02-09",
			"02-08",
			"02-11",
			"02-10",
			"01-03",
			"22-02",
			"22-03",
			"22-05",
			"02-12",
			"02-13",
			"02-14",
			"06-23",
			"06-24",
			"05-11",
			"05-14",
			"05-09",
			"21-01",
			"21-02",
			"21-03",
			"10-16",
			"01-18"
		};
	}

	public override void HandleNotification(PureMVC.Interfaces.INotification notification)
	{
		string name = notification.Name;
		// Before the scene is shown only 01-03 is acted on; all other notifications are dropped
		// silently.
		if (!this.m_isShow)
		{
			if (name == "01-03")
			{
				this.m_viewObject.SetActive(true);
				// The localized text for 17-04 is not sent directly; it is wrapped in a
				// DelayActionInfo with 0.05 and sent as 01-07.
				this.SendNotification("01-07", new DelayActionInfo(delegate()
				{
					this.SendNotification("17-04", null, Localization.Get("text_168", null));
				}, 0.05f), null);
				// Must run before 09-26 so the tile map and static items exist when that
				// notification is handled.
				this.initialHospital();
				try
				{
					this.SendNotification("09-26", null, null);
				}
				catch (System.Exception e)
				{
					// If 09-26 throws, m_isShow stays false, so the next 01-03 runs
					// initialHospital again.
					Debug.LogException(new System.Exception("刷新一下地图错误", e));
					return;
				}
				this.m_isShow = true;
			}
			return;
		}
		switch (name)
		{
		case "02-02":
			this.moveToSickroom(notification.Type, false);
			break;
		case "10-04":
			this.expandHospital(true);
			break;
		case "01-05":
			// Every 01-05 updates the profile time, but the other systems are refreshed only when
			// the tick counter runs out.
			this.m_pxProfile.UpdateTime();
			this.RefreshOtherSystemStatues();
			break;
		case "02-12":
			this.m_pxProfile.PROFILE_VO.m_showDoctorStarFlag = false;
			// The flag is cleared both in the saved profile and on the bulletin board object, so
			// it stays hidden after a reload.
			this.m_pxHospital.GetStaticItem(22).GetComponent<BulletinBoard>().m_doctorStarFlag.SetActive(false);
			break;
		case "02-03":
			// Body must be a boxed float and Type must parse as "true" or "false"; any other Type
			// makes bool.Parse throw.
			this.scaleMap((float)notification.Body, bool.Parse(notification.Type));
			break;
		case "02-04":
			this.focusOnSickroom(this.m_pxSickroom.GetSickroomById(notification.Type));
			break;
		case "02-05":
			// Only leaves mode 2, which focusOnSickroom sets; other modes are left as they are.
			if (this.m_pxHospital.MAP_MODE == 2)
			{
				this.m_pxHospital.MAP_MODE = 0;
			}
			break;
		case "02-08":
			// 02-07, 02-08, 02-09 and 02-11 follow the same pattern: only in mode 0 or 2, first
			// leave mode 2, move the camera to the static item of the given type, then send the
			// screen notification through a 0.2 DelayActionInfo. In modes 1 and 3 nothing happens.
			if (this.m_pxHospital.MAP_MODE == 2 || this.m_pxHospital.MAP_MODE == 0)
			{
				if (this.m_pxHospital.MAP_MODE == 2)
				{
					// The facade hands this 02-05 straight back to this handler, so MAP_MODE is
					// already 0 before the camera moves.
					this.SendNotification("02-05", null, null);
				}
				WaittingArea position = this.m_pxHospital.GetStaticItemPosition(7);
				this.m_hospital.MoveToGrid(position, false);
				this.SendNotification("01-07", new DelayActionInfo(delegate()
				{
					this.SendNotification("11-01", null, null);
				}, 0.2f), null);
			}
			break;
		case "02-07":
			if (this.m_pxHospital.MAP_MODE == 2 || this.m_pxHospital.MAP_MODE == 0)
			{
				if (this.m_pxHospital.MAP_MODE == 2)
				{
					this.SendNotification("02-05", null, null);
				}
				WaittingArea bossRoomPosition = this.m_pxHospital.GetStaticItemPosition(15);
				this.m_hospital.MoveToGrid(bossRoomPosition, false);
				this.SendNotification("01-07", new DelayActionInfo(delegate()
				{
					this.SendNotification("11-15", null, null);
				}, 0.2f), null);
			}
			break;
		case "02-09":
			if (this.m_pxHospital.MAP_MODE == 2 || this.m_pxHospital.MAP_MODE == 0)
			{
				if (this.m_pxHospital.MAP_MODE == 2)
				{
					this.SendNotification("02-05", null, null);
				}
				WaittingArea jobFairPosition = this.m_pxHospital.GetStaticItemPosition(10);
				this.m_hospital.MoveToGrid(jobFairPosition, false);
				this.SendNotification("01-07", new DelayActionInfo(delegate()
				{
					// The lambda captures the notification, so the tab string passed in Type, such
					// as "[TabRecruit]" from the type 10 callback, is forwarded unchanged.
					this.SendNotification("11-11", null, notification.Type);
				}, 0.2f), null);
			}
			break;
		case "02-10":
		{
			// Body must be a WaittingArea; any other body reaches MoveToGrid as null.
			WaittingArea target = notification.Body as WaittingArea;
			this.m_hospital.MoveToGrid(target, false);
			break;
		}
		case "21-01":
			this.onDoubleTap();
			break;
		case "21-02":
			this.onPinch(notification.Body as PinchGesture);
			break;
		case "21-03":
			this.onDrag(notification.Body as GestureVO);
			break;
		case "01-04":
			this.onProcessInertia();
			break;
		case "10-16":
			// Reads the popup state at the moment of the notification rather than any value sent
			// in the body.
			this.onMaskChanged(this.m_pxBridge.HAS_POPUP_UI);
			break;
		case "02-11":
			if (this.m_pxHospital.MAP_MODE == 2 || this.m_pxHospital.MAP_MODE == 0)
			{
				if (this.m_pxHospital.MAP_MODE == 2)
				{
					this.SendNotification("02-05", null, null);
				}
				WaittingArea missionBoardPosition = this.m_pxHospital.GetStaticItemPosition(21);
				this.m_hospital.MoveToGrid(missionBoardPosition, false);
				this.SendNotification("01-07", new DelayActionInfo(delegate()
				{
					this.SendNotification("11-66", null, null);
				}, 0.2f), null);
			}
			break;
		case "22-05":
		case "22-03":
		case "22-02":
			// All three mission notifications refresh both the hire hint on the job fair entry and
			// the three mission lights.
			this.m_jobFairEntry.ShowHireHint(this.m_pxMission.IsInHireHintMode());
			this.refreshMissionLights();
			break;
		case "02-13":
			// Entering edit mode: leave mode 2 first so its exit is handled, then switch to mode
			// 3, which the click callbacks and pinch code test for.
			if (this.m_pxHospital.MAP_MODE == 2)
			{
				this.SendNotification("02-05", null, null);
			}
			this.m_pxHospital.MAP_MODE = 3;
			this.SendNotification("11-99", null, "HudUI");
			if (this.m_listDragShop.Count > 0)
			{
				// DragShop colliders are turned off while editing so they stop taking taps; 02-14
				// turns them back on.
				foreach (DragShop dragShop in this.m_listDragShop)
				{
					Collider2D collider = dragShop.GetComponent<Collider2D>();
					collider.enabled = false;
				}
			}
			// Type is passed through to the tile map's edit mode untouched.
			this.m_pxHospital.TILE_MAP.EnableEditMode(true, notification.Type);
			break;
		case "02-14":
			// Exit is ignored unless edit mode is active, so a stray 02-14 cannot reset another
			// mode to 0.
			if (this.m_pxHospital.MAP_MODE == 3)
			{
				this.m_pxHospital.MAP_MODE = 0;
				this.SendNotification("11-98", null, "HudUI");
				if (this.m_listDragShop.Count > 0)
				{
					foreach (DragShop dragShop2 in this.m_listDragShop)
					{
						Collider2D collider = dragShop2.GetComponent<Collider2D>();
						collider.enabled = true;
					}
				}
				this.m_pxHospital.TILE_MAP.EnableEditMode(false, null);
			}
			break;
		case "06-23":
			this.refreshTrouble();
			break;
		case "06-24":
			this.onKillTrouble(false);
			break;
		case "01-18":
		{
			// The billboard is looked up by object name each time rather than through the static
			// item list.
			GameObject obj = GameObject.Find("Billboard");
			RandomBillboard billboard = obj.GetComponent<RandomBillboard>();
			billboard.InitBillBoard();
			billboard.DoRandom();
			break;
		}
		case "05-11":
		{
			// A null body, as sent by refreshPillPatient, makes the proxy generate a new patient
			// for the current profile time.
			PillPatientStatueVO pillPatientStatueVO = notification.Body as PillPatientStatueVO;
			if (pillPatientStatueVO == null)
			{
				pillPatientStatueVO = this.m_pxPill.GeneratePillPatient(this.m_pxProfile.PROFILE_VO.m_time);
			}
			this.AddPillPatient(pillPatientStatueVO);
			break;
		}
		case "05-14":
		{
			string patientId = notification.Body as string;
			// Null or empty ids are ignored rather than searched for.
			if (!string.IsNullOrEmpty(patientId))
			{
				this.RemovePillPatient(patientId);
			}
			break;
		}
		case "05-09":
			this.refreshPillPatient();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// m_tickCount starts at 5, so the first refresh happens on the fifth 01-05 after the scene is
	/// shown, and every tenth one after that, because the counter is reset to 10.
	/// </summary>
	private void RefreshOtherSystemStatues()
	{
		this.m_tickCount--;
		if (this.m_tickCount <= 0)
		{
			this.refreshBeggar();
			this.refreshSpyDog();
			this.refreshWuKong();
			this.refreshChangE();
			this.refreshMedicalTruble();
			this.refreshChristmasSock();
			this.refreshFishTree();
			this.refreshPillPatient();
			this.m_tickCount = 10;
		}
	}

	/// <summary>
	/// Only fetches the scene component and initializes state; building the map waits for 01-03 in
	/// HandleNotification.
	/// </summary>
	public override void OnRegister()
	{
		this.m_hospital = this.m_viewObject.GetComponent<HospitalScene>();
		this.m_isShow = false;
		this.initProxy(new string[]
		{
			"proxy_sickroom",
			"proxy_map_region",
			"proxy_profile",
			"proxy_hospital",
			"proxy_gift_pack",
			"proxy_wukong",
			"proxy_deal",
			"proxy_spy",
			"proxy_bridge",
			"proxy_notification",
			"proxy_save_data",
			"proxy_mission",
			"proxy_trouble",
			"proxy_timeline",
			"proxy_change",
			"proxy_eastworld_mission",
			"proxy_christmas_sock",
			"proxy_pill",
			"proxy_patient"
		});
		// -1 marks that no region is connected yet.
		this.m_curRegion = -1;
	}

	public void onAddMoveableItem(MoveableItem mi)
	{
		// Gives a patient that joins the map after a zoom change the current detail level, which
		// setPatientLOD could not reach because it only walks items already on the map.
		if (mi is Patient)
		{
			(mi as Patient).LITE_MODE = this.m_isLiteMode;
		}
	}

	public void onRemoveMoveableItem(MoveableItem mi)
	{
	}

	/// <summary>
	/// Connects every static item in the regions from startRegionIndex to endRegionIndex inclusive.
	/// Items with a room id go to that room's SickroomMediator, which must already be registered.
	/// The item type then decides whether it becomes a click target, a waiting area, a spot for a
	/// proxy or a path point. Click targets are registered with the hospital proxy once the switch
	/// finishes. staticMapItem and mapRegion are declared inside the loops, so each callback
	/// captures its own item and region.
	/// </summary>
	protected void connectStaticItems(int startRegionIndex, int endRegionIndex)
	{
		for (int i = startRegionIndex; i <= endRegionIndex; i++)
		{
			MapRegion mapRegion = this.m_hospital.m_map.m_mapRegions[i];
			for (int j = 0; j < mapRegion.m_staticItems.Count; j++)
			{
				IStaticMapItem staticMapItem = mapRegion.m_staticItems[j];
				if (!string.IsNullOrEmpty(staticMapItem.STATIC_ITEM_VO.m_roomID))
				{
					SickroomMediator sickroomMediator = Facade.RetrieveMediator("mediator_sickroom_" + staticMapItem.STATIC_ITEM_VO.m_roomID) as SickroomMediator;
					sickroomMediator.AddStaticItem(staticMapItem);
				}
				// Set only by the types that get a click callback or other per-item view setup;
				// spot, entry, exit and path types are not added to the hospital proxy.
				bool registerWithHospital = false;
				switch (staticMapItem.STATIC_ITEM_VO.m_type)
				{
				case 1:
					GameUtils.AddWaittingAreas(this.m_pxHospital.ENTRIES, staticMapItem.STATIC_ITEM_VO);
					break;
				case 2:
				{
					Door door = staticMapItem.GO.GetComponent<Door>();
					door.STATIC_ITEM_REF = staticMapItem.STATIC_ITEM_VO;
					this.installDoor(staticMapItem, door);
					break;
				}
				case 7:
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						AudioMgr.SharedInstance.PlayButtonClickSE();
						if (!this.m_pxBridge.HAS_POPUP_UI && !this.m_pxBridge.IN_TUTORIAL)
						{
							this.SendNotification("02-08", null, null);
						}
					};
					registerWithHospital = true;
					break;
				case 8:
				{
					ReceptionMediator receptionMediator = Facade.RetrieveMediator("mediator_reception") as ReceptionMediator;
					receptionMediator.AddReceptionArea(staticMapItem);
					break;
				}
				case 10:
					this.m_jobFairEntry = staticMapItem.GO.GetComponent<JobfairEntry>();
					this.m_jobFairEntry.ShowHireHint(this.m_pxMission.IsInHireHintMode());
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						AudioMgr.SharedInstance.PlayButtonClickSE();
						if (!this.m_pxBridge.HAS_POPUP_UI && !this.m_pxBridge.IN_TUTORIAL)
						{
							this.SendNotification("02-09", null, "[TabRecruit]");
						}
					};
					registerWithHospital = true;
					break;
				case 15:
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						AudioMgr.SharedInstance.PlayButtonClickSE();
						if (!this.m_pxBridge.HAS_POPUP_UI && !this.m_pxBridge.IN_TUTORIAL)
						{
							this.SendNotification("02-07", null, null);
						}
					};
					registerWithHospital = true;
					break;
				case 17:
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						if (this.m_pxHospital.MAP_MODE == 3)
						{
							return;
						}
						AudioMgr.SharedInstance.PlayButtonClickSE();
						if (!this.m_pxBridge.HAS_POPUP_UI && !this.m_pxBridge.IN_TUTORIAL)
						{
							this.SendNotification("11-34", null, "TabShop");
						}
					};
					registerWithHospital = true;
					break;
				case 25:
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						if (this.m_pxHospital.MAP_MODE != 3)
						{
							BillboardType billboardType = staticMapItem.GO.GetComponent<RandomBillboard>().GetBillboardType();
							this.SendNotification("09-23", billboardType, null);
						}
					};
					registerWithHospital = true;
					break;
				case 26:
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						if (this.m_pxHospital.MAP_MODE != 3)
						{
							this.SendNotification("11-94", null, null);
						}
					};
					registerWithHospital = true;
					break;
				case 18:
					this.m_beggar = staticMapItem.GO;
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						if (this.m_pxHospital.MAP_MODE == 3)
						{
							return;
						}
						AudioMgr.SharedInstance.PlayButtonClickSE();
						if (this.m_pxDeal.IsBeggarAppear())
						{
							this.SendNotification("11-38", null, null);
						}
						else
						{
							this.SendNotification("11-52", null, null);
						}
					};
					registerWithHospital = true;
					break;
				case 19:
				{
					// One WaittingArea instance is handed to all four spawn proxies, so the spy
					// dog, Wu Kong, Chang'e and the Christmas sock draw from the same cells.
					WaittingArea spot = new WaittingArea(staticMapItem.GRID_X, staticMapItem.GRID_Y, 0f);
					this.m_pxSpy.AddSpot(spot);
					this.m_pxWuKong.AddSpot(spot);
					this.m_pxChangE.AddSpot(spot);
					this.m_pxChristmasSock.AddSpot(spot);
					break;
				}
				case 20:
					this.m_giftPackEntry = staticMapItem.GO;
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						if (this.m_pxHospital.MAP_MODE == 3)
						{
							return;
						}
						AudioMgr.SharedInstance.PlayButtonClickSE();
						if (!this.m_pxBridge.HAS_POPUP_UI && !this.m_pxBridge.IN_TUTORIAL)
						{
							this.m_pxGiftPack.SHOW_GIFT_PACK_BUTTON = false;
							this.SendNotification("10-18", null, null);
							this.SendNotification("11-54", null, null);
						}
					};
					registerWithHospital = true;
					// The entry is always wired, but it is shown only when the channel allows gift
					// packs.
					this.m_giftPackEntry.SetActive(GameChannelMgr.SharedInstance.AllowGiftpack);
					break;
				case 21:
					this.m_missionLights = staticMapItem.GO.GetComponent<MissionLights>();
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						if (this.m_pxHospital.MAP_MODE == 3)
						{
							return;
						}
						// The counter stops growing at 10000 so repeated clicks cannot overflow
						// it.
						if (this.m_pxMission.FOUND_MISSION_ENTRY_TIMES < 10000)
						{
							this.m_pxMission.FOUND_MISSION_ENTRY_TIMES++;
						}
						this.SendNotification("11-66", null, null);
					};
					registerWithHospital = true;
					break;
				case 22:
					staticMapItem.GO.GetComponent<BulletinBoard>().m_doctorStarFlag.SetActive(this.m_pxProfile.PROFILE_VO.m_showDoctorStarFlag);
					registerWithHospital = true;
					break;
				case 23:
					GameUtils.AddWaittingAreas(this.m_pxHospital.EXITS, staticMapItem.STATIC_ITEM_VO);
					break;
				case 24:
				case 31:
				{
					staticMapItem.CLICK_CALLBACK = delegate()
					{
						// In edit mode the matching garnish is found by reference equality of its
						// StaticItemVO within the same region. 02-15 is sent only when both
						// BuildingTile1 and BuildingTile2 are active; otherwise the click is
						// passed on to the decoration's own UIEventTrigger.
						if (this.m_pxHospital.MAP_MODE == 3)
						{
							StaticItemVO vo = staticMapItem.STATIC_ITEM_VO;
							foreach (ItemOnGrid item in mapRegion.m_editableGarnishs)
							{
								if (item.m_staticItemVO == vo)
								{
									if (item.m_staticItem.transform.Find("BuildingTile1").gameObject.activeSelf && item.m_staticItem.transform.Find("BuildingTile2").gameObject.activeSelf)
									{
										this.SendNotification("02-15", item, null);
									}
									break;
								}
							}
						}
						else
						{
							StaticItemVO vo = staticMapItem.STATIC_ITEM_VO;
							foreach (ItemOnGrid itemOnGrid in mapRegion.m_editableGarnishs)
							{
								if (itemOnGrid.m_staticItemVO == vo)
								{
									if (itemOnGrid.m_decoItem != null && itemOnGrid.m_decoItem.GetComponent<UIEventTrigger>() != null)
									{
										EventDelegate.Execute(itemOnGrid.m_decoItem.GetComponent<UIEventTrigger>().onClick);
									}
									break;
								}
							}
						}
					};
					// Each event list is cleared before its handler is added, so it holds exactly
					// this one handler even if the item is connected more than once.
					staticMapItem.GO.GetComponent<UIEventTrigger>().onPress.Clear();
					staticMapItem.GO.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(delegate()
					{
						if (this.m_pxHospital.MAP_MODE != 3)
						{
							// Pressing sends the world position of BuildingTile1; release and drag
							// start both send 04-04. All three are skipped in edit mode.
							this.SendNotification("04-03", staticMapItem.GO.transform.Find("BuildingTile1").position, null);
						}
					}));
					staticMapItem.GO.GetComponent<UIEventTrigger>().onRelease.Clear();
					staticMapItem.GO.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(delegate()
					{
						if (this.m_pxHospital.MAP_MODE != 3)
						{
							this.SendNotification("04-04", null, null);
						}
					}));
					staticMapItem.GO.GetComponent<UIEventTrigger>().onDragStart.Clear();
					staticMapItem.GO.GetComponent<UIEventTrigger>().onDragStart.Add(new EventDelegate(delegate()
					{
						if (this.m_pxHospital.MAP_MODE != 3)
						{
							this.SendNotification("04-04", null, null);
						}
					}));
					break;
				}
				case 27:
				{
					WaittingArea spot = new WaittingArea(staticMapItem.GRID_X, staticMapItem.GRID_Y, 0f);
					this.m_pxTrouble.AddSpot(spot);
					break;
				}
				case 28:
					// Only one enter point is kept, so if several type 28 items exist, the last
					// one connected wins. Each path point is tracked both as a source and as a
					// destination in the path cache.
					this.m_pxHospital.PATH_ENTER = new WaittingArea(staticMapItem.GRID_X, staticMapItem.GRID_Y, 0f);
					PathCache.Inst.TrackDstPathPoint(this.m_pxHospital.PATH_ENTER);
					PathCache.Inst.TrackSrcPathPoint(this.m_pxHospital.PATH_ENTER);
					break;
				case 29:
					GameUtils.AddWaittingAreas(this.m_pxHospital.PATH_EXIT, staticMapItem.STATIC_ITEM_VO);
					// Tracks every entry now in PATH_EXIT, not only those from this item, so exits
					// from earlier items are tracked again.
					foreach (WaittingArea target in this.m_pxHospital.PATH_EXIT)
					{
						PathCache.Inst.TrackDstPathPoint(target);
						PathCache.Inst.TrackSrcPathPoint(target);
					}
					break;
				case 30:
				{
					WaittingArea target = new WaittingArea(staticMapItem.GRID_X, staticMapItem.GRID_Y, 0f);
					this.m_pxHospital.PATH_RECEPTION.Add(target);
					PathCache.Inst.TrackDstPathPoint(target);
					PathCache.Inst.TrackSrcPathPoint(target);
					break;
				}
				case 32:
				{
					WaittingArea pillSpot = new WaittingArea(staticMapItem.GRID_X, staticMapItem.GRID_Y, 0f);
					this.m_pxPill.AddSpot(pillSpot);
					break;
				}
				default:
					break;
				}
				if (registerWithHospital)
				{
					this.m_pxHospital.AddStaticItem(staticMapItem);
				}
			}
		}
	}

	/// <summary>
	/// Hooks the door onto every node of its footprint, columns GRID_X to GRID_X+WIDTH-1 and rows
	/// likewise; a door at x 4 with width 2 covers columns 4 and 5. Nodes the tile map returns as
	/// null are skipped. onInstallToMap runs only after all the hooks are in place.
	/// </summary>
	protected void installDoor(IStaticMapItem smi, Door door)
	{
		for (int i = smi.GRID_X; i < smi.GRID_X + smi.WIDTH; i++)
		{
			for (int j = smi.GRID_Y; j < smi.GRID_Y + smi.HEIGHT; j++)
			{
				MapNode node = this.m_pxHospital.TILE_MAP.GetNode(i, j);
				if (node != null)
				{
					node.AddHook(door);
				}
			}
		}
		door.onInstallToMap(this.m_pxHospital.TILE_MAP, smi);
	}

	/// <summary>
	/// Centres the camera on the sickroom given by its id. The SickroomMediator registered in
	/// initialHospital provides the centre cell.
	/// </summary>
	protected void moveToSickroom(string sickroomId, bool instant = false)
	{
		SickroomMediator sickroomMediator = Facade.RetrieveMediator("mediator_sickroom_" + sickroomId) as SickroomMediator;
		WaittingArea target = new WaittingArea(sickroomMediator.SICKROOM_CENTER_X, sickroomMediator.SICKROOM_CENTER_Y, 0f);
		this.m_hospital.MoveToGrid(target, instant);
	}

	/// <summary>
	/// The steps run in a fixed order. The scene is loaded up to the highest unlocked region. Room
	/// and reception mediators are registered before connectStaticItems retrieves them. The hook is
	/// added before the LOD state is computed. The camera jumps to the first sickroom, so
	/// SICKROOM_LIST must not be empty. Mission lights are refreshed only after the type 21 item
	/// has been connected.
	/// </summary>
	protected void initialHospital()
	{
		this.m_curRegion = this.m_pxMapRegion.CUR_MAX_REGION;
		this.m_pxHospital.MAP_CAMERA = this.m_hospital.m_camera;
		GameDataProxy gameDataProxy = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;
		// These eight types are the ones connectStaticItems turns into entries, exits, the
		// reception area, spots or path points rather than clickable items.
		HashSet<int> staticItemTypeExcepted = new HashSet<int>
		{
			1,
			23,
			8,
			19,
			27,
			28,
			29,
			30
		};
		this.m_pxHospital.TILE_MAP = this.m_hospital.LoadScene(gameDataProxy.TILE_MAP_DATA, this.m_curRegion, staticItemTypeExcepted);
		foreach (SickroomVO sickroomVO in this.m_pxSickroom.SICKROOM_LIST)
		{
			SickroomMediator sickroomMediator = new SickroomMediator("mediator_sickroom_" + sickroomVO.m_id, sickroomVO.m_id);
			Facade.RegisterMediator(sickroomMediator);
		}
		ReceptionMediator receptionMediator = new ReceptionMediator(null);
		Facade.RegisterMediator(receptionMediator);
		this.connectStaticItems(0, this.m_curRegion);
		this.m_hospital.m_map.AddMapHook(this);
		// The initial detail level is taken from the camera's orthographic size, while later
		// changes compare m_cameraScale to the same threshold.
		this.m_isLiteMode = (this.m_hospital.m_camera.orthographicSize > this.m_hospital.m_liteScale);
		this.m_pxBridge.HOSPITAL_CREATE_DONE = true;
		this.moveToSickroom(this.m_pxSickroom.SICKROOM_LIST[0].m_id, true);
		this.refreshMissionLights();
		base.SendNotification("04-01", null, null);
		if (!this.m_pxBridge.IN_TUTORIAL)
		{
			base.SendNotification("22-07", null, null);
		}
	}

	/// <summary>
	/// Connects only the regions unlocked since the last call. For example, with m_curRegion 2 and
	/// a maximum of 4, the map expands over regions 3 to 4, only those are connected, and
	/// m_curRegion becomes 4. When nothing new is unlocked it does nothing.
	/// </summary>
	protected void expandHospital(bool batch)
	{
		if (this.m_curRegion != this.m_pxMapRegion.CUR_MAX_REGION)
		{
			this.m_pxHospital.TILE_MAP.ExpandMap(this.m_curRegion + 1, this.m_pxMapRegion.CUR_MAX_REGION, batch);
			ObjectActiveController.SharedInstance.ForceRefreshStatic();
			this.connectStaticItems(this.m_curRegion + 1, this.m_pxMapRegion.CUR_MAX_REGION);
			this.m_curRegion = this.m_pxMapRegion.CUR_MAX_REGION;
		}
	}

	/// <summary>
	/// In mode 2 a pinch only leaves that mode and does not zoom. In modes 0 and 3 the delta is
	/// divided by 300, so a delta of 150 lowers the camera scale by 0.5. Mode 1 ignores pinches.
	/// </summary>
	protected void onPinch(PinchGesture gesture)
	{
		if (this.m_pxEastWorldMissionProxy.m_isInEastWorld)
		{
			return;
		}
		if (this.m_pxHospital.MAP_MODE == 2)
		{
			this.SendNotification("02-05", null, null);
		}
		else if (this.m_pxHospital.MAP_MODE == 0 || this.m_pxHospital.MAP_MODE == 3)
		{
			float inc = gesture.Delta / 300f;
			this.scaleMap(inc, true);
		}
	}

	/// <summary>
	/// Moves the camera against the finger and keeps a smoothed speed for inertia. The move is
	/// scaled by twice the orthographic size, so a delta of (0.1, 0) at size 5 moves the camera one
	/// unit before RestrictCameraPosition clamps it.
	/// </summary>
	protected void onDrag(GestureVO gesture)
	{
		if (this.m_pxEastWorldMissionProxy.m_isInEastWorld)
		{
			return;
		}
		if (this.m_pxHospital.TILE_MAP == null || this.m_pxBridge.HAS_POPUP_UI)
		{
			return;
		}
		if (this.m_pxHospital.MAP_MODE == 1)
		{
			return;
		}
		if (this.m_pxBridge.IN_TUTORIAL)
		{
			return;
		}
		// In mode 2, a drag whose |x|+|y| is at least 2, such as (1.5, 0.6), leaves the mode
		// without moving the camera. Smaller drags pan normally.
		if (Mathf.Abs(gesture.m_deltaMove.x) + Mathf.Abs(gesture.m_deltaMove.y) >= 2f && this.m_pxHospital.MAP_MODE == 2)
		{
			this.SendNotification("02-05", null, null);
			return;
		}
		// With almost no stored speed (squared length under 0.1) the new delta is taken as is;
		// otherwise it is blended 60/40, so a speed of (1, 0) and a delta of (0, 1) give (0.6,
		// 0.4).
		if (this.m_dragSpeed.sqrMagnitude < 0.1f)
		{
			this.m_dragSpeed = gesture.m_deltaMove;
		}
		else
		{
			this.m_dragSpeed = (this.m_dragSpeed * 0.6f + gesture.m_deltaMove * 0.4f);
		}
		Vector2 delta = gesture.m_deltaMove * (this.m_hospital.m_camera.orthographicSize * 2f);
		Vector2 cameraPos = this.m_hospital.m_camera.transform.localPosition;
		Vector2 destination = cameraPos - delta;
		Vector3 clamped = this.m_pxHospital.TILE_MAP.RestrictCameraPosition(destination);
		this.m_hospital.m_camera.transform.localPosition = clamped;
	}

	/// <summary>
	/// Runs on 01-04 while no finger is down, replaying the stored speed as a drag and then
	/// multiplying it by 0.76. The replay blends the speed with itself, so only the decay shrinks
	/// it. A speed of length 1 gives five replays, the last at about 0.33, before its square falls
	/// under 0.1. If onDrag returns early, the camera stays put but the speed still decays.
	/// </summary>
	protected void onProcessInertia()
	{
		if (this.m_dragSpeed.sqrMagnitude >= 0.1f && Input.touchCount == 0)
		{
			GestureVO gestureVO = new GestureVO();
			gestureVO.m_deltaMove = this.m_dragSpeed;
			this.onDrag(gestureVO);
			this.m_dragSpeed *= 0.76f;
		}
	}

	/// <summary>
	/// Toggles between two zoom levels inside the scene's limits. With limits 1 and 3, near is 1.2
	/// and far is 2.6. A scale of 1.5 lies in [1.2, 2.6), so the camera goes to 2.6; a scale of 2.6
	/// or of 1.0 goes to 1.2. The increment is current minus target because scaleMap subtracts it.
	/// </summary>
	protected void onDoubleTap()
	{
		if (this.m_pxEastWorldMissionProxy.m_isInEastWorld)
		{
			return;
		}
		if (this.m_hospital.IN_MOVING)
		{
			return;
		}
		float farScale = Mathf.Min(2.6f, this.m_hospital.m_maxScale);
		float nearScale = Mathf.Max(1.2f, this.m_hospital.m_minScale);
		float cameraScale = this.m_hospital.m_cameraScale;
		if (cameraScale >= nearScale && cameraScale < farScale)
		{
			this.scaleMap(cameraScale - farScale, false);
			return;
		}
		this.scaleMap(cameraScale - nearScale, false);
	}

	/// <summary>
	/// The stored drag speed is zeroed so that inertia does not pull the camera away from the
	/// sickroom once mode 2 begins.
	/// </summary>
	protected void focusOnSickroom(SickroomVO sv)
	{
		this.moveToSickroom(sv.m_id, false);
		this.m_pxHospital.CURRENT_SICKROOM = sv.m_id;
		this.m_pxHospital.MAP_MODE = 2;
		this.m_dragSpeed.Set(0f, 0f);
		this.SendNotification("11-27", null, null);
	}

	/// <summary>
	/// Shows the beggar only while a deal is available, and picks its animation from whether it has
	/// appeared.
	/// </summary>
	protected void refreshBeggar()
	{
		if (this.m_pxDeal.IsDealAvailable())
		{
			this.m_beggar.SetActive(true);
			if (this.m_pxDeal.IsBeggarAppear())
			{
				if (!this.m_beggar.activeSelf)
				{
					AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_03", true));
					this.SendNotification("17-05", null, Localization.Get("text_313", null));
				}
				this.m_beggar.GetComponent<Animator>().Play("Idle");
			}
			else
			{
				this.m_beggar.GetComponent<Animator>().Play("BeggarNone");
			}
		}
		else
		{
			this.m_beggar.SetActive(false);
		}
	}

	/// <summary>
	/// Spawns one spy dog at a random spot taken from the type 19 cells, using a different prefab
	/// when the timeline reports the next age. Clicking it calls onCatchSpy.
	/// </summary>
	protected void refreshSpyDog()
	{
		if (this.m_pxSpy.IsSpyDogAppear() && this.m_spyDog == null)
		{
			GameObject go = null;
			if (!this.m_pxTimeline.IsNextAge())
			{
				go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/DogSpy", "Hospital", null, true);
			}
			else
			{
				go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/DogSpy2", "Hospital", null, true);
			}
			int x;
			int y;
			this.m_pxSpy.GetRandomSpot(out x, out y);
			StaticItemVO staticItemVO = new StaticItemVO();
			staticItemVO.m_x = x;
			staticItemVO.m_y = y;
			staticItemVO.m_width = 1;
			staticItemVO.m_height = 1;
			this.m_spyDog = go.GetComponent<StaticMapItem>();
			this.m_spyDog.SetStaticItem(0, staticItemVO);
			this.m_hospital.m_map.AddStaticItem(this.m_spyDog);
			this.m_spyDog.CLICK_CALLBACK = delegate()
			{
				this.onCatchSpy();
			};
			this.SendNotification("12-04", new WaittingArea(x, y, 0f), "Prefabs/Effect/MapShow");
			this.SendNotification("17-05", null, Localization.Get("text_379", null));
			// Range(0, 100) returns 0 to 99, so the broadcast plays for 20 of the 100 values.
			if (UnityEngine.Random.Range(0, 100) < 20)
			{
				AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_04", true));
			}
		}
	}

	/// <summary>
	/// Sends the 0 state first, so the state is cleared even when no trouble is created.
	/// </summary>
	protected void refreshTrouble()
	{
		this.SendNotification("06-25", null, "0");
		if (this.m_pxTrouble.CheckTroubleAppear())
		{
			this.createTrouble(true);
		}
	}

	/// <summary>
	/// Called from the tick refresh; a trouble created here reuses the stored value instead of
	/// rolling a first one.
	/// </summary>
	protected void refreshMedicalTruble()
	{
		if (this.m_pxTrouble.cooldownCheck(true))
		{
			this.createTrouble(false);
		}
	}

	/// <summary>
	/// Needs the spy system to be available and allows only one trouble at a time. The first
	/// appearance rolls a value with RandomHp and stores it in the profile; later ones pass the
	/// stored value back to RandomHp. The animator flags are reset and Idle is played so the
	/// trouble starts idle. The final 06-25 with "1" is sent only when a trouble was actually
	/// created.
	/// </summary>
	public void createTrouble(bool isFirst = true)
	{
		if (!this.m_pxSpy.IS_SPY_AVAILABLE)
		{
			return;
		}
		if (this.m_trouble == null)
		{
			GameObject go = null;
			if (!this.m_pxTimeline.IsNextAge())
			{
				go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/MedicalTrouble", "Hospital", null, true);
			}
			else
			{
				go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/MedicalTrouble2", "Hospital", null, true);
			}
			AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Warning", true), 0.35f, 1f);
			if (this.m_pxProfile.PROFILE_VO.m_fistTrouble)
			{
				this.SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225", null), Localization.Get("lzl_abouttrouble", null), delegate()
				{
					// m_fistTrouble is cleared only when the message box callback runs, so the
					// explanation appears again until the player confirms it.
					this.m_pxProfile.PROFILE_VO.m_fistTrouble = false;
				}, null, false).SetButtonsText(Localization.Get("lzl_konw", null), string.Empty), null);
			}
			this.SendNotification("17-01", new EventsInfo("StartMedicalTrouble", string.Empty), null);
			int x;
			int y;
			this.m_pxTrouble.GetRandomSpot(out x, out y);
			StaticItemVO item = new StaticItemVO();
			item.m_x = x;
			item.m_y = y;
			item.m_width = 1;
			item.m_height = 1;
			this.m_trouble = go.GetComponent<StaticMapItem>();
			this.m_trouble.SetStaticItem(0, item);
			this.m_hospital.m_map.AddStaticItem(this.m_trouble);
			if (isFirst)
			{
				this.m_pxProfile.PROFILE_VO.m_troubleBoold = this.m_trouble.GetComponent<TroubleBoold>().RandomHp(-999);
			}
			else
			{
				this.m_trouble.GetComponent<TroubleBoold>().RandomHp(this.m_pxProfile.PROFILE_VO.m_troubleBoold);
			}
			this.m_trouble.CLICK_CALLBACK = delegate()
			{
				this.onBeatTrouble();
			};
			this.m_trouble.GetComponent<Animator>().SetBool("Fighting", false);
			this.m_trouble.GetComponent<Animator>().SetBool("Die", false);
			this.m_trouble.GetComponent<Animator>().Play("Idle");
			this.SendNotification("17-05", null, Localization.Get("lzl_yn", null));
			this.SendNotification("06-25", null, "1");
		}
	}

	/// <summary>
	/// Spawns one Wu Kong at a random shared spot and shows the map effect and notice there.
	/// </summary>
	protected void refreshWuKong()
	{
		if (this.m_pxWuKong.IsWuKongAppear() && this.m_wuKong == null)
		{
			GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/NewYearMonkeyKing", "Hospital", null, true);
			int x;
			int y;
			this.m_pxWuKong.GetRandomSpot(out x, out y);
			StaticItemVO item = new StaticItemVO();
			item.m_x = x;
			item.m_y = y;
			item.m_width = 1;
			item.m_height = 1;
			this.m_wuKong = go.GetComponent<StaticMapItem>();
			this.m_wuKong.SetStaticItem(0, item);
			this.m_hospital.m_map.AddStaticItem(this.m_wuKong);
			this.m_wuKong.CLICK_CALLBACK = delegate()
			{
				this.onClkWuKong();
			};
			this.SendNotification("12-04", new WaittingArea(x, y, 0f), "Prefabs/Effect/MapShow");
			this.SendNotification("17-05", null, Localization.Get("newyear_001", null));
		}
	}

	protected void refreshChristmasSock()
	{
		if (this.m_pxChristmasSock.IsChristmasSockAppear() && this.m_christmasSock == null)
		{
			GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/ChristmasSock", "Hospital", null, true);
			int x;
			int y;
			this.m_pxChristmasSock.GetRandomSpot(out x, out y);
			StaticItemVO item = new StaticItemVO();
			item.m_x = x;
			item.m_y = y;
			item.m_width = 1;
			item.m_height = 1;
			this.m_christmasSock = go.GetComponent<StaticMapItem>();
			this.m_christmasSock.SetStaticItem(0, item);
			this.m_hospital.m_map.AddStaticItem(this.m_christmasSock);
			this.m_christmasSock.CLICK_CALLBACK = delegate()
			{
				this.onClkChristmasSock();
			};
		}
	}

	/// <summary>
	/// The item is removed through a 1.5 DelayActionInfo, and the field is cleared in the same
	/// callback, so refreshChristmasSock cannot spawn a second sock until then.
	/// </summary>
	protected void onClkChristmasSock()
	{
		if (!this.m_pxChristmasSock.IsChristmasSockAppear())
		{
			return;
		}
		this.m_pxChristmasSock.RestartSock();
		this.SendNotification("18-14", null, null);
		this.SendNotification("01-07", new DelayActionInfo(delegate()
		{
			this.m_hospital.m_map.RemoveStaticItem(this.m_christmasSock);
			this.m_christmasSock = null;
		}, 1.5f), null);
	}

	protected void refreshChangE()
	{
		if (this.m_pxChangE.IsChangEAppear() && this.m_changE == null)
		{
			GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/MidAutumnBitch", "Hospital", null, true);
			int x;
			int y;
			this.m_pxChangE.GetRandomSpot(out x, out y);
			StaticItemVO item = new StaticItemVO();
			item.m_x = x;
			item.m_y = y;
			item.m_width = 1;
			item.m_height = 1;
			this.m_changE = go.GetComponent<StaticMapItem>();
			this.m_changE.SetStaticItem(0, item);
			this.m_hospital.m_map.AddStaticItem(this.m_changE);
			this.m_changE.CLICK_CALLBACK = delegate()
			{
				this.onClkChangE();
			};
			this.SendNotification("12-04", new WaittingArea(x, y, 0f), "Prefabs/Effect/MapShow");
			this.SendNotification("17-05", null, Localization.Get("newyear_001", null));
		}
	}

	/// <summary>
	/// The mainline mission takes priority over the urgency mission. With neither set, the lights
	/// are reset. Sub-missions 0, 1 and 2 drive the red, green and blue lights.
	/// </summary>
	protected void refreshMissionLights()
	{
		string id = null;
		if (!string.IsNullOrEmpty(this.m_pxMission.CUR_MAINLINE_MISSION))
		{
			id = this.m_pxMission.CUR_MAINLINE_MISSION;
		}
		else if (!string.IsNullOrEmpty(this.m_pxMission.CUR_URGENCY_MISSION))
		{
			id = this.m_pxMission.CUR_URGENCY_MISSION;
		}
		else
		{
			this.m_missionLights.Reset();
			return;
		}
		MissionBoardVO missionById = this.m_pxMission.GetMissionById(id);
		bool red = this.m_pxMission.IsSubMissionFinish(missionById, 0);
		bool green = this.m_pxMission.IsSubMissionFinish(missionById, 1);
		bool blue = this.m_pxMission.IsSubMissionFinish(missionById, 2);
		this.m_missionLights.SetMissionStatus(red, green, blue);
	}

	/// <summary>
	/// Drops the reward at the dog's cell and plays Die. The map item is removed, and the field
	/// cleared, one DelayActionInfo second later.
	/// </summary>
	protected void onCatchSpy()
	{
		if (!this.m_pxSpy.IsSpyDogAppear())
		{
			return;
		}
		this.SendNotification("14-03", new DropInfo(0f, 0f, this.m_spyDog.GRID_X, this.m_spyDog.GRID_Y));
		this.m_spyDog.GetComponent<Animator>().Play("Die");
		this.SendNotification("01-07", new DelayActionInfo(delegate()
		{
			this.m_hospital.m_map.RemoveStaticItem(this.m_spyDog);
			this.m_spyDog = null;
		}, 1f), null);
	}

	/// <summary>
	/// Countdown shared with stopBeat; -1 means no stopBeat coroutine is running.
	/// </summary>
	private int stopTime = -1;

	protected void onBeatTrouble()
	{
		if (!this.m_pxTrouble.haveappear)
		{
			return;
		}
		// Only the first hit of a run starts the fighting animation and the coroutine; later hits
		// just reset the countdown.
		if (this.stopTime == -1)
		{
			Animator animator = this.m_trouble.GetComponent<Animator>();
			animator.Play("Start");
			animator.SetBool("Fighting", true);
			GameFacade.Instance.StartCoroutine(this.stopBeat());
		}
		// Each hit resets the countdown to 1. stopBeat then needs two one-second steps, 1 to 0 and
		// 0 to -1, so fighting ends 1 to 2 seconds after the last hit.
		this.stopTime = 1;
		this.m_troubleKilled = false;
		// When SubHp returns true the trouble dies: the proxy is restarted here, and the map item
		// is removed with the reward two seconds later by onKillTrouble(true).
		if (this.m_trouble.GetComponent<TroubleBoold>().SubHp())
		{
			Animator animator = this.m_trouble.GetComponent<Animator>();
			animator.SetBool("Fighting", false);
			animator.SetBool("Die", true);
			this.m_pxTrouble.RestartTrouble(false);
			this.m_troubleKilled = true;
			this.SendNotification("01-07", new DelayActionInfo(delegate()
			{
				this.onKillTrouble(true);
			}, 2f), null);
		}
	}

	/// <summary>
	/// Runs on GameFacade.Instance's coroutine runner. Once stopTime reaches -1, it clears Fighting
	/// if the trouble still exists, and plays the disappointment sound unless the last hit was the
	/// killing one.
	/// </summary>
	private IEnumerator stopBeat()
	{
		for (;;)
		{
			yield return new WaitForSeconds(1f);
			this.stopTime--;
			if (this.stopTime == -1)
			{
				if (this.m_trouble != null)
				{
					this.m_trouble.GetComponent<Animator>().SetBool("Fighting", false);
					if (!this.m_troubleKilled)
					{
						AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Disappointment", true), 0.5f, 1f);
					}
				}
				break;
			}
		}
		yield break;
	}

	/// <summary>
	/// Without a reward, which is the 06-24 path, the trouble proxy is restarted here; with a
	/// reward onBeatTrouble already did it. Both paths remove the map item and end by sending 06-25
	/// with "0".
	/// </summary>
	protected void onKillTrouble(bool getReward)
	{
		if (!getReward)
		{
			this.m_pxTrouble.RestartTrouble(false);
		}
		if (this.m_trouble != null)
		{
			this.m_hospital.m_map.RemoveStaticItem(this.m_trouble);
			this.m_trouble = null;
		}
		if (getReward)
		{
			RewardVO rewardVO = new RewardVO();
			rewardVO.m_rewardType = RewardType.UNLOCK_DIALOG;
			rewardVO.m_target = Localization.Get("lzl_yn2", null);
			RewardVO randomReward = new RewardVO();
			// Range(0, 6) returns 0 to 5, giving the six reward kinds equal odds, sent together
			// with the dialog unlock.
			switch (UnityEngine.Random.Range(0, 6))
			{
			case 0:
				randomReward.m_rewardType = RewardType.SHORT_HARVEST_TICKET;
				randomReward.m_count = 2;
				break;
			case 1:
				randomReward.m_rewardType = RewardType.RESET_TICKET;
				randomReward.m_count = 1;
				break;
			case 2:
				randomReward.m_rewardType = RewardType.SHORT_SLEEP_TICKET;
				randomReward.m_count = 1;
				break;
			case 3:
				randomReward.m_rewardType = RewardType.BEGGAR_TICKET;
				randomReward.m_count = 1;
				break;
			case 4:
				randomReward.m_rewardType = RewardType.REWARD_GEM;
				randomReward.m_count = 5;
				break;
			case 5:
				randomReward.m_rewardType = RewardType.REWARD_COIN;
				randomReward.m_count = 10000;
				break;
			}
			this.SendNotification("07-02", new RewardVO[]
			{
				rewardVO,
				randomReward
			}, "MedicalTrouble");
			this.SendNotification("22-01", new MissionTriggerVO(27, 1), null);
			this.SendNotification("17-01", new EventsInfo("MedicalTroubleSuccessful", string.Empty), null);
		}
		else
		{
			// The charge is 10% of the coins, with a floor of 10000. 250000 coins cost 25000,
			// while 40000 coins give 4000, which is raised to 10000.
			int cost = (int)(this.m_pxProfile.PROFILE_VO.m_coin * 0.1f);
			if (cost < 10000)
			{
				cost = 10000;
			}
			Price price = new Price(cost, 0);
			this.m_pxProfile.SpendMoney(price);
			this.SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225", null), string.Format(Localization.Get("lzl_yn3", null), price.ToString()), null, null, false));
			this.SendNotification("17-01", new EventsInfo("MedicalTroubleFail", string.Empty), null);
		}
		this.SendNotification("06-25", null, "0");
	}

	/// <summary>
	/// Restarts the proxy, plays Death and the sound, then after 1.5 sends 11-84 and removes the
	/// item.
	/// </summary>
	protected void onClkWuKong()
	{
		if (!this.m_pxWuKong.IsWuKongAppear())
		{
			return;
		}
		this.m_pxWuKong.RestartWuKong(false);
		this.m_wuKong.GetComponent<Animator>().Play("Death");
		AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/monkey", true), 0.8f, 1f);
		this.SendNotification("01-07", new DelayActionInfo(delegate()
		{
			this.SendNotification("11-84", null, null);
			this.m_hospital.m_map.RemoveStaticItem(this.m_wuKong);
			this.m_wuKong = null;
		}, 1.5f), null);
	}

	/// <summary>
	/// Same flow as onClkWuKong, with its own animation sound.
	/// </summary>
	protected void onClkChangE()
	{
		if (!this.m_pxChangE.IsChangEAppear())
		{
			return;
		}
		this.m_pxChangE.RestartChangE(false);
		this.m_changE.GetComponent<Animator>().Play("Death");
		AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/sing", true), 0.6f, 1f);
		this.SendNotification("01-07", new DelayActionInfo(delegate()
		{
			this.SendNotification("11-84", null, null);
			this.m_hospital.m_map.RemoveStaticItem(this.m_changE);
			this.m_changE = null;
		}, 1.5f), null);
	}

	/// <summary>
	/// The increment is subtracted, so a positive value lowers the camera scale. The result is
	/// clamped to the scene's limits. If clamping leaves the scale unchanged, nothing happens,
	/// since float.Epsilon makes this an equality test. For example, a scale of 2 with an increment
	/// of -0.5 becomes 2.5; with a lite threshold of 2.2, patients switch to lite mode.
	/// </summary>
	protected void scaleMap(float scaleInc, bool instant = true)
	{
		float newScale = this.m_hospital.m_cameraScale - scaleInc;
		if (newScale > this.m_hospital.m_maxScale)
		{
			newScale = this.m_hospital.m_maxScale;
		}
		else if (newScale < this.m_hospital.m_minScale)
		{
			newScale = this.m_hospital.m_minScale;
		}
		if (Mathf.Abs(this.m_hospital.m_cameraScale - newScale) < float.Epsilon)
		{
			return;
		}
		this.setPatientLOD(newScale > this.m_hospital.m_liteScale);
		this.m_hospital.ScaleMap(newScale, instant);
	}

	/// <summary>
	/// While a mask is up, patients are forced into lite mode; when it goes, the detail level
	/// follows the camera scale again.
	/// </summary>
	protected void onMaskChanged(bool hasMask)
	{
		if (hasMask)
		{
			if (!this.m_isLiteMode)
			{
				this.setPatientLOD(true);
			}
		}
		else
		{
			this.setPatientLOD(this.m_hospital.m_cameraScale > this.m_hospital.m_liteScale);
		}
	}

	/// <summary>
	/// Only Patient items are touched. The flag is stored last, so the early return skips the walk
	/// when the level is already set.
	/// </summary>
	protected void setPatientLOD(bool isLiteMode)
	{
		if (isLiteMode == this.m_isLiteMode)
		{
			return;
		}
		foreach (MoveableItem moveableItem in this.m_hospital.m_map.m_moveableItems)
		{
			if (moveableItem is Patient)
			{
				(moveableItem as Patient).LITE_MODE = isLiteMode;
			}
		}
		this.m_isLiteMode = isLiteMode;
	}

	/// <summary>
	/// No duplicate check is made, so a tree registered twice is updated twice per refresh.
	/// </summary>
	public void RegistFishTree(FishTree fishTree)
	{
		this.m_listFishTree.Add(fishTree);
	}

	public void UnregistFishTree(FishTree fishTree)
	{
		if (this.m_listFishTree.Contains(fishTree))
		{
			this.m_listFishTree.Remove(fishTree);
		}
	}

	/// <summary>
	/// Each registered tree gets the current profile time on every tick refresh.
	/// </summary>
	protected void refreshFishTree()
	{
		double time = this.m_pxProfile.PROFILE_VO.m_time;
		for (int i = 0; i < this.m_listFishTree.Count; i++)
		{
			this.m_listFishTree[i].UpdateFishTree(time);
		}
	}

	/// <summary>
	/// Registered shops have their colliders switched by edit mode and their labels refreshed with
	/// pill patients; the list is never pruned here.
	/// </summary>
	public void RegistDragShop(DragShop dragShop)
	{
		this.m_listDragShop.Add(dragShop);
	}

	/// <summary>
	/// Does nothing until a DragShop has registered. The 05-11 it may send has a null body, which
	/// this handler turns into a newly generated pill patient.
	/// </summary>
	protected void refreshPillPatient()
	{
		if (this.m_listDragShop.Count == 0)
		{
			return;
		}
		double time = this.m_pxProfile.PROFILE_VO.m_time;
		foreach (DragShop dragShop in this.m_listDragShop)
		{
			dragShop.RefreshTopLabel();
		}
		if (this.m_pxPill.CheckPillPatientGenerate(time))
		{
			this.SendNotification("05-11", null, null);
		}
	}

	/// <summary>
	/// Matches each item to a patient id through the pill proxy. Breaking straight after Remove
	/// keeps the foreach from advancing over the changed list. The game object is destroyed at
	/// once, but the proxy drops the patient only through a 0.01 DelayActionInfo.
	/// </summary>
	protected void RemovePillPatient(string patientID)
	{
		foreach (StaticMapItem staticMapItem in this.m_listPillPatient)
		{
			string patientIDBySMI = this.m_pxPill.GetPatientIDBySMI(staticMapItem);
			if (patientIDBySMI == patientID)
			{
				this.m_listPillPatient.Remove(staticMapItem);
				UnityEngine.Object.Destroy(staticMapItem.gameObject);
				this.SendNotification("01-07", new DelayActionInfo(delegate()
				{
					this.m_pxPill.RemovePatient(patientID);
				}, 0.01f), null);
				break;
			}
		}
	}

	/// <summary>
	/// Builds a static figure from the patient prefab: scaled by 2, with its Patient component
	/// removed after the VIP flags are cleared. Both the patient and the pill records must exist,
	/// otherwise nothing is created. The figure sits on a 1x1 cell at the saved x and y. Clicks
	/// send 05-12 with the group, and a UIEventTrigger also forwards to the group's onClick.
	/// </summary>
	protected void AddPillPatient(PillPatientStatueVO ppsVO)
	{
		if (ppsVO == null)
		{
			return;
		}
		PatientVO patientVO = this.m_pxPatient.GetPatientById(ppsVO.patientID);
		PillPatientVO pillPatientVO = this.m_pxPill.GetPillPatientVOByPatientID(ppsVO.patientID);
		if (patientVO == null || pillPatientVO == null)
		{
			return;
		}
		UnityEngine.Object original = ResourceCache.Load<UnityEngine.Object>("Prefabs/Patient/" + patientVO.m_prefabName, true);
		GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
		gameObject.transform.localScale = new Vector3(2f, 2f, 2f);
		Patient patient = gameObject.GetComponent<Patient>();
		if (patient != null)
		{
			patient.IS_VIP = false;
			patient.showVIP = false;
			UnityEngine.Object.Destroy(patient);
		}
		StaticItemVO itemVO = new StaticItemVO();
		itemVO.m_x = ppsVO.x;
		itemVO.m_y = ppsVO.y;
		itemVO.m_width = 1;
		itemVO.m_height = 1;
		StaticMapItemGroup staticMapItemGroup = gameObject.AddComponent<StaticMapItemGroup>();
		staticMapItemGroup.SetStaticItem(0, itemVO);
		this.m_hospital.m_map.AddStaticItem(staticMapItemGroup);
		staticMapItemGroup.CLICK_CALLBACK = delegate()
		{
			GameFacade.Instance.SendNotification("05-12", staticMapItemGroup);
		};
		UIEventTrigger trigger = gameObject.GetComponent<UIEventTrigger>();
		if (trigger != null)
		{
			trigger.onClick.Add(new EventDelegate(new EventDelegate.Callback(staticMapItemGroup.onClick)));
		}
		var patientDiseaseType = this.m_pxPill.GetPatientDiseaseType(pillPatientVO);
		// The disease type value is shifted by one for the prefab name, so a value of 0 loads
		// PillDisease1.
		string path = string.Format("Prefabs/Effect/PillDisease{0}", patientDiseaseType.m_value + 1);
		UnityEngine.Object diseasePrefab = Resources.Load<UnityEngine.Object>(path);
		GameObject diseaseEffect = UnityEngine.Object.Instantiate(diseasePrefab) as GameObject;
		if (diseaseEffect != null)
		{
			StaticItemPopEmoji popEmoji = gameObject.GetComponent<StaticItemPopEmoji>();
			diseaseEffect.transform.parent = popEmoji.m_popNode;
			diseaseEffect.transform.localScale = Vector3.one;
			diseaseEffect.transform.localPosition = Vector3.zero;
		}
		// Registering the item with the proxy lets RemovePillPatient map it back to its patient
		// id.
		this.m_pxPill.RegistPillPatientSMI(ppsVO.patientID, staticMapItemGroup);
		this.m_listPillPatient.Add(staticMapItemGroup);
		this.SendNotification("17-05", null, Localization.Get("pil_012", null));
	}

	/// <summary>
	/// Starts at 5 rather than 10, so the first periodic refresh comes sooner after the scene is
	/// shown.
	/// </summary>
	private int m_tickCount = 5;

	/// <summary>
	/// Smoothed drag delta used for inertia; zeroed by focusOnSickroom.
	/// </summary>
	protected Vector2 m_dragSpeed = Vector2.zero;

	public List<FishTree> m_listFishTree = new List<FishTree>();

	protected List<DragShop> m_listDragShop = new List<DragShop>();

	/// <summary>
	/// Pill patient figures on the map, searched by RemovePillPatient.
	/// </summary>
	private List<StaticMapItem> m_listPillPatient = new List<StaticMapItem>();
}
