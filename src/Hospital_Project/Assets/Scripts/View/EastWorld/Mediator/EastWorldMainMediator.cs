/*
 * Runs the east-world map as a PureMVC mediator that turns notifications into map behaviour. An
 * open notification calls Init, which binds the map object manager, resets the camera and redraws
 * each city's markers from the mission proxy. Time ticks run only while the proxy reports open;
 * they move mission cars and ambient AI cars along paths by elapsed profile time, finish timed
 * constructions and spawn cars for missions in status 2. Frame updates apply drag inertia, turn
 * cars toward their heading, follow a focused car and keep ferry sprites over hidden cars. Each
 * car group keeps parallel lists that share one index, and every camera move is clamped by
 * checkCameraPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TheKnightsOfUnity.LineRendererPro;
using DG.Tweening;
using PureMVC.Interfaces;
using System;
using BestHTTP;
using LitJson;
using com.ootii.Messages;

/// <summary>
/// 东部世界的地图场景
/// </summary>
public class EastWorldMainMediator : BaseMediator
{

    /// <summary>
    /// Orthographic camera that draws the map; Init replaces whatever was assigned with
    /// GameFacade's east-world camera, and orthographicSize is the zoom value handled by scaleMap.
    /// </summary>
    public Camera m_eCamera;

    // 摄像机的限位左上右下坐标
    public Transform emaplt;
    /// <summary>
    /// Children "ELT" and "ERB" of the camera, set in Init. checkCameraPos reads only emaprb.x for
    /// the horizontal half-extent of the view and only emaplt.y for the vertical half-extent.
    /// </summary>
    public Transform emaprb;
    // UI的限位左上右下坐标
    public Transform maplt;
    /// <summary>
    /// UI widgets "LT" and "RD" marking the map's corners. Their localPosition values are compared
    /// directly with the camera's localPosition, so both must be in one coordinate space.
    /// </summary>
    public Transform maprb;

    /// <summary>
    /// Registry of buildings, paths, road pieces and spawn points on the map. It stays null until
    /// Init, refreshEastWorldStatus returns early while it is null, and checkEveryThing calls Init
    /// when it finds it null.
    /// </summary>
    protected EastWorldObjMgr mgr;
    /// <summary>
    /// Glow effects added to cities when they are first revealed; MSG_RETURN_HOSPITAL destroys them
    /// and empties the list.
    /// </summary>
    protected List<GameObject> m_newCityEffects;

    /// <summary>
    /// Current zoom kept alongside the camera's orthographicSize; scaleMap clamps it into
    /// [m_eMinScale, m_eMaxScale], which is [0.75, 1.8] with these defaults. A larger value shows
    /// more of the map.
    /// </summary>
    public float m_eCameraScale = 0.9f;
    public float m_eMaxScale = 1.8f;
    public float m_eMinScale = 0.75f;
    /// <summary>
    /// Each frame onProcessInertia multiplies this by 0.76 and stops replaying it once sqrMagnitude
    /// falls below 0.1.
    /// </summary>
    protected Vector2 m_dragSpeed = Vector2.zero;  // 拖拽后的速度 (拖拽结束后变为惯性)

    /// <summary>
    /// Ambient AI car group of six lists, one entry per car at the same index. CreateAICar appends
    /// to all six and DestoryCar(i, true) removes index i from all six, so any new list here must
    /// join both.
    /// </summary>
    protected List<Transform> cars_AI;
    protected List<Tweener> paths_AI;
    protected List<float> startPercent_AI;
    protected List<Vector3> carPrePos_AI;
    protected List<double> carStartTime_AI;
    protected List<int> carSusTime_AI;

    /// <summary>
    /// Mission car group: cars, paths, tempMissionSave, startPercent and carPrePos share one index
    /// per car. createCar appends to each and DestoryCar(i) removes from each.
    /// </summary>
    protected List<Transform> cars;
    protected List<Tweener> paths;
    /// <summary>
    /// Mission status behind each car. checkEveryThing also reads it to avoid spawning a second car
    /// for a status that already has one.
    /// </summary>
    protected List<EastWorldMissionStatusVO> tempMissionSave;
    protected List<float> startPercent;
    protected List<Vector3> carPrePos;
    /// <summary>
    /// Read only by CheckPresent, which logs it.
    /// </summary>
    private float tempP;

    /// <summary>
    /// At most one ferry per route: boat1 with boatCar1 serves Path19_b and boat2 with boatCar2
    /// serves Path23_b. While a boat exists its car is hidden and moveBoat keeps the boat on top of
    /// it.
    /// </summary>
    protected GameObject boat1;
    protected GameObject boat2;
    protected GameObject boatCar1;
    protected GameObject boatCar2;

    /// <summary>
    /// Car the camera follows. Tapping a car or boat sets it; pinch and drag clear it.
    /// </summary>
    protected Transform n_facousCar;
    /// <summary>
    /// Gate for FacousCar. A car tap sets it false, and it becomes true when MoveCarmera's tween
    /// ends, so following starts only after the camera has arrived. The end of ShioMove's walk
    /// tween also sets it true.
    /// </summary>
    protected bool isMoving;
    private GameObject m_clusu;
    /// <summary>
    /// Time ticks left before the next Shio walk. It starts at 10 and is reset to a random 5 to 14
    /// after each walk.
    /// </summary>
    private int tShioTick = 10;
    private GameObject m_shio;
    /// <summary>
    /// Target local x of the current Shio walk. Its sign flips on every walk, so the creature paces
    /// back and forth around its spawn point.
    /// </summary>
    private float fShioPos = 0;

    /// <summary>
    /// Registers under the mediator name "EastWorldMainUI" and keeps the view object for the base
    /// class.
    /// </summary>
    public EastWorldMainMediator(GameObject viewComponent)
        : base("EastWorldMainUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    /// <summary>
    /// Only the names listed here reach HandleNotification. A new message needs an entry here as
    /// well as a case below.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        List<string> NotificationList = new List<string>();
        NotificationList.Add(MsgEnums.MSG_ON_EASTWORLD_MAIN_UI);
        NotificationList.Add(MsgEnums.MSG_RETURN_HOSPITAL);
        NotificationList.Add(MsgEnums.MSG_MOVE_CAR);
        NotificationList.Add(MsgEnums.MSG_CREATE_CAR);
        NotificationList.Add(MsgEnums.MSG_EASTMISSION_FINISH_CURE);
        NotificationList.Add(MsgEnums.MSG_EAST_REFRESH_MAP);
        NotificationList.Add(MsgEnums.MSG_GESTURE_PINCH);
        NotificationList.Add(MsgEnums.MSG_GESTURE_DRAG);
        NotificationList.Add(MsgEnums.MSG_ORIENTATION_CHANGE);
        NotificationList.Add(MsgEnums.MSG_ON_FRAME);
        NotificationList.Add(MsgEnums.MSG_GESTURE_TAP);
        NotificationList.Add(MsgEnums.MSG_TIME_TICK);
        NotificationList.Add(MsgEnums.MSG_CHANGE_LANGUAGE);
        NotificationList.Add(MsgEnums.MSG_CLUSU_CREATE);
        NotificationList.Add(MsgEnums.MSG_CLUSU_DEAD);
        NotificationList.Add(MsgEnums.MSG_SHIO_CREATE);
        NotificationList.Add(MsgEnums.MSG_SHIO_COMPLETE);
        NotificationList.Add(MsgEnums.MSG_SOMETHING_IN);
        NotificationList.Add(MsgEnums.MSG_RESET_EAST_TUTORAIL);
        return NotificationList;
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            // Init has to run before showUI because it builds mgr and the camera bounds that later
            // handlers use. The tutorial check is sent with type "0".
            case MsgEnums.MSG_ON_EASTWORLD_MAIN_UI:
                Init();
                showUI(true);
                SendNotification(MsgEnums.MSG_CHECK_EAST_TUTORAIL, null, "0");
                break;
            case MsgEnums.MSG_RETURN_HOSPITAL:
                // Effects are destroyed here, before the view is swapped back by returnUI, so they
                // do not stay in the scene after the map closes.
                if (m_newCityEffects != null)
                {
                    foreach (var o in m_newCityEffects)
                    {
                        GameObject.Destroy(o);
                    }
                    m_newCityEffects.Clear();
                }
                returnUI(MsgEnums.MSG_OFF_EASTWORLD_MAIN_UI);
                break;
            // m_isShow comes from the base mediator. Gesture, orientation, frame and tap handling
            // all stop while the map is hidden, but time ticks do not.
            case MsgEnums.MSG_GESTURE_PINCH:
                if (m_isShow)
                    onPinch(notification.Body as PinchGesture);
                break;
            case MsgEnums.MSG_GESTURE_DRAG:
                if (m_isShow)
                    onDrag(notification.Body as GestureVO);
                break;
            case MsgEnums.MSG_ORIENTATION_CHANGE:
                if (m_isShow)
                {
                    // The camera is re-clamped 0.1 seconds after an orientation change instead of
                    // at once; checkCameraPos refreshes the corner anchors when it runs.
                    SendNotification(MsgEnums.MSG_DELAY_ACTION, new DelayActionInfo(delegate
                    {
                        moveEcamera(m_eCamera.transform.localPosition);
                    }, 0.1f));
                }
                break;
            case MsgEnums.MSG_ON_FRAME:
                if (m_isShow)
                {
                    // Inertia moves the camera first. Cars are then turned by their movement since
                    // the previous frame, the focused car is followed, and boats are snapped onto
                    // their hidden cars.
                    onProcessInertia();
                    onCarMoveRotate();
                    onAiCarMoveRotate();

                    FacousCar();

                    moveBoat();
                }
                break;
            case MsgEnums.MSG_GESTURE_TAP:
                if (m_isShow)
                    onDoubleTap();
                break;
            // Received but ignored; car movement is driven by MSG_TIME_TICK.
            case MsgEnums.MSG_MOVE_CAR:
                break;
            case MsgEnums.MSG_TIME_TICK:
                // Simulation runs on ticks only while the proxy reports the east world open, even
                // when the map view is hidden.
                if (m_pxEastWorldMissionProxy.isOpen())
                {
                    moveCarPath();
                    moveAiCarPath();
                    checkEveryThing();
                    ShioMove();
                }
                break;
            case MsgEnums.MSG_CREATE_CAR:
                // Creates the car before refreshing, so a city's markers are redrawn after the
                // mission status that spawned the car is in place.
                createCar(notification.Body as EastWorldMissionStatusVO);
                AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/VehicleStart"), 0.5f, 1);
                refreshEastWorldStatus();
                break;
            case MsgEnums.MSG_EAST_REFRESH_MAP:
            case MsgEnums.MSG_EASTMISSION_FINISH_CURE:
                refreshEastWorldStatus();
                break;
            case MsgEnums.MSG_SOMETHING_IN:
                CheckPresent();
                break;
            case MsgEnums.MSG_CLUSU_CREATE:
                CreateClusu();
                break;
            case MsgEnums.MSG_CLUSU_DEAD:
                ClusuDead();
                break;
            case MsgEnums.MSG_SHIO_CREATE:
                CreateShio();
                break;
            case MsgEnums.MSG_SHIO_COMPLETE:
                ShioComplete(true);
                break;
            case MsgEnums.MSG_RESET_EAST_TUTORAIL:
                // Only resets the saved tutorial step to "0"; nothing is redrawn or sent.
                m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_tutorailStep = "0";
                break;
            case MsgEnums.MSG_CHANGE_LANGUAGE:
                if (m_isShow)
                {
                    // Labels are re-read from the proxy so the localized city names update.
                    refreshName();
                }
                break;
        }
    }

    /// <summary>
    /// Binds the proxies that supply the m_px fields used throughout, such as the mission, profile
    /// and doctor proxies. Building the UI hidden means nothing shows until
    /// MSG_ON_EASTWORLD_MAIN_UI.
    /// </summary>
    public override void OnRegister()
    {
        initUI(false);
        initProxy(
            ProxyName.SAVE_DATA_PROXY,
            ProxyName.EASTWORLD_MISSION_PROXY,
            ProxyName.PROFILE_PROXY,
            ProxyName.DOCTOR_PROXY
            );
    }

    /// <summary>
    /// Called on every open and from checkEveryThing when mgr is missing. Click handlers are
    /// cleared before they are re-added, so calling it again does not stack them.
    /// </summary>
    protected void Init()
    {
        initEastWorldMgr();

        // The zoom is reset to 0.9 and the camera placed at (684, 212) without clamping; the next
        // drag or pinch brings it inside the bounds.
        m_eCamera = GameFacade.Instance.m_eastworldCamera;
        m_eCameraScale = 0.9f;
        m_eCamera.orthographicSize = m_eCameraScale;
        m_eCamera.transform.localPosition = new Vector3(684, 212);

        // 初始化 emaplt, emaprb
        emaplt = GameFacade.Instance.m_eastworldCamera.transform.Find("ELT");
        // Corner transforms are found by name on the camera, so the camera must have children
        // "ELT" and "ERB".
        emaprb = GameFacade.Instance.m_eastworldCamera.transform.Find("ERB");
        //初始化 maplt, maprb
        maplt = m_ui.GetWidget<Transform>("LT");
        maprb = m_ui.GetWidget<Transform>("RD");

        // Mission points are refreshed before the status pass so that markers reflect the current
        // mission data.
        m_pxEastWorldMissionProxy.RefreshMissionPoint();
        refreshEastWorldStatus();
        refreshName();
        SendNotification(MsgEnums.MSG_CLOSE_CARINFO);
    }

    /// <summary>
    /// Gives each building a click handler that picks which window to open from the city's
    /// visibility, repair and mission state.
    /// </summary>
    protected void initEastWorldMgr()
    {
        mgr = m_ui.GetWidget<EastWorldObjMgr>("EastWorldObjMgr");
        for (int i = 0; i < mgr.m_Builds.Count; i++)
        {
            // Each closure gets its own copy of the index; without it, every handler would see the
            // loop's final value of i.
            var tempi = i;
            mgr.m_Builds[tempi].GetComponent<UIEventTrigger>().onClick.Clear();
            mgr.m_Builds[tempi].GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate()
            {
                AudioMgr.SharedInstance.PlayButtonClickSE();
                SendNotification(MsgEnums.MSG_CLOSE_CARINFO);
                // Hidden cities only open the city state window.
                if (!m_pxEastWorldMissionProxy.IsShowCity(mgr.m_Builds[tempi].name))
                {
                    SendNotification(MsgEnums.MSG_ON_EAST_CITY_STATE_UI, null, mgr.m_Builds[tempi].name);
                }
                else
                {
                    // 是否打开修桥
                    bool bRepaired = true;
                    // A city counts as repaired only if every name in m_Construction is in
                    // m_roadStatus. A null or empty m_Construction means repaired. For example,
                    // construction {"A","B"} with roadStatus {"A"} gives bRepaired = false.
                    if (m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Construction != null && m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Construction.Length > 0)
                    {
                        foreach (string constructName in m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Construction)
                        {
                            if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus == null)
                            {
                                // The road list is created on demand so that Contains cannot fail
                                // on a fresh save.
                                m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus = new List<string>();
                            }
                            if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(constructName))
                            {
                                bRepaired = false;
                            }
                        }
                    }
                    if (bRepaired)
                    {
                        // For repaired cities: no mission opens the city state window, an
                        // available mission point opens the mission window, a mission in any
                        // status other than 2 opens the mission state window, and status 2 falls
                        // back to the city state window.
                        if (m_pxEastWorldMissionProxy.GetMissionByCityName(mgr.m_Builds[tempi].name) == null)
                        {
                            SendNotification(MsgEnums.MSG_ON_EAST_CITY_STATE_UI, null, mgr.m_Builds[tempi].name);
                        }
                        else if (m_pxEastWorldMissionProxy.IsMissionByCityName(mgr.m_Builds[tempi].name))
                        {
                            SendNotification(MsgEnums.MSG_ON_EASTWORLD_MISSION_UI, null, mgr.m_Builds[tempi].name);
                        }
                        else if (m_pxEastWorldMissionProxy.GetMissionByCityName(mgr.m_Builds[tempi].name).m_status != 2)
                        {
                            SendNotification(MsgEnums.MSG_ON_EAST_MISSION_STATE_UI, m_pxEastWorldMissionProxy.GetMissionByCityName(mgr.m_Builds[tempi].name));
                        }
                        else
                        {
                            SendNotification(MsgEnums.MSG_ON_EAST_CITY_STATE_UI, null, mgr.m_Builds[tempi].name);
                        }
                    }
                    else
                    {
                        // For unrepaired cities, GetOtherBridgeById returns the id of a paired
                        // city, or an empty string when there is none. The build window opens for
                        // the paired city when one exists and for this city otherwise.
                        string city = m_pxEastWorldMissionProxy.GetOtherBridgeById(m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_ID);
                        if (city == string.Empty)
                            SendNotification(MsgEnums.MSG_ON_EASTWORLD_BUILD_UI, m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name));
                        else
                            SendNotification(MsgEnums.MSG_ON_EASTWORLD_BUILD_UI, m_pxEastWorldMissionProxy.GetCityById(city));
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Brings every building's visuals in line with the proxy, then shows road pieces that have
    /// been built. Markers are created only when missing and destroyed when their condition no
    /// longer holds, so repeated calls are harmless.
    /// </summary>
    protected void refreshEastWorldStatus()
    {
        if (mgr == null)
            return;
        for (int i = 0; i < mgr.m_Builds.Count; i++)
        {
            var tempi = i;
            // 显示城市VS 隐藏
            if (!m_pxEastWorldMissionProxy.IsShowCity(mgr.m_Builds[tempi].name))
            {
                // Visibility state is read from the tint of the first child SpriteRenderer: white
                // means shown. Work happens only on a change of state, so a revealed city's label
                // and effect are set up once.
                if (mgr.m_Builds[tempi].GetComponentInChildren<SpriteRenderer>().color == Color.white)
                {
                    SpriteRenderer[] sprs = mgr.m_Builds[tempi].GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spr in sprs)
                    {
                        // Dims every sprite of a hidden city with one fixed gray and hides its
                        // name label.
                        spr.color = new Color(0.2941177f, 0.2941177f, 0.2941177f);
                    }

                    Transform trName = mgr.m_Builds[tempi].Find("ebind/cityName");
                    if (trName != null)
                        trName.gameObject.SetActive(false);
                }
            }
            else
            {
                // This is an exact comparison with the dimming gray. A building tinted any other
                // color is touched by neither branch.
                if (mgr.m_Builds[tempi].GetComponentInChildren<SpriteRenderer>().color == new Color(0.2941177f, 0.2941177f, 0.2941177f))
                {
                    SpriteRenderer[] sprs = mgr.m_Builds[tempi].GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spr in sprs)
                    {
                        spr.color = Color.white;
                    }

                    Transform trName = mgr.m_Builds[tempi].Find("ebind/cityName");
                    if (trName != null)
                    {
                        trName.gameObject.SetActive(true);
                        MeshRenderer mr = trName.GetComponentInChildren<MeshRenderer>();
                        mr.sortingLayerName = "Default";
                        mr.sortingOrder = 1;
                        TextMesh textMesh = trName.GetComponentInChildren<TextMesh>();
                        LabelString text = m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Name;
                        textMesh.text = text;
                        RefreshNGUITextInfo(textMesh);
                        // CalculatePrintedSize reads NGUIText's static settings, so
                        // RefreshNGUITextInfo has to configure them from this TextMesh first.
                        var spr = NGUIText.CalculatePrintedSize(text);
                        var maxScale = Mathf.Max(spr.x, spr.y);
                        // Long names stretch the label background. For example, a printed size of
                        // 300 gives an x scale of 300 × 1.51 / 372 ≈ 1.22, while any size up to
                        // 250 keeps scale 1.
                        if (maxScale > 250)
                        {
                            trName.FindChild("bg").localScale = new Vector3(maxScale * 1.51f / 372, 1, 1);
                        }
                        else
                        {
                            trName.FindChild("bg").localScale = Vector3.one;
                        }

                        // The city's mission is created by the proxy when the city changes from
                        // dimmed to shown.
                        m_pxEastWorldMissionProxy.CreateMissionByCityId(m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_ID);

                        // 放一个Effect
                        if (mgr.m_Builds[tempi].Find("ebind/NewCityEffect") == null)
                        {
                            // One glow effect per city; the name check stops duplicates, and the
                            // list lets it be removed later.
                            var effect = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/NewCityEffect")) as GameObject;
                            effect.name = "NewCityEffect";
                            effect.transform.parent = mgr.m_Builds[tempi].Find("ebind");
                            effect.transform.localPosition = Vector3.zero;
                            effect.transform.localScale = Vector3.one;
                            if (m_newCityEffects == null)
                                m_newCityEffects = new List<GameObject>();
                            m_newCityEffects.Add(effect);
                        }
                    }
                }

                // 显示任务点 VS 隐藏
                if (m_pxEastWorldMissionProxy.IsMissionByCityName(mgr.m_Builds[tempi].name))
                {
                    // Adds a "Point" marker while the proxy reports a mission at this city and
                    // removes it once that stops.
                    if (mgr.m_Builds[tempi].Find("ebind/Point") == null)
                    {
                        var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/Point")) as GameObject;
                        s.name = "Point";
                        s.transform.parent = mgr.m_Builds[tempi].Find("ebind");
                        s.transform.localPosition = Vector3.zero;
                        s.transform.localScale = Vector3.one;
                    }
                }
                else if (mgr.m_Builds[tempi].Find("ebind/Point") != null)
                {
                    GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/Point").gameObject);
                }

                // 刷新状态
                EastWorldMissionStatusVO statusvo = m_pxEastWorldMissionProxy.GetMissionStatusByCity(mgr.m_Builds[tempi].name);

                // A null status removes all three status markers in the else branch below.
                if (statusvo != null)
                {
                    // 特殊病人
                    if (statusvo.m_bSpecialPtFound)
                    {
                        // 显示特殊病人
                        if (mgr.m_Builds[tempi].Find("ebind/SpecialPatientAlert") == null)
                        {
                            // SetLayer puts the whole prefab hierarchy on layer 16, not just its
                            // root.
                            var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/SpecialPatientAlert")) as GameObject;
                            s.name = "SpecialPatientAlert";
                            SetLayer(s.transform, 16);
                            s.transform.parent = mgr.m_Builds[tempi].Find("ebind");
                            s.transform.localPosition = new Vector3(0, 20, 0);
                            s.transform.localScale = new Vector3(1.3f, 1.3f);
                        }
                    }
                    else if (mgr.m_Builds[tempi].Find("ebind/SpecialPatientAlert") != null)
                    {
                        GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/SpecialPatientAlert").gameObject);
                    }

                    // 特殊医生--------------------------------------
                    if (!statusvo.m_bSpecialPtFound && statusvo.m_status == 4)
                    {
                        // 显示特殊医生
                        if (mgr.m_Builds[tempi].Find("ebind/Gift1") == null)
                        {
                            // The gift shows for status 4, but only when no special patient is
                            // flagged; the alert takes priority.
                            var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/Gift1")) as GameObject;
                            s.name = "Gift1";
                            SetLayer(s.transform, 16);
                            s.transform.parent = mgr.m_Builds[tempi].Find("ebind");
                        }
                    }
                    else if (mgr.m_Builds[tempi].Find("ebind/Gift1") != null)
                    {
                        GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/Gift1").gameObject);
                    }

                    // 看病--------------------------------------------
                    if (statusvo.m_status == 3)
                    {
                        // 显示收费图标
                        if (mgr.m_Builds[tempi].Find("ebind/VipCure") == null)
                        {
                            // The fee icon shows only while the status is 3.
                            var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/VipCure")) as GameObject;
                            s.name = "VipCure";
                            SetLayer(s.transform, 16);
                            s.transform.parent = mgr.m_Builds[tempi].Find("ebind");
                            s.transform.localScale = new Vector3(50, 50, 50);
                            s.transform.localPosition = new Vector3(-53f, -105f);
                        }
                    }
                    else if (mgr.m_Builds[tempi].Find("ebind/VipCure") != null)
                    {
                        GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/VipCure").gameObject);
                    }
                }
                else
                {
                    // With no status at all, any markers left from an earlier state are cleared.
                    if (mgr.m_Builds[tempi].Find("ebind/SpecialPatientAlert") != null)
                    {
                        GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/SpecialPatientAlert").gameObject);
                    }
                    if (mgr.m_Builds[tempi].Find("ebind/Gift1") != null)
                    {
                        GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/Gift1").gameObject);
                    }
                    if (mgr.m_Builds[tempi].Find("ebind/VipCure") != null)
                    {
                        GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/VipCure").gameObject);
                    }
                }

                // 建造显示
                if (m_pxEastWorldMissionProxy.isBuildStatus(m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_ID))
                {
                    // 显示building
                    if (mgr.m_Builds[tempi].Find("ebind/building") == null)
                    {
                        // While the city is in build state, one "building" marker is placed at the
                        // bind point of the first construction not yet in m_roadStatus. The break
                        // after placing it keeps it to a single marker, and the name check skips
                        // the loop once one exists.
                        for (int j = 0; j < m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Construction.Length; j++)
                        {
                            if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Construction[j]))
                            {
                                var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/building")) as GameObject;
                                Transform t = null;
                                // The bind point is found by a search for a name equal to the
                                // construction; if several match, the last one wins.
                                foreach (var tt in mgr.m_buildBind)
                                {
                                    if (tt.name == m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[tempi].name).m_Construction[j])
                                    {
                                        t = tt;
                                    }
                                }
                                s.name = "building";
                                SetLayer(s.transform, 16);
                                s.transform.parent = mgr.m_Builds[tempi].Find("ebind");
                                s.transform.position = t.position;
                                // The world position is copied from the bind point, then the
                                // marker is pushed 200 back along local z.
                                s.transform.localPosition -= new Vector3(0, 0, 200);
                                s.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

                                s.GetComponent<UIEventTrigger>().onClick.Clear();
                                s.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate()
                                {
                                    // The marker sits under "ebind", so parent.parent is the city
                                    // building that clickBuild needs.
                                    this.clickBuild(s.transform.parent.parent);
                                }));

                                // A Bridge1 construction also gets a marker at Bridge2. It is
                                // parented to the first marker, so destroying "ebind/building"
                                // removes both.
                                if (t.name == "Bridge1")  // 是桥
                                {
                                    var bridge1 = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/building")) as GameObject;

                                    Transform t1 = null;
                                    foreach (var tt in mgr.m_buildBind)
                                    {
                                        if (tt.name == "Bridge2")
                                        {
                                            t1 = tt;
                                        }
                                    }

                                    bridge1.name = "building";
                                    SetLayer(bridge1.transform, 16);
                                    bridge1.transform.parent = s.transform;
                                    bridge1.transform.position = t1.position;
                                    // After copying Bridge2's world position, local z is zeroed so
                                    // both markers share a depth relative to the first marker.
                                    bridge1.transform.localPosition = new Vector3(bridge1.transform.localPosition.x, bridge1.transform.localPosition.y, 0);
                                    bridge1.transform.localScale = Vector3.one;

                                    bridge1.GetComponent<UIEventTrigger>().onClick.Clear();
                                    bridge1.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate()
                                    {
                                        this.clickBuild(s.transform.parent.parent);
                                    }));
                                }

                                break;
                            }
                        }
                    }
                }
                else if (mgr.m_Builds[tempi].Find("ebind/building") != null)
                {
                    GameObject.Destroy(mgr.m_Builds[tempi].Find("ebind/building").gameObject);
                }
            }
        }

        // A hidden road piece is active exactly when its name is in m_roadStatus, so finished
        // constructions appear on this pass.
        for (int i = 0; i < mgr.m_hideRoads.Count; i++)
        {
            if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus == null)
            {
                m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus = new List<string>();
            }
            mgr.m_hideRoads[i].gameObject.SetActive(m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(mgr.m_hideRoads[i].name));
        }
    }

    /// <summary>
    /// Sets NGUIText's shared static state to this TextMesh's dynamic font and size, with one line
    /// and a huge region so the measurement is not wrapped or clipped. It must run before each
    /// CalculatePrintedSize call, because other code can change that shared state.
    /// </summary>
    private static void RefreshNGUITextInfo(TextMesh textMesh)
    {
        NGUIText.dynamicFont = textMesh.font;
        NGUIText.bitmapFont = null;
        NGUIText.fontSize = textMesh.fontSize;
        NGUIText.fontScale = 1f;
        NGUIText.pixelDensity = 1f;
        NGUIText.fontStyle = FontStyle.Normal;
        NGUIText.alignment = NGUIText.Alignment.Left;
        NGUIText.maxLines = 1;
        NGUIText.rectWidth = 1000000;
        NGUIText.rectHeight = 1000000;
        NGUIText.regionWidth = 1000000;
        NGUIText.regionHeight = 1000000;
        NGUIText.gradient = false;
        NGUIText.premultiply = false;
        NGUIText.symbolStyle = NGUIText.SymbolStyle.Normal;
        NGUIText.spacingX = 0f;
        NGUIText.spacingY = 0f;
        NGUIText.fontScale = 1f;
        NGUIText.Update();
    }

    /// <summary>
    /// Makes sure each building has a cityName label, disables it for hidden cities, and for shown
    /// cities sets the localized name and widens the background with the same 250-unit rule as
    /// refreshEastWorldStatus. It runs on open and on language change.
    /// </summary>
    protected void refreshName()
    {
        // Label heights depend on which city child exists: city1 or city2 use 150, city3 uses 190
        // and city4 uses 160. A building with none of these gets the origin.
        Vector3 city1 = new Vector3(0, 150, 0);
        Vector3 city2 = new Vector3(0, 150, 0);
        Vector3 city3 = new Vector3(0, 190, 0);
        Vector3 city4 = new Vector3(0, 160, 0);
        for (int i = 0; i < mgr.m_Builds.Count; i++)
        {
            int j = i;
            if (!m_pxEastWorldMissionProxy.IsShowCity(mgr.m_Builds[j].name))
            {
                var city = mgr.m_Builds[j].Find("ebind/cityName");
                if (city == null)
                {
                    var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/cityName")) as GameObject;
                    s.transform.parent = mgr.m_Builds[j].Find("ebind");
                    s.transform.localScale = Vector3.one;
                    s.transform.name = "cityName";
                    city = s.transform;
                    Vector3 temp = new Vector3(0, 0, 0);
                    // These checks run in order and the first child found wins.
                    if (mgr.m_Builds[j].Find("city1") != null)
                    {
                        temp = city1;
                    }
                    else if (mgr.m_Builds[j].Find("city2") != null)
                    {
                        temp = city2;
                    }
                    else if (mgr.m_Builds[j].Find("city3") != null)
                    {
                        temp = city3;
                    }
                    else if (mgr.m_Builds[j].Find("city4") != null)
                    {
                        temp = city4;
                    }
                    s.transform.localPosition = temp;
                }
                // The label is still created for hidden cities, so revealing one later only needs
                // to enable it.
                GameUtils.SetEnable(city, false);
            }
            else
            {
                var city = mgr.m_Builds[j].Find("ebind/cityName");
                if (city == null)
                {
                    var s = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/cityName")) as GameObject;
                    s.transform.parent = mgr.m_Builds[j].Find("ebind");
                    s.transform.localScale = Vector3.one;
                    s.transform.name = "cityName";
                    city = s.transform;
                    Vector3 temp = new Vector3(0, 0, 0);
                    if (mgr.m_Builds[j].Find("city1") != null)
                    {
                        temp = city1;
                    }
                    else if (mgr.m_Builds[j].Find("city2") != null)
                    {
                        temp = city2;
                    }
                    else if (mgr.m_Builds[j].Find("city3") != null)
                    {
                        temp = city3;
                    }
                    else if (mgr.m_Builds[j].Find("city4") != null)
                    {
                        temp = city4;
                    }
                    s.transform.localPosition = temp;
                }
                GameUtils.SetEnable(city, true);
                MeshRenderer mr = city.GetComponentInChildren<MeshRenderer>();
                mr.sortingLayerName = "Default";
                mr.sortingOrder = 1;
                TextMesh textMesh = city.GetComponentInChildren<TextMesh>();
                LabelString text = m_pxEastWorldMissionProxy.GetCityByName(mgr.m_Builds[j].name).m_Name;
                textMesh.text = text;
                RefreshNGUITextInfo(textMesh);
                var spr = NGUIText.CalculatePrintedSize(text);
                var maxScale = Mathf.Max(spr.x, spr.y);
                if (maxScale > 250)
                {
                    city.FindChild("bg").localScale = new Vector3(maxScale * 1.51f / 372, 1, 1);
                }
                else
                {
                    city.FindChild("bg").localScale = Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// Main per-tick step: mission points, construction timers, the road cooldown, the AI car
    /// count, daily reset, mission state, spawning of mission cars, and finally a visual refresh.
    /// </summary>
    protected void checkEveryThing()
    {
        // A tick can arrive before the map was ever opened, so mgr is built here when needed.
        if (mgr == null)
        {
            Init();
        }

        // A true result means mission points changed, which triggers a redraw and a broadcast.
        if (m_pxEastWorldMissionProxy.RefreshMissionPoint())
        {
            refreshEastWorldStatus();
            // 发通知
            SendNotification(MsgEnums.MSG_BROADCAST_IMPORTANT_MESSAGE, null, Localization.Get("ew_36"));
        }
        // 建造进度
        if (m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_buildStatus == null)
        {
            m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_buildStatus = new List<EastWorldBuildStatusVO>();
        }
        // Finished entries are collected here and removed after the loop, so the list is not
        // changed while it is being indexed.
        List<EastWorldBuildStatusVO> remove = new List<EastWorldBuildStatusVO>();
        // For each build entry, only the city's first unfinished construction is checked, because
        // of the break. At most one construction per entry can finish per tick.
        for (int x = 0; x < m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_buildStatus.Count; x++)
        {
            var vo = m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_buildStatus[x];
            var cityvo = m_pxEastWorldMissionProxy.GetCityById(vo.m_cityID);
            for (int y = 0; y < cityvo.m_Construction.Length; y++)
            {
                if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(cityvo.m_Construction[y]))
                {
                    var passtime = m_pxProfile.PROFILE_VO.m_time - vo.m_startTime;
                    // Done when elapsed profile time reaches that construction's time. For
                    // example, start 1000, now 1600 and time 500 gives 600 ≥ 500, so the road is
                    // added and the entry removed.
                    if (cityvo.m_ConstructTime[y] <= (int)passtime)
                    {
                        Debug.Log("造完了");
                        m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Add(cityvo.m_Construction[y]);
                        remove.Add(vo);
                        //发通知
                        SendNotification(MsgEnums.MSG_BROADCAST_IMPORTANT_MESSAGE, null, Localization.Get("ew_37"));
                    }
                    break;
                }
            }
        }
        foreach (var vo in remove)
        {
            m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_buildStatus.Remove(vo);
            SendNotification(MsgEnums.MSG_CLOSE_EAST_WINDOW, vo, "buildStatus");
        }

        // 完成建造公路
        if (m_pxEastWorldMissionProxy.GetBuildCD() != null)
        {
            // The road-building cooldown is a fixed six hours of profile time from its start. When
            // it passes, the wait record is cleared and its window closed.
            var passTime = m_pxProfile.PROFILE_VO.m_time - m_pxEastWorldMissionProxy.GetBuildCD().m_startTime;
            var cdTime = 6 * GameDefines.SECONDS_PER_HOUR;
            if (cdTime <= (int)passTime)
            {
                m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_buildWaitCD = null;
                SendNotification(MsgEnums.MSG_CLOSE_EAST_WINDOW, null, "buildCD");
                // 发通知
                SendNotification(MsgEnums.MSG_BROADCAST_IMPORTANT_MESSAGE, null, Localization.Get("ew_38"));
            }
        }

        // At most one AI car is added per tick, so an empty map fills up to five cars over five
        // ticks.
        if (cars_AI == null || cars_AI.Count < 5)
        {
            CreateAICar();
        }

        // The daily reset runs before UpdateMissionState so the day's state is cleared first.
        if (m_pxEastWorldMissionProxy.isNewDay())
        {
            m_pxEastWorldMissionProxy.ClearScanDoctor();
            m_pxEastWorldMissionProxy.LogToday();
        }
        m_pxEastWorldMissionProxy.UpdateMissionState(m_pxProfile.PROFILE_VO.m_time);
        for (int i = 0; i < m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_missionStauts.Count; i++)
        {
            var status = m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_missionStauts[i];
            // Status 2 missions need a car. tempMissionSave.Contains (which uses Equals) prevents
            // a second car for a status already driving.
            if (status.m_status == 2)
            {
                if (tempMissionSave == null)
                {
                    createCar(status);
                }
                else
                {
                    if (!tempMissionSave.Contains(status))
                    {
                        createCar(status);
                    }
                }
            }
        }
        // Redraws after all the changes above so the markers match the final state of this tick.
        refreshEastWorldStatus();
    }

    /// <summary>
    /// Spawns one ambient car on a random AI route. Its travel time is random and its progress is
    /// computed from profile time in moveAiCarPath.
    /// </summary>
    protected void CreateAICar()
    {
        if (cars_AI == null)
            cars_AI = new List<Transform>();
        if (paths_AI == null)
            paths_AI = new List<Tweener>();
        if (startPercent_AI == null)
            startPercent_AI = new List<float>();
        if (carPrePos_AI == null)
            carPrePos_AI = new List<Vector3>();
        if (carStartTime_AI == null)
            carStartTime_AI = new List<double>();
        if (carSusTime_AI == null)
            carSusTime_AI = new List<int>();

        // The prefab name comes from the proxy's random car choice, under Prefabs/EastWorld/Car/.
        var go = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/Car/" + m_pxEastWorldMissionProxy.GetRandomCar())) as GameObject;
        go.transform.parent = m_ui.transform;
        go.transform.localScale = Vector3.one;

        cars_AI.Add(go.transform);

        // The tween moves this empty object, not the car, and is used only to sample points with
        // PathGetPoint. The 360000-second duration just keeps it alive.
        GameObject target = new GameObject();
        string aiPathname;
        Vector3[] aiPathPoints = GetAIPathV3(out aiPathname);
        Tweener path_AI = target.transform.DOLocalPath(aiPathPoints, 360000f, PathType.Linear, PathMode.Sidescroller2D, 10, Color.blue).SetEase(Ease.Linear);
        // ForceInit builds the path now so PathGetPoint can be sampled before the tween's first
        // update.
        path_AI.ForceInit();
        paths_AI.Add(path_AI);

        // The car is named after its route so that route's timing can be looked up.
        go.name = aiPathname;

        var path = m_pxEastWorldMissionProxy.GetAipathByName(aiPathname);
        // Travel time comes from Random.Range with the route's m_AiMaxTime and m_AiMinTime + 1 as
        // int bounds.
        carSusTime_AI.Add(UnityEngine.Random.Range(path.m_AiMaxTime, path.m_AiMinTime + 1));

        startPercent_AI.Add(0f);
        carPrePos_AI.Add(Vector3.zero);

        // Sets this car's start percent on its path before the first position is placed.
        InitPersent(aiPathPoints[0], path_AI, startPercent_AI.Count - 1, true);

        // Start time in profile seconds; moveAiCarPath measures elapsed time from here.
        carStartTime_AI.Add(m_pxProfile.PROFILE_VO.m_time);
        go.transform.localPosition = SetZbyY(path_AI.PathGetPoint(startPercent_AI[startPercent_AI.Count - 1]));
    }

    /// <summary>
    /// Spawns the car for a mission status. It is parented to the UI's parent, unlike AI cars, and
    /// shows the first non-null doctor's avatar. Its path is the city's m_Path.
    /// </summary>
    protected void createCar(EastWorldMissionStatusVO _missionStatus)
    {
        if (cars == null)
            cars = new List<Transform>();
        if (paths == null)
            paths = new List<Tweener>();
        if (tempMissionSave == null)
            tempMissionSave = new List<EastWorldMissionStatusVO>();
        if (startPercent == null)
            startPercent = new List<float>();
        if (carPrePos == null)
            carPrePos = new List<Vector3>();

        var car = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/Car/" + _missionStatus.m_carName)) as GameObject;
        car.transform.parent = m_ui.transform.parent;
        car.transform.localScale = Vector3.one;

        cars.Add(car.transform);

        // doctor tuitu
        var tuitu = GameObject.Instantiate(Resources.Load("Prefabs/Doctor/DoctorTuitu")) as GameObject;
        tuitu.transform.parent = car.transform.Find("car/Body/DoctorHead");
        tuitu.transform.localPosition = Vector3.zero;
        tuitu.transform.localScale = Vector3.one;
        // Only the first non-null doctor id supplies the avatar.
        foreach (var str in _missionStatus.m_doctorInfoStr)
        {
            if (str != null)
            {
                tuitu.transform.GetComponent<Doctor>().SetAvatar(m_pxDoctor.GetDoctorById(str));
                break;
            }
        }
        string path = m_pxEastWorldMissionProxy.GetCityById(_missionStatus.m_cityId).m_Path;
        Vector3[] pathV3 = GetPathV3(path);

        GameObject target = new GameObject();
        // Same sampling-only path tween as the AI cars, built from the points of the city's route.
        Tweener carPath = target.transform.DOLocalPath(pathV3, 360000f, PathType.Linear, PathMode.Sidescroller2D, 10, Color.blue).SetEase(Ease.Linear);
        carPath.ForceInit();

        paths.Add(carPath);
        startPercent.Add(0f);
        carPrePos.Add(Vector3.zero);

        InitPersent(pathV3[0], carPath, startPercent.Count - 1);

        // The car is placed at its start point at once; later moves come from moveCarPath.
        car.transform.localPosition = SetZbyY(carPath.PathGetPoint(startPercent[startPercent.Count - 1]));

        tempMissionSave.Add(_missionStatus);

        car.GetComponent<UIEventTrigger>().onClick.Clear();
        // The index is looked up with IndexOf at click time because removals shift list positions
        // after the car is created.
        car.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate()
        {
            isMoving = false;
            n_facousCar = car.transform;
            MoveCarmera();
            // Shows info for the status that shares the tapped car's current index.
            SendNotification(MsgEnums.MSG_SHOW_CARINFO, tempMissionSave[cars.IndexOf(n_facousCar)]);
        }));
    }

    /// <summary>
    /// Returns the world positions of the LineRendererPro points on the path named _name. A path
    /// with that name must exist in mgr.m_Paths.
    /// </summary>
    protected Vector3[] GetPathV3(string _name)
    {
        List<Vector3> points = new List<Vector3>();
        LineRendererPro lrp = null;
        foreach (var t in mgr.m_Paths)
        {
            if (t.name == _name)
            {
                lrp = t.GetComponent<LineRendererPro>();
                break;
            }
        }
        foreach (var v in lrp.linePoints)
        {
            points.Add(v.position);
        }
        return points.ToArray();
    }

    /// <summary>
    /// Like GetPathV3, but the route name is picked at random by the proxy and handed back through
    /// pathName.
    /// </summary>
    protected Vector3[] GetAIPathV3(out string pathName)
    {
        List<Vector3> points = new List<Vector3>();
        LineRendererPro lrp = null;
        string _name = m_pxEastWorldMissionProxy.GetRandomAiPath();
        Transform tra = null;

        foreach (var t in mgr.m_AIPaths)
        {
            if (t.name == _name)
            {
                tra = t;
                break;
            }
        }
        pathName = tra.name;
        lrp = tra.GetComponent<LineRendererPro>();
        foreach (var v in lrp.linePoints)
        {
            points.Add(v.position);
        }
        return points.ToArray();
    }

    /// <summary>
    /// Only logs tempP when MSG_SOMETHING_IN arrives.
    /// </summary>
    protected void CheckPresent()
    {
        Debug.Log(tempP);
    }

    /// <summary>
    /// Places each mission car from elapsed profile time: percent = start + elapsed × (1 − start) /
    /// m_carTime. Cars whose status is no longer 2, or whose percent reaches 1, are destroyed. It
    /// also shows or hides ferries on the two water routes.
    /// </summary>
    protected void moveCarPath()
    {
        if (cars == null || cars.Count == 0)
            return;
        for (int i = 0; i < cars.Count; i++)
        {
            int t = i;
            if (tempMissionSave[t].m_status == 2)
            {
                var passTime = tempMissionSave[t].m_carTime;
                var passPer = (1 - startPercent[t]) / passTime;
                // Example: start 0.2, m_carTime 400 and 100 seconds elapsed give 0.2 + 100 × 0.002
                // = 0.4.
                var persent = ((float)(m_pxProfile.PROFILE_VO.m_time - tempMissionSave[t].m_startTime)) * passPer + startPercent[t];
                var p3 = SetZbyY(paths[t].PathGetPoint(persent));
                // A one-second linear tween smooths the step to the new point between ticks.
                cars[t].transform.DOLocalMove(p3, 1).SetEase(Ease.Linear);

                // 过船
                if (m_pxEastWorldMissionProxy.GetCityById(tempMissionSave[t].m_cityId).m_Path == "Path23_b")
                {
                    // On Path23_b, progress from 0.682 to 0.980 is a water crossing. The car is
                    // hidden and a boat shown, and the boat forwards taps to the hidden car.
                    if (persent >= 0.682f && persent <= 0.980f)
                    {
                        if (boat2 == null)
                        {
                            var b = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/boat2")) as GameObject;
                            b.transform.parent = m_ui.transform.parent;
                            b.transform.localScale = Vector3.one;
                            boat2 = b;
                            boatCar2 = cars[t].gameObject;
                            boatCar2.SetActive(false);

                            b.GetComponent<UIEventTrigger>().onClick.Clear();
                            b.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate()
                            {
                                Debug.Log(b.name);
                                n_facousCar = boatCar2.transform;
                                MoveCarmera();
                                SendNotification(MsgEnums.MSG_SHOW_CARINFO, tempMissionSave[cars.IndexOf(n_facousCar)]);
                            }));
                        }
                    }
                    else if (persent > 0.980f && boat2 != null)
                    {
                        // Past the crossing the boat is destroyed and the car shown again.
                        GameObject.Destroy(boat2);
                        boat2 = null;
                        boatCar2.SetActive(true);
                    }
                }
                // Path19_b works the same way, with a crossing from 0.840 to 0.985 using boat1.
                if (m_pxEastWorldMissionProxy.GetCityById(tempMissionSave[t].m_cityId).m_Path == "Path19_b")
                {
                    if (persent >= 0.840f && persent <= 0.985f)
                    {
                        if (boat1 == null)
                        {
                            var b = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/boat1")) as GameObject;
                            b.transform.parent = m_ui.transform.parent;
                            b.transform.localScale = Vector3.one;
                            boat1 = b;
                            boatCar1 = cars[t].gameObject;
                            boatCar1.SetActive(false);

                            b.GetComponent<UIEventTrigger>().onClick.Clear();
                            b.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate()
                            {
                                Debug.Log(b.name);
                                n_facousCar = boatCar1.transform;
                                MoveCarmera();
                                SendNotification(MsgEnums.MSG_SHOW_CARINFO, tempMissionSave[cars.IndexOf(n_facousCar)]);
                            }));
                        }
                    }
                    else if (persent > 0.985f && boat1 != null)
                    {
                        GameObject.Destroy(boat1);
                        boat1 = null;
                        boatCar1.SetActive(true);
                    }
                }

                if (persent >= 1)
                {
                    DestoryCar(t);
                }
            }
            else
            {
                // A car whose mission has left status 2 is removed at once.
                DestoryCar(t);
            }
        }
    }

    /// <summary>
    /// Same progress formula as moveCarPath, using each AI car's random travel time and recorded
    /// start time. For example, start 0, 200 seconds total and 50 elapsed give 0.25.
    /// </summary>
    protected void moveAiCarPath()
    {
        if (cars_AI == null || cars_AI.Count == 0)
            return;
        for (int i = 0; i < cars_AI.Count; i++)
        {
            int t = i;
            var passTime = carSusTime_AI[t];
            var passPer = (1 - startPercent_AI[t]) / passTime;
            var persent = ((float)(m_pxProfile.PROFILE_VO.m_time - carStartTime_AI[t])) * passPer + startPercent_AI[t];
            var p3 = SetZbyY(paths_AI[t].PathGetPoint(persent));
            cars_AI[t].transform.DOLocalMove(p3, 1).SetEase(Ease.Linear);
            if (persent >= 1)
            {
                DestoryCar(t, true);
            }
        }
    }

    /// <summary>
    /// Each frame the boat is snapped to its hidden car's world position, so it traces the car's
    /// path.
    /// </summary>
    protected void moveBoat()
    {
        if (boat2 != null)
        {
            boat2.transform.position = boatCar2.transform.position;
        }

        if (boat1 != null)
        {
            boat1.transform.position = boatCar1.transform.position;
        }
    }

    /// <summary>
    /// Removes index i from every list of the chosen group and pauses the sampling tween. This
    /// keeps the parallel lists aligned.
    /// </summary>
    protected void DestoryCar(int i, bool isAI = false)
    {
        if (!isAI)
        {
            GameObject.Destroy(cars[i].gameObject);
            cars.RemoveAt(i);
            paths[i].Pause();
            paths.RemoveAt(i);
            tempMissionSave.RemoveAt(i);
            startPercent.RemoveAt(i);
            carPrePos.RemoveAt(i);
        }
        else
        {
            GameObject.Destroy(cars_AI[i].gameObject);
            cars_AI.RemoveAt(i);
            paths_AI[i].Pause();
            paths_AI.RemoveAt(i);
            carStartTime_AI.RemoveAt(i);
            startPercent_AI.RemoveAt(i);
            carPrePos_AI.RemoveAt(i);
            carSusTime_AI.RemoveAt(i);
        }
    }

    /// <summary>
    /// Steps the start percent by 0.001 until the sampled point is within 5 units of v0, for at
    /// most 5001 steps. If the first sample is already close, the start stays as it is.
    /// </summary>
    protected void InitPersent(Vector3 v0, Tweener t, int i, bool isAi = false)
    {
        if (!isAi)
        {
            for (int j = 0; j <= 5000; j++)
            {
                var r = Vector3.Distance(t.PathGetPoint(startPercent[i]), v0);
                if (r <= 5f)
                {
                    break;
                }
                startPercent[i] = startPercent[i] + 0.001f;
            }
        }
        else
        {
            for (int j = 0; j <= 5000; j++)
            {
                var r = Vector3.Distance(t.PathGetPoint(startPercent_AI[i]), v0);
                if (r <= 5f)
                {
                    break;
                }
                startPercent_AI[i] = startPercent_AI[i] + 0.001f;
            }
        }
    }

    /// <summary>
    /// Runs every frame; the camera follows only when a car is focused and the approach tween has
    /// finished.
    /// </summary>
    protected void FacousCar()
    {
        if (n_facousCar == null)
            return;
        if (!isMoving)
            return;
        moveEcamera(n_facousCar.localPosition);
    }

    protected void MoveCarmera()
    {
        // The target is clamped at the start, and the tween then moves the camera there over 0.2
        // seconds with ease-out.
        Vector2 to = checkCameraPos(n_facousCar.localPosition);
        TweenPosition p = TweenPosition.Begin(m_eCamera.gameObject, .2f, to);
        p.method = UITweener.Method.EaseOut;
        p.onFinished.Clear();
        // Following is enabled only when the tween finishes, so FacousCar does not fight the
        // tween.
        p.onFinished.Add(new EventDelegate(delegate()
        {
            isMoving = true;
        }));
    }

    /// <summary>
    /// Pinching drops the focused car and closes car info.
    /// </summary>
    protected void onPinch(PinchGesture gesture)
    {
        n_facousCar = null;
        SendNotification(MsgEnums.MSG_CLOSE_CARINFO);
        // Example: a Delta of 70 gives 0.1, and scaleMap subtracts it from the zoom, zooming in.
        float scaleInc = gesture.Delta / 700;
        this.scaleMap(scaleInc);
    }

    /// <summary>
    /// Dragging drops the focus, updates the smoothed speed used for inertia, and moves the camera
    /// against the finger.
    /// </summary>
    protected void onDrag(GestureVO gesture)
    {
        n_facousCar = null;
        SendNotification(MsgEnums.MSG_CLOSE_CARINFO);
        if (m_dragSpeed.sqrMagnitude < 0.1f)
        {
            m_dragSpeed = gesture.m_deltaMove;
        }
        else
        {
            // Blend 60% old and 40% new. For example, speed (10, 0) with delta (0, 5) becomes (6,
            // 2).
            m_dragSpeed = m_dragSpeed * 0.6f + gesture.m_deltaMove * 0.4f;
        }

        // The offset scales with orthographicSize, so a swipe covers more of the map when zoomed
        // out.
        Vector2 offset = gesture.m_deltaMove * m_eCamera.orthographicSize * 2;
        Vector2 newposition = m_eCamera.transform.localPosition;
        Vector2 tempPosition = newposition - offset;

        moveEcamera(tempPosition);
    }

    protected void onProcessInertia()
    {
        // Inertia runs only with no fingers down. Replaying the speed through onDrag leaves the
        // speed unchanged, because the 0.6/0.4 blend of a value with itself is itself, and the
        // 0.76 decay follows. It also clears the focused car.
        if (m_dragSpeed.sqrMagnitude >= 0.1f && Input.touchCount == 0)
        {
            GestureVO t = new GestureVO();
            t.m_deltaMove = m_dragSpeed;
            onDrag(t);
            m_dragSpeed *= 0.76f;
        }
    }

    /// <summary>
    /// Turns each mission car toward its movement since the last frame and flips its y scale when
    /// facing left, so the sprite is not drawn upside down.
    /// </summary>
    protected void onCarMoveRotate()
    {
        if (cars == null || cars.Count == 0)
            return;
        for (int i = 0; i < cars.Count; i++)
        {
            int t = i;
            if (tempMissionSave[t].m_status == 2)
            {
                // The heading is atan2(dx, dy) in degrees, minus 90 and wrapped to [0, 360).
                // Moving along +x gives 90 − 90 = 0. No movement gives atan2(0, 0) = 0, which
                // becomes 270.
                var z = Mathf.Atan2((cars[t].localPosition.x - carPrePos[t].x), (cars[t].localPosition.y - carPrePos[t].y)) * 57.29578f;//弧度角换中为单位
                z -= 90;
                if (z < 0)
                    z += 360;
                var actualZ = cars[t].eulerAngles.z;
                if (actualZ < 0)
                {
                    actualZ += 360;
                }

                // The flip uses the current world z angle: angles in [90, 270) mirror the sprite
                // vertically.
                if (actualZ >= 0 && actualZ < 90)
                {
                    cars[t].localScale = new Vector3(1, 1, 1);
                }
                else if (actualZ >= 90 && actualZ < 270)
                {
                    cars[t].localScale = new Vector3(1, -1, 1);
                }
                else
                {
                    cars[t].localScale = new Vector3(1, 1, 1);
                }

                // A heading of exactly 270, which is also the result for no movement, skips both
                // rotation and the carPrePos update.
                if (Mathf.Abs(z - 270) < float.Epsilon)
                    continue;
                // A zero carPrePos marks a car with no previous sample, so its first rotation is 0
                // rather than an angle measured from the origin.
                if (carPrePos[t] != Vector3.zero)
                    cars[t].rotation = Quaternion.Euler(0, 0, -z);
                else
                    cars[t].rotation = Quaternion.Euler(0, 0, 0);
                carPrePos[t] = cars[t].localPosition;
            }
        }
    }

    /// <summary>
    /// Same heading and flip logic as onCarMoveRotate for AI cars, without a status check.
    /// </summary>
    protected void onAiCarMoveRotate()
    {
        if (cars_AI == null || cars_AI.Count == 0)
            return;
        for (int i = 0; i < cars_AI.Count; i++)
        {
            int t = i;
            var z = Mathf.Atan2((cars_AI[t].localPosition.x - carPrePos_AI[t].x), (cars_AI[t].localPosition.y - carPrePos_AI[t].y)) * 57.29578f;//弧度角换中为单位
            z -= 90;
            if (z < 0)
                z += 360;
            var actualZ = cars_AI[t].eulerAngles.z;
            if (actualZ < 0)
            {
                actualZ += 360;
            }

            if (actualZ >= 0 && actualZ < 90)
            {
                cars_AI[t].localScale = new Vector3(1, 1, 1);
            }
            else if (actualZ >= 90 && actualZ < 270)
            {
                cars_AI[t].localScale = new Vector3(1, -1, 1);
            }
            else
            {
                cars_AI[t].localScale = new Vector3(1, 1, 1);
            }

            if (Mathf.Abs(z - 270) < float.Epsilon)
                continue;
            if (carPrePos_AI[t] != Vector3.zero)
                cars_AI[t].rotation = Quaternion.Euler(0, 0, -z);
            else
                cars_AI[t].rotation = Quaternion.Euler(0, 0, 0);
            carPrePos_AI[t] = cars_AI[t].localPosition;
        }
    }

    /// <summary>
    /// Accepts either a city building or a "building" marker; a marker is mapped to its parent
    /// before the city is looked up by name.
    /// </summary>
    protected void clickBuild(Transform partent)
    {
        if (partent.name == "building")
        {
            partent = partent.parent;
        }
        SendNotification(MsgEnums.MSG_ON_EASTWORLD_BUILD_UI, m_pxEastWorldMissionProxy.GetCityByName(partent.name));
    }

    #region 缩放
    /// <summary>
    /// New zoom = current − scaleInc, clamped. For example, 0.9 with an increment of 0.2 gives 0.7,
    /// which is clamped to 0.75. A change below float.Epsilon returns before any camera move.
    /// </summary>
    protected void scaleMap(float scaleInc, bool instant = true)
    {
        float nInMapScale = m_eCameraScale - scaleInc;
        if (nInMapScale > m_eMaxScale)
        {
            nInMapScale = m_eMaxScale;
        }
        else if (nInMapScale < m_eMinScale)
        {
            nInMapScale = m_eMinScale;
        }
        if (Mathf.Abs(m_eCameraScale - nInMapScale) < float.Epsilon)
            return;
        m_eCameraScale = nInMapScale;
        // instant sets the size now; otherwise it tweens over 0.2 seconds and re-clamps when the
        // tween finishes.
        if (instant)
        {
            m_eCamera.orthographicSize = m_eCameraScale;
        }
        else
        {
            TweenCameraSize t = TweenCameraSize.Begin(m_eCamera.gameObject, .2f, m_eCameraScale);
            t.method = UITweener.Method.EaseOut;
            t.onFinished.Clear();
            t.onFinished.Add(new EventDelegate(delegate()
            {
                moveEcamera(m_eCamera.transform.localPosition);
            }));
        }

        // This re-clamp runs right away in both modes; in tween mode it uses the size before the
        // tween.
        this.moveEcamera(m_eCamera.transform.localPosition);
    }

    /// <summary>
    /// Clamps a camera position so the view's half-extents stay inside the map corners. The result
    /// is a Vector2, so callers get z = 0.
    /// </summary>
    protected Vector2 checkCameraPos(Vector3 newPos)
    {
        // 左上xy，右下xy
        emaprb.GetComponent<UIWidget>().UpdateAnchors();
        // Anchors are refreshed first so the corner offsets match the current screen and zoom.
        emaplt.GetComponent<UIWidget>().UpdateAnchors();

        var tmpPos = newPos;
        float finalX = tmpPos.x, finalY = tmpPos.y;

        // 右边界
        if (tmpPos.x > (maprb.localPosition.x - emaprb.localPosition.x))
        {
            // 摄像头右下点 靠近 地图右下点
            finalX = (maprb.localPosition.x - emaprb.localPosition.x);
        }

        // The left check runs after the right one, so when the map is narrower than the view the
        // left bound wins. For example, maprb.x 2000 and emaprb.x 300 cap x at 1700.
        if (tmpPos.x < (maplt.localPosition.x + emaprb.localPosition.x))
        {
            finalX = (maplt.localPosition.x + emaprb.localPosition.x);
        }

        if (tmpPos.y > (maplt.localPosition.y - emaplt.localPosition.y))
        {
            finalY = (maplt.localPosition.y - emaplt.localPosition.y);
        }

        // The bottom check likewise overrides the top when the map is shorter than the view.
        if (tmpPos.y < (maprb.localPosition.y + emaplt.localPosition.y))
        {
            finalY = (maprb.localPosition.y + emaplt.localPosition.y);
        }

        return new Vector2(finalX, finalY);
    }

    /// <summary>
    /// Every camera move goes through here, so the position always ends up clamped with z set to 0.
    /// </summary>
    protected void moveEcamera(Vector3 target)
    {
        m_eCamera.transform.localPosition = checkCameraPos(target);
    }

    /// <summary>
    /// A tap toggles between two zooms: with the defaults, maxScale = min(2.6, 1.8) = 1.8 and
    /// minCityScale = max(0.2, 0.75) = 0.75. Both use the tweened mode of scaleMap.
    /// </summary>
    protected void onDoubleTap()
    {
        float maxScale = Mathf.Min(2.6f, m_eMaxScale);
        float minCityScale = Mathf.Max(0.2f, m_eMinScale);
        float currentInMapScale = m_eCameraScale;
        // From 0.9 this passes 0.9 − 1.8 = −0.9, giving zoom 1.8. From 1.8 it passes 1.05, giving
        // 0.75.
        if (currentInMapScale >= minCityScale && currentInMapScale < maxScale)
        {
            scaleMap(currentInMapScale - maxScale, false);
        }
        else
        {
            scaleMap(currentInMapScale - minCityScale, false);
        }
    }
    #endregion

    /// <summary>
    /// Sets the layer on the transform and, recursively, on all its descendants.
    /// </summary>
    protected void SetLayer(Transform parent, int layerID)
    {
        parent.gameObject.layer = layerID;
        foreach (Transform t in parent)
        {
            SetLayer(t, layerID);
        }
    }

    /// <summary>
    /// Ties depth to vertical position, z = y + mgr.baseY, so overlapping sprites are ordered by
    /// their height on the map.
    /// </summary>
    protected Vector3 SetZbyY(Vector3 v)
    {
        return new Vector3(v.x, v.y, v.y + mgr.baseY);
    }

    /// <summary>
    /// Only one Clusu exists at a time. It spawns at a random point from mgr.m_Clusus, gets random
    /// HP, and is announced.
    /// </summary>
    protected void CreateClusu()
    {
        if (m_clusu != null)
        {
            return;
        }

        m_clusu = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/EastWorld/Clusu"));
        int index = UnityEngine.Random.Range(0, mgr.m_Clusus.Count);
        Transform parentPoint = mgr.m_Clusus[index];
        // With worldPositionStays false the prefab keeps its local values under the spawn point,
        // and its position is then zeroed onto it.
        m_clusu.transform.SetParent(parentPoint, false);
        m_clusu.transform.localPosition = Vector3.zero;

        ClusuBlood clusuBlood = m_clusu.GetComponent<ClusuBlood>();
        clusuBlood.RandomHp(); 

        //发通知
        SendNotification(MsgEnums.MSG_BROADCAST_IMPORTANT_MESSAGE, null, Localization.Get("ew_120"));
    }

    /// <summary>
    /// Removes the Clusu, opens the completion window and reports the defeat time to the proxy.
    /// Nothing happens if no Clusu exists.
    /// </summary>
    protected void ClusuDead()
    {
        if (m_clusu == null)
        {
            return;
        }

        GameObject.Destroy(m_clusu);
        m_clusu = null;
        SendNotification(MsgEnums.MSG_ON_EAST_MISSION_COMPLETE_UI);
        m_pxEastWorldMissionProxy.OnClusuDead(m_pxProfile.PROFILE_VO.m_time);
    }
    
    /// <summary>
    /// Only one Shio exists at a time. It spawns at a random point from mgr.m_Shio, and tapping it
    /// opens the Shio window.
    /// </summary>
    protected void CreateShio()
    {
        if (m_shio != null)
        {
            return;
        }

        m_shio = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/EastWorld/Shio"));
        int index = UnityEngine.Random.Range(0, mgr.m_Shio.Count);
        Transform parentPoint = mgr.m_Shio[index];
        m_shio.transform.SetParent(parentPoint, false);
        m_shio.transform.localPosition = Vector3.zero;

        var trg = m_shio.GetComponent<UIEventTrigger>();
        trg.onClick.Clear();
        trg.onClick.Add(new EventDelegate(delegate()
        {
            SendNotification(MsgEnums.MSG_ON_SHIO_UI);
        }));
    }
    /// <summary>
    /// Removes the Shio and reports to the proxy through the same OnClusuDead call as ClusuDead,
    /// but opens no completion window.
    /// </summary>
    protected void ShioComplete(bool bComplete)
    {
        if (m_shio == null)
        {
            return;
        }

        GameObject.Destroy(m_shio);
        m_shio = null;
        m_pxEastWorldMissionProxy.OnClusuDead(m_pxProfile.PROFILE_VO.m_time);
    }

    /// <summary>
    /// On each tick while a Shio exists, counts down and then starts a two-second walk to a new
    /// local x, alternating sides.
    /// </summary>
    protected void ShioMove()
    {
        if (m_shio == null)
        {
            return;
        }
        --tShioTick;
        if (tShioTick > 0)
        {
            return;
        }
        // A non-positive position picks a new target in [5, 50); a positive one picks its
        // negative, so each walk goes to the opposite side.
        if (fShioPos <= 0)
        {
            fShioPos = UnityEngine.Random.Range(5f, 50f);
        }
        else
        {
            fShioPos = -UnityEngine.Random.Range(5f, 50f);
        }
        var ani = m_shio.GetComponent<Animator>();
        ani.Play("Shio_walk");
        ani.SetBool("Walk", true);
        ani.SetInteger("Jump", 0);
        // The sprite is mirrored on x to face the direction of travel.
        if (fShioPos > 0)
        {
            m_shio.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            m_shio.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        TweenPosition tp = TweenPosition.Begin(m_shio.gameObject, 2f, new Vector3(fShioPos, 0f, 0f));
        tp.onFinished.Clear();
        // When the walk ends the animator returns to standing. isMoving is set true here too, the
        // same flag FacousCar checks.
        tp.onFinished.Add(new EventDelegate(delegate()
        {
            ani.Play("Shio_stand");
            ani.SetBool("Walk", false);
            ani.SetInteger("Jump", 0);
            isMoving = true;
        }));
        // The next walk starts after 5 to 14 ticks, since the int Random.Range excludes its upper
        // bound.
        tShioTick = UnityEngine.Random.Range(5, 15);
    }
}
