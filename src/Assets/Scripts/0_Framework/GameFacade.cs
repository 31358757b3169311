/*
 * Runs a hospital game's start-up, per-frame loop and teardown through one PureMVC facade held on
 * a Unity object. Awake publishes this object as the global instance. Start fills the model,
 * controller and view with proxies, notification-to-command mappings and mediators, then sends
 * "01-01" to run InitGameDataCmd. Every registration goes through RegisterProxy, RegisterCommand
 * or RegisterMediator, which record each name so DestroyGame can remove them all again. Update,
 * the application pause and focus callbacks and SetGameRunning all turn Unity events into
 * notifications, saves and pause or resume steps that go through the same proxies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PELTARO;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
///    游戏框架类
/// </summary>
public class GameFacade : MonoBehaviour, PureMVC.Interfaces.IFacade {
	
	/// <summary>
	/// Static so any script can reach the facade; Awake sets it and DestroyGame clears it back to
	/// null.
	/// </summary>
	protected static volatile PureMVC.Interfaces.IFacade m_instance;
	/// <summary>
	/// Yields null before Awake runs, after DestroyGame, or if the stored facade is not a
	/// GameFacade, because of the "as" cast.
	/// </summary>
	public static GameFacade Instance { get { return m_instance as GameFacade; } }
	
	/// <summary>
	/// Assigned in the scene; GetUI parents placeholder panels under it and Start hands it to
	/// BridgeProxy, so it must not be null.
	/// </summary>
	public Camera m_uiCamera;
	/// <summary>
	/// Turned on and off together with its UICamera component by SetGameRunning.
	/// </summary>
	public Camera m_hospitalCamera;
	public Camera m_eastworldCamera;
	
	public GameObject m_hospitalScene;
	/// <summary>
	/// Searched by name in GetUI; it must be assigned, since a foreach over a null array throws.
	/// </summary>
	public GameObject[] m_uiObjects;
	
	/// <summary>
	/// Objects destroyed first by DestroyGame; AddPersistentObject keeps each entry unique.
	/// </summary>
	protected List<GameObject> m_persistentObjects = new List<GameObject>();
	
	/// <summary>
	/// Taken from the PureMVC singletons in Start; every framework wrapper below forwards to these
	/// three, so none of them works before Start.
	/// </summary>
	protected PureMVC.Interfaces.IController m_controller;
	protected PureMVC.Interfaces.IModel      m_model;
	protected PureMVC.Interfaces.IView       m_view;
	
	/// <summary>
	/// False from Awake until the end of Start and again after DestroyGame; OnApplicationPause
	/// checks it before touching any proxy.
	/// </summary>
	protected bool m_inited;
	/// <summary>
	/// Last orientation value reported by GameUtils; Update compares against it to send "01-09"
	/// only when the value changes.
	/// </summary>
	protected int  m_curOrientation;
	/// <summary>
	/// Gates the "01-04" notification sent from Update each frame; SetGameRunning sets it last.
	/// </summary>
	protected bool m_running;
	
	/// <summary>
	/// Names recorded by the Register wrappers so DestroyGame can remove exactly what was
	/// registered.
	/// </summary>
	protected List<string> m_proxyNames;
	protected List<string> m_notificationNames;
	protected List<string> m_mediatorNames;
	protected Dictionary<string, string> m_uiMediatorMap;
	
	/// <summary>
	/// Real time of the previous back press that reached the double-press check in tryExitGame; it
	/// starts at 0.
	/// </summary>
	protected float m_lastTryBackTime;
	
	/// <summary>
	/// Unity runs Awake on scene objects before any Start, so other scripts can read Instance from
	/// their own Start.
	/// </summary>
	protected void Awake() {
		            // 全局实例变量
		            m_instance = this;
		            // Points PureMVC's own static facade at this object, so library code that uses
		            // that static reaches this object.
		            PureMVC.Patterns.Facade.Instance = this;
		            m_inited = false;
		            m_running = true;
		            // Keeps the device screen from dimming or sleeping while the game runs.
		            Screen.sleepTimeout = SleepTimeout.NeverSleep;
		        }
	
	/// <summary>
	/// Order matters: the core references come first because every Register wrapper forwards to
	/// them, and "01-01" is sent only after all proxies, commands and mediators exist, so whatever
	/// it triggers can find them.
	/// </summary>
	protected void Start() {
		            // 注册全局实例对象
		            m_controller = PureMVC.Core.Controller.Instance;
		            m_model      = PureMVC.Core.Model.Instance;
		            m_view       = PureMVC.Core.View.Instance;
		            
		            m_proxyNames        = new List<string>();
		            m_notificationNames = new List<string>();
		            m_mediatorNames     = new List<string>();
		            m_uiMediatorMap     = new Dictionary<string, string>();
		            
		            // Resets the shared open-UI counter on BaseMediator before any mediator is
		            // created.
		            BaseMediator.m_openUiCount = 0;
		            
		            RegisterProxy(new SaveDataProxy());
		            RegisterProxy(new LocalizationProxy());
		            RegisterProxy(new BridgeProxy());
		            RegisterProxy(new GameDataProxy());
		            RegisterProxy(new MapRegionProxy());
		            RegisterProxy(new SickroomProxy());
		            RegisterProxy(new SickProxy());
		            RegisterProxy(new DoctorProxy());
		            RegisterProxy(new ProfileProxy());
		            RegisterProxy(new NameProxy());
		            RegisterProxy(new HospitalProxy());
		            RegisterProxy(new PatientProxy());
		            RegisterProxy(new EventProxy());
		            RegisterProxy(new SecretaryProxy());
		            RegisterProxy(new NotificationProxy());
		            RegisterProxy(new TimelineProxy());
		            RegisterProxy(new SoundProxy());
		            RegisterProxy(new DailyBonusProxy());
		            RegisterProxy(new LeaderboardProxy());
		            RegisterProxy(new DealProxy());
		            RegisterProxy(new SpyProxy());
		            RegisterProxy(new AdProxy());
		            RegisterProxy(new RecruitProxy());
		            RegisterProxy(new RemoteConfigProxy());
		            RegisterProxy(new SaverTransferProxy());
		            RegisterProxy(new GiftPackProxy());
		            RegisterProxy(new DiscountProxy());
		            RegisterProxy(new BillboardProxy());
		            RegisterProxy(new MissionProxy());
		            RegisterProxy(new AchievementProxy());
		            RegisterProxy(new PromotionProxy());
		            RegisterProxy(new SettingProxy());
		            RegisterProxy(new IAPProxy());
		            RegisterProxy(new TwoDcodeProxy());
		            RegisterProxy(new WuKongProxy());
		            RegisterProxy(new NarrativeProxy());
		            RegisterProxy(new TroubleProxy());
		            RegisterProxy(new PatientGiftProxy());
		            RegisterProxy(new AvatarProxy());
		            RegisterProxy(new WatchProxy());
		            RegisterProxy(new SaverSyncProxy());
		            RegisterProxy(new EastWorldMissionProxy());
		            RegisterProxy(new ChangEProxy());
		            RegisterProxy(new ChristmasSockProxy());
		            RegisterProxy(new StatueProxy());
		            RegisterProxy(new TempDataProxy());
		            RegisterProxy(new PillProxy());
		            
		            // Each call maps a notification name to a command type; PureMVC makes a
		            // command of that type when the name is sent.
		            RegisterCommand("01-10", typeof( CompatibilityCheckCmd ));
		            RegisterCommand("01-01", typeof( InitGameDataCmd ));
		            RegisterCommand("01-02", typeof( InitGameLogicCmd ));
		            RegisterCommand("02-01", typeof( ClickSickroomCmd ));
		            RegisterCommand("06-02", typeof( BuildingSickroomCmd ));
		            RegisterCommand("06-03", typeof( InstantBuildingCmd ));
		            RegisterCommand("07-01", typeof( ScanNewSickCmd ));
		            RegisterCommand("07-02", typeof( GetRewardsCmd ));
		            RegisterCommand("09-02", typeof( TrainingDoctorCmd ));
		            RegisterCommand("09-03", typeof( FireDoctorCmd ));
		            RegisterCommand("09-04", typeof( HireDoctorCmd ));
		            RegisterCommand("09-05", typeof( DispatchDoctorCmd ));
		            RegisterCommand("06-08", typeof( UpgradeSickroomCmd ));
		            RegisterCommand("03-02", typeof( PackOffPatientCmd ));
		            RegisterCommand("05-01", typeof( CreatePatientCmd ));
		            RegisterCommand("09-06", typeof( CreateDoctorAvatarCmd ));
		            RegisterCommand("09-07", typeof( ExpandMaxDoctorCmd ));
		            RegisterCommand("04-02", typeof( DoSecretaryAffairCmd ));
		            RegisterCommand("06-04", typeof( InstantWorkingCmd ));
		            RegisterCommand("09-09", typeof( ExpandHireLimitCmd ));
		            RegisterCommand("05-02", typeof( ClickPatientCmd ));
		            RegisterCommand("05-05", typeof( CreateFirstPatientCmd ));
		            RegisterCommand("15-01", typeof( PurchaseItemCmd ));
		            RegisterCommand("06-16", typeof( SatisfactionAdjustCmd ));
		            RegisterCommand("06-14", typeof( InstantUpgradeCmd ));
		            RegisterCommand("17-01", typeof( EventStatisticCmd ));
		            RegisterCommand("17-02", typeof( RatingCmd ));
		            RegisterCommand("17-03", typeof( FetchDaliyBonusCmd ));
		            RegisterCommand("09-12", typeof( CreatePlayerAvatarCmd ));
		            RegisterCommand("18-01", typeof( BeggarDealCmd ));
		            RegisterCommand("18-03", typeof( GenAvatarQRCmd ));
		            RegisterCommand("18-04", typeof( RecognizeAvatarQRCmd ));
		            RegisterCommand("18-05", typeof( GenStoryNodeQRCmd ));
		            RegisterCommand("18-06", typeof( RecognizeStoryNodeQRCmd ));
		            RegisterCommand("18-07", typeof( RecognizeRedeemQRCmd ));
		            RegisterCommand("19-01", typeof( StartRecruitCmd ));
		            RegisterCommand("06-05", typeof( HarvestIncomeCmd ));
		            RegisterCommand("14-03", typeof( CatchSpyDogCmd ));
		            RegisterCommand("01-12", typeof( CanInsufficientCmd ));
		            RegisterCommand("20-01", typeof( UploadSaverCmd ));
		            RegisterCommand("01-15", typeof( StartNewGameCmd ));
		            RegisterCommand("20-03", typeof( DownloadSaverCmd ));
		            RegisterCommand("18-08", typeof( PromptBeggarCmd ));
		            RegisterCommand("18-10", typeof( FetchGiftPackCmd ));
		            RegisterCommand("09-14", typeof( GetAllDoctorInfoCmd ));
		            RegisterCommand("06-19", typeof( AutoHarvestCmd ));
		            RegisterCommand("09-15", typeof( BeginPutADCmd ));
		            RegisterCommand("22-04", typeof( InstantShowMissionCmd ));
		            RegisterCommand("20-05", typeof( ApplyDownloadSaverCmd ));
		            RegisterCommand("09-16", typeof( InstantTrainingCmd ));
		            RegisterCommand("09-19", typeof( ResetAvatarCmd ));
		            RegisterCommand("09-21", typeof( RenameAvatarDoctorCmd ));
		            RegisterCommand("09-23", typeof( ClickBillboardCmd ));
		            RegisterCommand("09-24", typeof( UploadAvatarAppearanceCmd ));
		            RegisterCommand("09-25", typeof( DownloadFriendsAvatarCmd ));
		            RegisterCommand("09-26", typeof( BuildCmd ));
		            RegisterCommand("22-07", typeof( CheckMissionCmd ));
		            RegisterCommand("01-24", typeof( PunishCmd ));
		            RegisterCommand("18-14", typeof( GetChristmasSockCmd ));
		            RegisterCommand("05-08", typeof( ResearchPillCmd ));
		            RegisterCommand("05-10", typeof( MakePillCmd ));
		            RegisterCommand("05-15", typeof( InstantPillResearchCmd));
		            
		            // The first six mediators get no panel from GetUI; HospitalMediator takes the
		            // scene object set in the inspector.
		            RegisterMediator(new HospitalMediator(m_hospitalScene));
		            RegisterMediator(new TimeManagerMediator());
		            RegisterMediator(new GameEventMediator());
		            RegisterMediator(new DropItemMediator());
		            RegisterMediator(new WatchMediator());
		            RegisterMediator(new KTPlayMediator());
		            
		            // GetUI never returns null: a name with no matching object in m_uiObjects
		            // yields a new placeholder panel, so each mediator always gets an object.
		            RegisterMediator(new MaskMediator(GetUI("MaskUI")));
		            RegisterMediator(new MapPlaceHolderMediator(GetUI("ScreenShotMask")));
		            RegisterMediator(new ScanerMediator(GetUI("ScanerUI")));
		            RegisterMediator(new HudUIMediator(GetUI("HudUI")));
		            RegisterMediator(new MessageBoxMediator(GetUI("MessageBoxUI")));
		            RegisterMediator(new SickroomOptionMediator(GetUI("SickroomOptionUI")));
		            RegisterMediator(new DispatchDoctorMediator(GetUI("DispatchDoctorUI")));
		            RegisterMediator(new JobFairMediator(GetUI("JobFairUI")));
		            RegisterMediator(new BossRoomMediator(GetUI("BossRoomUI")));
		            RegisterMediator(new AnimationMediator(GetUI("AnimationPanel")));
		            RegisterMediator(new SettingsMediator(GetUI("SettingsUI")));
		            RegisterMediator(new TrainingMediator(GetUI("TrainingUI")));
		            RegisterMediator(new TutorialMediator(GetUI("TutorialUI")));
		            RegisterMediator(new TimelineMediator(GetUI("TimelineUI")));
		            RegisterMediator(new StoryNodeDetailMediator(GetUI("StoryNodeDetailUI")));
		            RegisterMediator(new HelloPatientMediator(GetUI("HelloPatientUI")));
		            RegisterMediator(new OperateSickroomMediator(GetUI("OperateSickroomUI")));
		            RegisterMediator(new GameMenuMediator(GetUI("GameMenu")));
		            RegisterMediator(new SickHistoryMediator(GetUI("SickHistory")));
		            RegisterMediator(new GiftMsgBoxMediator(GetUI("GiftMessageBoxUI")));
		            RegisterMediator(new ShopMediator(GetUI("ShopUI")));
		            RegisterMediator(new LeaderboardMediator(GetUI("LeaderboardUI")));
		            RegisterMediator(new BeggarDealMediator(GetUI("BeggarDealUI")));
		            RegisterMediator(new QRScanMediator(GetUI("QRScan")));
		            RegisterMediator(new QRShowMediator(GetUI("QRShow")));
		            RegisterMediator(new SickroomListMediator(GetUI("SickroomListUI")));
		            RegisterMediator(new SaverTransferMediator(GetUI("SaverTransferUI")));
		            RegisterMediator(new LockedGameMediator(GetUI("LockedGameUI")));
		            RegisterMediator(new FindBeggarMediator(GetUI("FindBeggarUI")));
		            RegisterMediator(new GiftPackMediator(GetUI("GiftPackUI")));
		            RegisterMediator(new DoctorDetailMediator(GetUI("DoctorDetailUI")));
		            RegisterMediator(new DiscountMediator(GetUI("DiscountUI")));
		            RegisterMediator(new BillboardMediator(GetUI("BillboardUI")));
		            RegisterMediator(new DoctorHandbookMediator(GetUI("DoctorHandbookUI")));
		            RegisterMediator(new DoctorHandBookDetailMediator(GetUI("DoctorHandbookDetailUI")));
		            RegisterMediator(new MissionBoardMediator(GetUI("MissionBoardUI")));
		            RegisterMediator(new ShareAdMediator(GetUI("ShareAdUI")));
		            RegisterMediator(new ShowAdMediator(GetUI("ShowAdUI")));
		            RegisterMediator(new AchievementMediator(GetUI("AchievementUI")));
		            RegisterMediator(new TodayStarMediator(GetUI("TodayStarUI")));
		            RegisterMediator(new ScreenEffectMediator(GetUI("mediator_screen_effect")));
		            RegisterMediator(new ShareBarMediator(GetUI("ShareBarUI")));
		            RegisterMediator(new SceneShotMediator(GetUI("SceneShotUI")));
		            RegisterMediator(new ForceUpdateMediator(GetUI("mediator_force_update")));
		            RegisterMediator(new CutPeachMediator(GetUI("CutPeachUI")));
		            RegisterMediator(new MobileInputMediator(GetUI("MobileInputUI")));
		            RegisterMediator(new LockGameInfoMediator(GetUI("mediator_lock_game_info")));
		            RegisterMediator(new HugeInfoMediator(GetUI("mediator_huge_info")));
		            RegisterMediator(new MoneyWindowMediator(GetUI("MoneyWindowUI")));
		            RegisterMediator(new BuildUncleMediator(GetUI("BuildUncleUI")));
		            RegisterMediator(new MissionBarMediator(GetUI("MissionBarUI")));
		            RegisterMediator(new DesignerMediator(GetUI("DesignerUI")));
		            RegisterMediator(new GiftBoxMediator(GetUI("GiftBoxUI")));
		            RegisterMediator(new LotteryMediator(GetUI("LotteryUI")));
		            RegisterMediator(new ClothesMediator(GetUI("ClothesUI")));
		            RegisterMediator(new StudyBookMediator(GetUI("StudyBookUI")));
		            RegisterMediator(new EastWorldMainMediator(GetUI("EastWorldMainUI")));
		            RegisterMediator(new PuzzleMediator(GetUI("PuzzleUI")));
		            RegisterMediator(new EastWorldMissionMediator(GetUI("EastWorldMissionUI")));
		            RegisterMediator(new EastLeaderboardMediator(GetUI("EastLeaderboardUI")));
		            RegisterMediator(new EastMissionStateMediator(GetUI("EastMissionStateUI")));
		            RegisterMediator(new EastCityStateMediator(GetUI("EastCityStateUI")));
		            RegisterMediator(new EastWorldBuildMediator(GetUI("EastWorldBuildUI")));
		            RegisterMediator(new SMSVerifyMediator(GetUI("mediator_sms_verify")));
		            RegisterMediator(new FreezeGameMediator(GetUI("mediator_freeze_game")));
		            RegisterMediator(new EastTutorialMediator(GetUI("EastTutorialUI")));
		            RegisterMediator(new ShioMediator(GetUI("ShioUI")));
		            RegisterMediator(new EastShopMediator(GetUI("EastShopUI")));
		            RegisterMediator(new PillBoxMediator(GetUI("PillBoxUI")));
		            RegisterMediator(new PurchaseChooseMediator(GetUI("PurchaseChooseUI")));
		            
		            // Depends on BridgeProxy being registered under "proxy_bridge"; a different
		            // name gives null here and the next line throws.
		            BridgeProxy bridge = RetrieveProxy("proxy_bridge") as BridgeProxy;
		            bridge.UI_CAMERA = m_uiCamera;
		            
		            // Captures the starting orientation so Update reports only later changes.
		            m_curOrientation = GameUtils.GetScreenOrientation();
		            // Set before the notifications below, so a pause arriving during their
		            // handling can already use the proxies.
		            m_inited = true;
		            
		            // Runs InitGameDataCmd, the command mapped to "01-01" above.
		            SendNotification("01-01");
		            
		            // Sends "17-01", mapped to EventStatisticCmd, with the sandbox type text as
		            // the event value.
		            SendNotification("17-01", new EventsInfo("SandBoxInfo", Application.sandboxType.ToString()));
		        }
	
	/// <summary>
	/// Unity calls Start before the first Update, so the proxies read here already exist.
	/// </summary>
	protected void Update() {
		            if (m_running) {
		                // No command is mapped to "01-04" here, so only mediators listening for it
		                // react, once per frame while running.
		                SendNotification("01-04");
		            }
		            
		            // Android系统Back键退出游戏
		            if (Input.GetKeyUp(KeyCode.Escape)) {
		                BridgeProxy bridgeProxy = Instance.RetrieveProxy("proxy_bridge") as BridgeProxy;
		                // Cleared before "01-08" is sent; PureMVC delivers notifications
		                // synchronously, so any count raised by listeners to "01-08" is visible on
		                // the check just below.
		                bridgeProxy.RETURN_UI_COUNT = 0;

		                // The back key does nothing during the tutorial.
		                if(!bridgeProxy.IN_TUTORIAL) {
		                    SaverSyncProxy saverSyncProxy = (RetrieveProxy("proxy_saver_sync") as SaverSyncProxy);

		                    // While IS_FREEZE is set, "01-08" is not sent, so the count stays 0
		                    // and the press goes straight to tryExitGame.
		                    if(! saverSyncProxy.IS_FREEZE) {
		                        SendNotification("01-08");
		                    }

		                    // A count still at 0 means no listener took the press, so it becomes
		                    // an exit attempt; otherwise the count is cleared for the next press.
		                    if(bridgeProxy.RETURN_UI_COUNT == 0) {
		                        tryExitGame();
		                    } else {
		                        bridgeProxy.RETURN_UI_COUNT = 0;
		                    }
		                }
		            }
		            
		            // 屏幕旋转检测
		            if (ALLOW_AUTO_ROTATION) {
		                // The last known value is passed in, and the returned value is compared
		                // against it.
		                int curOrientation = GameUtils.GetScreenOrientation(m_curOrientation);
		                if (curOrientation != m_curOrientation) {
		                    m_curOrientation = curOrientation;
		                    
		                    SendNotification("01-09", m_curOrientation);
		                }
		            }
		        }
	
	/// <summary>
	/// Unity calls this with true when the app goes to the background and false when it returns.
	/// </summary>
	protected void OnApplicationPause(bool pauseStatus) {
		            // iOS notifications are cleared only on return to the foreground.
		            if (! pauseStatus) {
		                GameUtils.CleanIosNotification();
		            }
		            
		            // The && short-circuit means the bridge proxy is only fetched once Start has
		            // finished; before that m_model is null and the lookup would throw.
		            if (m_inited && (RetrieveProxy("proxy_bridge") as BridgeProxy).HOSPITAL_CREATE_DONE) {
		                if (pauseStatus) {
		                    // The network label is "LocalArea" only for a local-area connection;
		                    // any other state, including no connection, is reported as
		                    // "CarrierData".
		                    SendNotification("17-01", new EventsInfo("GamePause", Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? "LocalArea" : "CarrierData"));
		                    // True schedules local notifications before saving, unlike the pause
		                    // from SetGameRunning.
		                    pauseGame(true);
		                } else {
		                    resumeGame();
		                }
		            }
		        }
	
	/// <summary>
	/// Runs on every focus change and reapplies the current auto-rotation setting.
	/// </summary>
	protected void OnApplicationFocus(bool focusStatus) {
		            GameUtils.RefreshScreenRotation(ALLOW_AUTO_ROTATION);
		            
		            if (focusStatus) {
		                GameUtils.CleanIosNotification();
		            }
		        }
	
	/// <summary>
	/// Adds the object only if it is not already listed, so DestroyGame destroys each object once.
	/// </summary>
	public void AddPersistentObject(GameObject go) {
		            if (! m_persistentObjects.Contains(go)) {
		                m_persistentObjects.Add(go);
		            }
		        }
	
	/// <summary>
	/// Tears down in a fixed order: persistent objects, then proxies, commands and mediators by the
	/// names recorded at registration, then this object. Afterwards Instance returns null and
	/// m_inited is false, so pause events no longer reach proxies.
	/// </summary>
	public void DestroyGame() {
		            foreach (GameObject go in m_persistentObjects) {
		                Destroy(go);
		            }
		            m_persistentObjects.Clear();
		            
		            foreach (string s in m_proxyNames) {
		                RemoveProxy(s);
		            }
		            
		            foreach (string s in m_notificationNames) {
		                RemoveCommand(s);
		            }
		            
		            foreach (string s in m_mediatorNames) {
		                RemoveMediator(s);
		            }
		            
		            Destroy(gameObject);
		            m_instance = null;
		            m_inited = false;
		        }
	
	/// <summary>
	/// Saves the remote minimum version and download address in ObscuredPrefs under fixed keys,
	/// then sends "01-20" so listeners can read the new values.
	/// </summary>
	public void UpdateAppMinVersion(RemoteConfig rc) {
		            string minVersion = rc.m_minVersion;
		            string downloadUrl = rc.m_downloadUrl;
		            
		            ObscuredPrefs.SetString("min_version", minVersion);
		            ObscuredPrefs.SetString("update_app_url", downloadUrl);
		            
		            SendNotification("01-20");
		        }
	
	/// <summary>
	/// The coroutine runs on this MonoBehaviour, so Unity stops it if this object is destroyed or
	/// deactivated, and the callback then never runs.
	/// </summary>
	public void DownloadFile(string url, Action<WWW> callback) {
		            StartCoroutine(downloading(url, callback));
		        }
	
	/// <summary>
	/// Asks GameUtils again on every read instead of returning the cached m_curOrientation.
	/// </summary>
	public int SCREEN_ORIENTATION { get { return GameUtils.GetScreenOrientation(m_curOrientation); } }
	
	/// <summary>
	/// Pausing turns off both cameras and their UICamera input, then saves without scheduling
	/// notifications. Resuming runs resumeGame and turns the UI camera back on. The hospital camera
	/// comes back only when not in the east world, so it stays off there.
	/// </summary>
	public void SetGameRunning(bool running) {
		            if (running) {
		                resumeGame();
		                m_uiCamera.enabled = true;
		                m_uiCamera.GetComponent<UICamera>().enabled = true;

		                EastWorldMissionProxy eastWorldMissionProxy = RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;

		                if(! eastWorldMissionProxy.m_isInEastWorld) {
		                    m_hospitalCamera.enabled = true;
		                    m_hospitalCamera.GetComponent<UICamera>().enabled = true;
		                }
		            } else {
		                m_uiCamera.enabled = false;
		                m_uiCamera.GetComponent<UICamera>().enabled = false;
		                m_hospitalCamera.enabled = false;
		                m_hospitalCamera.GetComponent<UICamera>().enabled = false;
		                pauseGame(false);
		            }
		            
		            m_running = running;
		        }
	
	/// <summary>
	/// Yielding the WWW object suspends the coroutine until the request finishes.
	/// </summary>
	protected IEnumerator downloading(string url, Action<WWW> callback) {
		            WWW www = new WWW(url);
		            
		            yield return www;
		            
		            if (www.isDone) {
		                callback(www);
		            }
		        }
	
	/// <summary>
	/// Read each frame in Update and on each focus change, so a change to the Android rotation lock
	/// takes effect without a restart.
	/// </summary>
	protected bool ALLOW_AUTO_ROTATION { get { return AndroidRotationLockUtil.AllowAutorotation(); } }
	
	/// <summary>
	/// Always saves first. If the payment SDK handles exit, it is uninitialised; if the login SDK
	/// handles exit, nothing more happens. Otherwise quitting takes two presses within two seconds:
	/// a first press at 10.0 s shows a toast, and a second at 11.5 s (gap 1.5) quits. Because the
	/// stored time starts at 0, a press in the first two seconds after launch quits at once.
	/// </summary>
	protected void tryExitGame() {
		            SaveDataProxy saveDataProxy = RetrieveProxy("proxy_save_data") as SaveDataProxy;
		            saveDataProxy.Save();
		            
		            if(IAPManager.instance.IsUsingSDKExit()) {
		                IAPManager.instance.UnInit();
		            } else {
		                if(LoginManager.instance.IsUseSDKexit()) {
		                    
		                } else {
		                    float realTime = Time.realtimeSinceStartup;
		                    if (realTime - m_lastTryBackTime > 2f) {
		                        AndroidToast.ShowToastNotification(Localization.Get("text_506"));
		                    } else {
		                        Application.Quit();
		                    }
		                    // Updated on every press, so three presses each 1.5 s apart quit on
		                    // the second one.
		                    m_lastTryBackTime = realTime;
		                }
		            }
		        }
	
	/// <summary>
	/// Shared by the OS pause path, with true, and SetGameRunning(false), with false; both end by
	/// saving.
	/// </summary>
	protected void pauseGame(bool setOnNotification) {
		            NotificationProxy notificationProxy = RetrieveProxy("proxy_notification") as NotificationProxy;
		            SaveDataProxy saveDataProxy = RetrieveProxy("proxy_save_data") as SaveDataProxy;
		            
		            if (setOnNotification) {
		                notificationProxy.SetOnNotifications();
		            }
		            
		            saveDataProxy.Save();
		        }
	
	/// <summary>
	/// Refreshes state that may be stale after time away: login time, notifications, discounts,
	/// doctor statistics and avatar sync, ads and item prices. It then sends "01-24", mapped to
	/// PunishCmd, followed by "01-17".
	/// </summary>
	protected void resumeGame() {
			            NotificationProxy notificationProxy = RetrieveProxy("proxy_notification") as NotificationProxy;
			            DiscountProxy discountProxy = RetrieveProxy("proxy_discount") as DiscountProxy;
			            DoctorProxy doctorProxy = RetrieveProxy("proxy_doctor") as DoctorProxy;
			            BridgeProxy bridgeProxy = RetrieveProxy("proxy_bridge") as BridgeProxy;
			            ProfileProxy profileProxy = RetrieveProxy("proxy_profile") as ProfileProxy;
			            AdProxy adProxy = RetrieveProxy("proxy_ad") as AdProxy;
			            IAPProxy iapProxy = RetrieveProxy("proxy_iap") as IAPProxy;
			            PatientGiftProxy patientGiftProxy = RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
			            
			            // RefreshLoginTime's result becomes the first-play-today flag that decides
			            // the gift reset below.
			            bridgeProxy.IS_TODAY_FIRST_PLAY = profileProxy.RefreshLoginTime();
			            
			            notificationProxy.CleanNotifications();
			            discountProxy.InitDiscountInfo();
			            
			            doctorProxy.RefreshDoctorStatisticInfos();
			            doctorProxy.SyncSelfAvatarDoctor(false);
			            doctorProxy.SyncFriendsAvatarDoctors(null, false);
			            
			            adProxy.Refresh();
			            iapProxy.FetchItemPrice();
			            
			            if (bridgeProxy.IS_TODAY_FIRST_PLAY) {
			                // On the first play of a new day the daily gift count goes back to 0.
			                profileProxy.PROFILE_VO.m_todayGiftnum = 0;
			            }
			            
			            SendNotification("01-24");
			            SendNotification("01-17");
			        }
	
	/// <summary>
	/// Linear search by GameObject name; if names repeat, the first match in m_uiObjects wins. A
	/// miss creates a fresh placeholder panel under the UI camera each time, so two misses for one
	/// name give two separate objects.
	/// </summary>
	public GameObject GetUI(string name) {
		            foreach (GameObject go in m_uiObjects) {
		                if (go.name == name) {
		                    return go;
		                }
		            }
		            
		            GameObject shadowGo = new GameObject(name);
		            // The placeholder TabPanel is marked as a shadow before it is returned.
		            shadowGo.AddComponent<TabPanel>().SetShadow();
		            shadowGo.transform.SetParent(m_uiCamera.transform);
		            
		            return shadowGo;
		        }
	
	protected void loadDebugScene() {
		            StartCoroutine(loadingDebugScene());
		        }
	
	/// <summary>
	/// Waits one frame before loading, then brackets the additive load of the "Debug" scene with
	/// "11-44" and "11-45". It polls at each fixed update until the load is done.
	/// </summary>
	protected IEnumerator loadingDebugScene() {
		            yield return null;
		            AsyncOperation ao = null;
		            
		            SendNotification("11-44");
		            
		            ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Debug", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		            while (! ao.isDone) {
		                yield return new WaitForFixedUpdate();
		            }
		            SendNotification("11-45");
		        }
	
	#region 框架方法
	
	/// <summary>
	/// Each wrapper both registers and records the name; registering straight through m_model would
	/// leave the entry out of DestroyGame's cleanup.
	/// </summary>
	public void RegisterProxy(PureMVC.Interfaces.IProxy proxy) {
		            m_model.RegisterProxy(proxy); 
		            m_proxyNames.Add(proxy.ProxyName);
		        }
	
	public void RegisterCommand(string notificationName, Type commandType) {
		            m_controller.RegisterCommand(notificationName, commandType); 
		            m_notificationNames.Add(notificationName);
		        }
	
	public void RegisterMediator(PureMVC.Interfaces.IMediator mediator) {
		            m_view.RegisterMediator(mediator); 
		            m_mediatorNames.Add(mediator.MediatorName);
		        }
	
	/// <summary>
	/// These lookup and removal calls forward to the PureMVC cores unchanged and are virtual so a
	/// subclass can redirect them.
	/// </summary>
	public virtual PureMVC.Interfaces.IProxy RetrieveProxy(string proxyName) { return m_model.RetrieveProxy(proxyName); }
	public virtual PureMVC.Interfaces.IProxy RemoveProxy(string proxyName) { return m_model.RemoveProxy(proxyName); }
	public virtual bool HasProxy(string proxyName) { return m_model.HasProxy(proxyName); }
	
	public virtual void RemoveCommand(string notificationName) { m_controller.RemoveCommand(notificationName); }
	public virtual bool HasCommand(string notificationName) { return m_controller.HasCommand(notificationName); }
	
	public virtual PureMVC.Interfaces.IMediator RetrieveMediator(string mediatorName) { return m_view.RetrieveMediator(mediatorName); }
	public virtual PureMVC.Interfaces.IMediator RemoveMediator(string mediatorName) { return m_view.RemoveMediator(mediatorName); }
	public virtual bool HasMediator(string mediatorName) { return m_view.HasMediator(mediatorName); }
	
	/// <summary>
	/// Every SendNotification overload builds a PureMVC Notification and routes it here, so
	/// mediators and any mapped command receive it synchronously, before SendNotification returns.
	/// </summary>
	public virtual void NotifyObservers(PureMVC.Interfaces.INotification notification) { m_view.NotifyObservers(notification); }
	public virtual void SendNotification(string notificationName) {
		            NotifyObservers(new PureMVC.Patterns.Notification(notificationName));
		        }
	
	public virtual void SendNotification(string notificationName, object body) {
		            NotifyObservers(new PureMVC.Patterns.Notification(notificationName, body));
		        }
	
	public virtual void SendNotification(string notificationName, object body, string type) {
		            NotifyObservers(new PureMVC.Patterns.Notification(notificationName, body, type));
		        }
	#endregion
}
