/*
 * Runs one sickroom on the hospital map. It keeps the waiting queue, therapy slot, therapy
 * machine, doctor figure, promotion effect and static-item visibility in step with the room status
 * from the sickroom proxy. OnRegister must run before AddStaticItem, because it creates
 * m_staticItems, and AddStaticItem then sorts items into roles by type. Patients are requested
 * from reception with "03-01" for empty areas and released with "03-02", and the line then moves
 * up one slot. Most handlers act only when the notification type matches this room's id. "01-06",
 * "04-01" and "10-22" are handled by every room.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

public class SickroomMediator : BaseMediator
{
    // cache
    public List<IStaticMapItem> m_staticItems;

    // init/destroy
    protected string m_sickroomId;
    protected SickroomVO m_sickroomVO;
    /// <summary>
    /// Fetched once in OnRegister; every later status check reads this same reference.
    /// </summary>
    protected SickroomStatusVO m_sickroomStatus;
    // data
    protected List<WaittingArea> m_waittingAreas;
    /// <summary>
    /// Spot where the patient under treatment stands; its _people is that patient or null.
    /// </summary>
    protected WaittingArea m_therapyArea;
    protected TherapyMachine m_therapyMachine;
    /// <summary>
    /// Its _people holds the Doctor figure currently placed for this room.
    /// </summary>
    protected WaittingArea m_doctorPosition;
    protected int m_doctorZOffset;
    protected IStaticMapItem m_sickroomCenter;
    /// <summary>
    /// Patient created by showFirstPatient; kept so its notation and flag can be cleared later.
    /// </summary>
    protected Patient m_firstPatient;
    /// <summary>
    /// Pooled skill-level effect shown under the doctor; returned to the pool whenever the doctor
    /// figure is replaced.
    /// </summary>
    protected GameObject m_sickroomDoctorEffect;
    /// <summary>
    /// Pooled promotion effect over the room centre, present only while the promotion proxy lists
    /// this room's sick name.
    /// </summary>
    protected GameObject m_sickroomEX;
    /// <summary>
    /// Resolved lazily from the type 13 item in refreshBubbleStatus.
    /// </summary>
    private SickroomCenter m_center;

    public SickroomMediator(string mediatorName, string sickroomId) : base(mediatorName)
    {
        m_sickroomId = sickroomId;
        m_waittingAreas = new List<WaittingArea>();
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>
        {
            "01-06",
            "10-03",
            "04-01",
            "06-09",
            "06-11",
            "06-13",
            "05-04",
            "06-22",
            "10-22",
            "09-20",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "01-06":
                // No room filter here, so every sickroom advances by the same dt. The body must be
                // a boxed float or the unboxing cast throws.
                updateSickroomTime((float)notification.Body);
                break;
            case "06-11":
                if (notification.Type == m_sickroomId)
                {
                    updateSickroomTime((float)notification.Body);
                }
                break;
            case "06-13":
                if (notification.Type == m_sickroomId)
                {
                    SendNotification("02-05");
                    showFirstPatient();
                }
                break;
            case "10-03":
                if (notification.Type == m_sickroomId)
                {
                    // Item visibility is refreshed before branching, so the new status is already
                    // shown when patients are requested or dismissed.
                    refreshStatus();

                    if (m_sickroomStatus.m_status == SickroomStatus.SS_FREE)
                    {
                        startAskPatients();
                    }
                    else if (m_sickroomStatus.m_status == SickroomStatus.SS_SUCCESS
                        || m_sickroomStatus.m_status == SickroomStatus.SS_FAILED)
                    {
                        m_therapyMachine.Idle();
                        // On success or failure the machine stops and all queued patients leave,
                        // except the first patient.
                        dismissWaittingPatients();
                    }
                    else if (m_sickroomStatus.m_status == SickroomStatus.SS_INVALIDABLE)
                    {
                        if (m_firstPatient != null)
                        {
                            m_firstPatient.CleanNotation();
                            m_firstPatient.m_isFirstPatient = false;
                        }
                    }
                    else if (m_sickroomStatus.m_status == SickroomStatus.SS_RESEARCH_LEVEL_1)
                    {
                        SendNotification("17-05", null, string.Format(Localization.Get("text_172"), m_sickroomVO.m_displayName));
                        // play sound
                        AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_08", true));
                    }
                    else if (m_sickroomStatus.m_status == SickroomStatus.SS_RESEARCH_LEVEL_2)
                    {
                        SendNotification("17-05", null, string.Format(Localization.Get("text_173"), m_sickroomVO.m_displayName));
                        // play sound
                        AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_09", true));
                    }
                                        
                    // No animation here. refreshDoctor itself returns early for the invisible,
                    // broken and invalidable states.
                    refreshDoctor(false);
                }
                break;
            case "04-01":
                if (m_sickroomStatus.m_status == SickroomStatus.SS_FREE)
                {
                    // Integer division staggers rooms by the number NumberConvert.FindInt takes
                    // from the room id. Example: 1 or 2 gives 0, so patients are created now; 5
                    // gives (5-1)/2 = 2, so the delay value is 2 * 0.25 = 0.5.
                    int delay = (NumberConvert.FindInt(m_sickroomId) - 1) / 2;
                    if (delay == 0)
                    {
                        initWaittingPatients();
                    }
                    else
                    {
                        SendNotification("01-07", new DelayActionInfo(() =>
                        {
                            initWaittingPatients();
                        }, delay * 0.25f));
                    }
                }
                // The buff, doctor and status refresh run whatever the status.
                createBuff();
                refreshDoctor(false);
                refreshStatus();
                break;
            case "10-22":
                // Waits until the hospital is built, since createBuff needs the centre item for
                // its position.
                if (m_pxBridge.HOSPITAL_CREATE_DONE)
                {
                    createBuff();
                }
                break;
            case "06-09":
                // This filter uses the VO id rather than m_sickroomId.
                if (m_sickroomVO.m_id == notification.Type)
                {
                    refreshDoctor(true);
                    if (m_sickroomStatus.m_status == SickroomStatus.SS_FREE)
                    {
                        // While the room is free, losing the doctor dismisses everyone. Having a
                        // doctor with an empty therapy slot requests patients.
                        if (string.IsNullOrEmpty(m_sickroomStatus.m_doctor))
                        {
                            dismissWaittingPatients();
                        }
                        else
                        {
                            if (m_therapyArea._people == null)
                            {
                                startAskPatients();
                            }                            
                        }
                    }
                }
                break;
            case "09-20":
                // Matches on the assigned doctor's id. force rebuilds the figure even when it is
                // the same doctor.
                if (m_sickroomStatus.m_doctor == notification.Type)
                {
                    refreshDoctor(true, true);
                }
                break;
            case "05-04":            // different constroom may receive the same notification,
                // Handled only while m_checkFirstPatient is false. m_firstPatient must already
                // exist, because it is dereferenced without a check.
                if (notification.Type == m_sickroomId && !m_sickroomStatus.m_checkFirstPatient)
                {
                    m_firstPatient.CleanNotation();
                    if (m_sickroomStatus.m_status == SickroomStatus.SS_BROKEN)
                    {
                        SendNotification("11-25", notification.Body, notification.Type);
                    }
                }
                break;
            case "06-22":
                if (notification.Type == m_sickroomId)
                {
                    // The boolean body is the misdiagnose flag.
                    onFinishPatient((bool)notification.Body);
                }
                break;
        }
    }

    public override void OnRegister()
    {
        initProxy("proxy_sickroom", "proxy_profile", "proxy_hospital", "proxy_sick", "proxy_doctor", "proxy_promotion", "proxy_patient_gift", "proxy_remote_config");

        m_sickroomVO = m_pxSickroom.GetSickroomById(m_sickroomId);
        m_sickroomStatus = m_pxSickroom.GetSickroomStatusById(m_sickroomId);

        m_staticItems = new List<IStaticMapItem>();

        m_sickroomDoctorEffect = null;

        // m_staticItems is still empty here, so only the bubble refresh runs, and it returns early
        // for lack of a centre item.
        refreshStatus();
    }

    /// <summary>
    /// Type 9 items add waiting areas, which accumulate in order and form the queue (index 0 is the
    /// front). Types 11, 12, 13 and 14 set single roles, and a later item of the same type replaces
    /// the earlier one. Every item is kept in m_staticItems for visibility refreshes.
    /// </summary>
    public void AddStaticItem(IStaticMapItem smi)
    {
        m_staticItems.Add(smi);

        switch (smi.STATIC_ITEM_VO.m_type)
        {
            case 11:
                m_therapyArea = new WaittingArea(smi.STATIC_ITEM_VO.m_x, smi.STATIC_ITEM_VO.m_y);
                break;
            case 9:
                GameUtils.AddWaittingAreas(m_waittingAreas, smi.STATIC_ITEM_VO);
                break;
            case 12:
                m_therapyMachine = smi.GO.GetComponent<TherapyMachine>();
                break;
            case 13:
                m_sickroomCenter = smi;
                // Clicking the centre sends a harvest request tagged with this room's id.
                m_sickroomCenter.CLICK_CALLBACK = () =>
                {
                    SendNotification("02-01", "harvest", m_sickroomId);
                };
                break;
            case 14:
                m_doctorPosition = new WaittingArea(smi.STATIC_ITEM_VO.m_x, smi.STATIC_ITEM_VO.m_y);
                // The doctor's z offset and facing come from the marker item and are applied in
                // refreshDoctor.
                m_doctorZOffset = smi.STATIC_ITEM_VO.m_zOrder;
                m_doctorPosition._direction = smi.STATIC_ITEM_VO.m_dir;
                break;


        }
    }

    public int SICKROOM_CENTER_X
    {
        // Needs a type 13 item to have been added; otherwise m_sickroomCenter is null and this
        // throws.
        get { return m_sickroomCenter.GRID_X; }
    }

    public int SICKROOM_CENTER_Y
    {
        get { return m_sickroomCenter.GRID_Y; }
    }

    public bool IsCurrentPatientVIP
    {
        get
        {
            // True only while the room is free and someone occupies the therapy slot.
            if (m_sickroomStatus.m_status == SickroomStatus.SS_FREE && m_therapyArea._people != null)
                return m_therapyArea._people.IS_VIP;
            return false;
        }
    }

    // patient

    protected void showFirstPatient()
    {
        // Any exception ends the method silently. For example, with no waiting areas the first
        // line throws and no patient is shown.
        try
        {
            var waittingArea = m_waittingAreas[0];

            // create patient
            SendNotification("05-05", null, m_sickroomId);
            m_firstPatient = m_pxBridge.CREATED_PATIENT;
            m_pxHospital.TILE_MAP.AddMoveableItem(m_firstPatient, waittingArea);
            // The first patient takes the front waiting slot.
            waittingArea._people = m_firstPatient;
            if (m_firstPatient.m_notation != null)
            {
                m_firstPatient.m_notation.PlayLoop();
            }

            SendNotification("02-10", waittingArea);

            SendNotification("02-03", 1.2f, false.ToString());
        }
        catch (System.Exception)
        {
        }
    }

    // tick

    protected void updateSickroomTime(float dt)
    {
        // Time is advanced before refreshStatus, so the branch below sees the updated status.
        m_pxSickroom.UpdateTime(m_sickroomId, dt);
        refreshStatus();

        if (m_therapyMachine == null || m_therapyArea == null)
            return;
        // Once the therapy spot reports arrival, the room's doctor decides the look. Without a
        // doctor the machine idles and the patient is visible. With a doctor the machine runs, in
        // VIP mode if the patient is VIP, and the patient's object is hidden.
        if (m_sickroomStatus.m_status == SickroomStatus.SS_FREE && m_therapyArea.IsArrived() == true)
        {
            if (string.IsNullOrEmpty(m_sickroomStatus.m_doctor) == true)
            {
                m_therapyMachine.Idle();
                if (m_therapyArea._people.gameObject.activeSelf == false)
                {
                    GameUtils.SetEnable(m_therapyArea._people.gameObject, true);
                }
            }
            else
            {
                m_therapyMachine.Working(m_therapyArea._people.IS_VIP);
                if (m_therapyArea._people.gameObject.activeSelf == true)
                {
                    GameUtils.SetEnable(m_therapyArea._people.gameObject, false);
                }
            }
        }
        else if (m_sickroomStatus.m_status == SickroomStatus.SS_FREE
             || m_sickroomStatus.m_status == SickroomStatus.SS_SUCCESS
             || m_sickroomStatus.m_status == SickroomStatus.SS_FAILED
            )
        {
            // Any other free case, plus success or failure, leaves the machine idle.
            m_therapyMachine.Idle();
        }
    }

    /// <summary>
    /// Releases the treated patient with a miss or happy effect and an emoji, then moves the front
    /// of the queue into therapy. The gift roll uses Random.value against the gift's drop chance.
    /// Example: chance 0.3 and a value of 0.2 gives a gift emoji if the remote flag and canGiveGift
    /// allow it, and otherwise the plain finish emoji.
    /// </summary>
    protected void onFinishPatient(bool misdiagnose)
    {
        if (m_therapyArea == null)
            return;
        if (m_therapyArea._people != null)
        {
            if (m_therapyArea._people.gameObject.activeSelf == false)
                GameUtils.SetEnable(m_therapyArea._people.gameObject, true);

            // notify finish
            if (misdiagnose)
            {
                (m_therapyArea._people as Patient).ShowMissEffect();
                (m_therapyArea._people as Patient).AddFinishEmoji(false);

            }
            else
            {
                (m_therapyArea._people as Patient).ShowHappyEffect();

                var patient = m_therapyArea._people as Patient;
                var gift = m_pxPatientGift.GetCollectibleGiftById(patient.m_patientVO.m_collectibleGiftID);
                var posibility = gift == null ? 0 : gift.m_droppedPossibility;
                if (Random.value <= posibility)
                {
                    if (m_pxRemoteConfig.IsEnable("AllowPatientGift") && m_pxPatientGift.canGiveGift())
                        (m_therapyArea._people as Patient).AddGiftEmoji();
                    else
                        (m_therapyArea._people as Patient).AddFinishEmoji();
                }
                else
                {
                    (m_therapyArea._people as Patient).AddFinishEmoji();
                }
            }

            // The patient is handed off with "03-02" and the slot is freed before the next patient
            // moves in.
            SendNotification("03-02", m_therapyArea._people);
            m_therapyArea._people = null;
        }

        // Only a free room pulls the next patient forward. That patient's collider is disabled
        // while walking to therapy.
        if (m_waittingAreas.Count > 0 && m_sickroomStatus.m_status == SickroomStatus.SS_FREE)
        {
            if (m_waittingAreas[0]._people != null)
            {
                PathCache.Inst.TrackDstSickRoom(m_therapyArea);
                m_waittingAreas[0]._people.AddDest(m_therapyArea);
                m_therapyArea._people = m_waittingAreas[0]._people;
                ((m_therapyArea._people) as Patient).EnableCollider(false);
                m_waittingAreas[0]._people = null;
            }

            // Runs even when the front slot was empty, so the queue still shifts and refills.
            refreshWaittingArray();
        }
    }

    protected void startAskPatients()
    {
        if (m_therapyArea == null)
            return;
        if (m_therapyArea._people == null)
        {
            SendNotification("03-01", m_therapyArea, m_sickroomVO.m_id);
        }

        for (int i = 0; i < m_waittingAreas.Count; i++)
        {
            if (m_waittingAreas[i]._people == null)
            {
                SendNotification("03-01", m_waittingAreas[i], m_sickroomVO.m_id);
            }
        }
    }

#region Handle Waitting Patient
    /// <summary>
    /// Moves each occupied slot i to slot i-1 in a single upward pass, so gaps close one step per
    /// call. Example: [empty, A, B] becomes [A, B, empty]. A fresh patient is then requested for
    /// the emptied last slot. Needs at least one area; onFinishPatient checks Count &gt; 0 before
    /// calling.
    /// </summary>
    protected void refreshWaittingArray()
    {
        for (int i = 1; i < m_waittingAreas.Count; i++)
        {
            var fromArea = m_waittingAreas[i];
            var toArea = m_waittingAreas[i - 1];

            if (fromArea._people != null)
            {
                fromArea._people.AddDest(toArea);
                toArea._people = fromArea._people;
                fromArea._people = null;
            }
        }

        if (m_waittingAreas[m_waittingAreas.Count - 1]._people == null)
        {
            SendNotification("03-01", m_waittingAreas[m_waittingAreas.Count - 1], m_sickroomVO.m_id);
        }
    }

    /// <summary>
    /// The therapy patient is made visible again before being released. Waiting patients flagged
    /// m_isFirstPatient stay in place.
    /// </summary>
    protected void dismissWaittingPatients()
    {
        if (m_therapyArea == null)
            return;
        //these patient have zero chance to stay in waitting area, to be therapy area.
        if (m_therapyArea._people != null)
        {
            GameUtils.SetEnable((m_therapyArea._people).gameObject, true);
            SendNotification("03-02", m_therapyArea._people);
            m_therapyArea._people = null;
        }
        for (int i = 0; i < m_waittingAreas.Count; i++)
        {
            if (m_waittingAreas[i]._people != null && !(m_waittingAreas[i]._people as Patient).m_isFirstPatient)
            {
                SendNotification("03-02", m_waittingAreas[i]._people);
                m_waittingAreas[i]._people = null;
            }
        }
    }

    /// <summary>
    /// Fills every waiting area and the therapy slot with new patients in one go. The therapy
    /// patient is hidden, has its collider off, and the machine starts working. It needs
    /// m_therapyArea and m_therapyMachine to be set already.
    /// </summary>
    protected void initWaittingPatients()
    {
        Patient patient = null;
        for (int i = 0; i < m_waittingAreas.Count; i++)
        {
            var waittingArea = m_waittingAreas[i];

            SendNotification("05-01", "Hospital", m_sickroomId);
            patient = m_pxBridge.CREATED_PATIENT;
            m_pxHospital.TILE_MAP.AddMoveableItem(patient, waittingArea);
            waittingArea._people = patient;
        }

        SendNotification("05-01", "Hospital", m_sickroomId);
        patient = m_pxBridge.CREATED_PATIENT;
        patient.EnableCollider(false);
        m_pxHospital.TILE_MAP.AddMoveableItem(patient, m_therapyArea);
        m_therapyArea._people = patient;
        GameUtils.SetEnable(m_therapyArea._people.gameObject, false);
        m_therapyMachine.Working(m_therapyArea._people.IS_VIP);
    }

#endregion

#region Doctor

    /// <summary>
    /// Skips rebuilding when the same doctor is already placed, unless force is set. Otherwise it
    /// destroys the old figure and effect, spawns the assigned doctor, and picks a skill effect
    /// from experience with this room's sickness. Example: thresholds familiar 10, adept 50 and
    /// specialist 100 with exp 60 give SkillEffect.2. The generic show animation plays only when no
    /// skill effect was chosen.
    /// </summary>
    protected void refreshDoctor(bool withAnimation, bool force= false)
    {
        if (m_doctorPosition == null)
            return;
        if (m_sickroomStatus.m_status == SickroomStatus.SS_INVISIBLE
           || m_sickroomStatus.m_status == SickroomStatus.SS_BROKEN
           || m_sickroomStatus.m_status == SickroomStatus.SS_INVALIDABLE
           )
            return;

        // next time : replace old doctor
        if (!force && m_doctorPosition._people != null && (m_doctorPosition._people as Doctor).m_doctorId == m_sickroomStatus.m_doctor)
            return;

        if (m_doctorPosition._people != null)
        {
            m_doctorPosition._people.DestroySelf();
            m_doctorPosition._people = null;
            // remove skill effect
            if (m_sickroomDoctorEffect != null)
            {
                ObjectPool.SharedInstance.DestroyGO(m_sickroomDoctorEffect);
                m_sickroomDoctorEffect = null;
            }
        }

        // change doctor
        string effect = null;
        if (!string.IsNullOrEmpty(m_sickroomStatus.m_doctor))
        {
            SendNotification("09-06", m_sickroomStatus.m_doctor, "Prefabs/Doctor/Doctor");
            var doctor = m_pxBridge.CREATED_DOCTOR;
            m_pxHospital.TILE_MAP.AddMoveableItem(doctor, m_doctorPosition, m_doctorZOffset);
            doctor.SetDir(m_doctorPosition._direction);
            m_doctorPosition._people = doctor;

            // set effect
            var doctorVO = m_pxDoctor.GetDoctorById(m_sickroomStatus.m_doctor);
            if (doctorVO.m_skilledSick.Contains(m_sickroomVO.m_sickName))
            {
                var sickVO = m_pxSick.GetSickById(m_sickroomVO.m_sickName);
                var exp = doctorVO.m_sickExp[m_sickroomVO.m_sickName];

                // show effect
                if (exp >= sickVO.m_skillExpSpecialist)
                    effect = "Prefabs/Effect/SkillEffect.3";
                else if (exp >= sickVO.m_skillExpAdept)
                    effect = "Prefabs/Effect/SkillEffect.2";
                else if (exp >= sickVO.m_skillExpFamiliar)
                    effect = "Prefabs/Effect/SkillEffect.1";
            }

            if (!string.IsNullOrEmpty(effect))
            {
                SendNotification("12-04", m_doctorPosition, effect);
                m_sickroomDoctorEffect = m_pxBridge.LAST_MAP_EFFECT;
                var smig = m_sickroomDoctorEffect.GetComponent<StaticMapItemGroup>();
                // The effect's z-order comes from the doctor's tile, so it sorts with that tile.
                int zOrder = GameUtils.GetTileZ(m_pxHospital.TILE_MAP.m_tileMapVO.m_width, m_pxHospital.TILE_MAP.m_tileMapVO.m_height,
                                m_doctorPosition._x, m_doctorPosition._y);
                smig.SetZOrder(zOrder);
            }
        }

        // play animation
        if (withAnimation && string.IsNullOrEmpty(effect))
        {
            SendNotification("12-04", m_doctorPosition, "Prefabs/Effect/MapShow");
        }
    }

#endregion

#region Build

    /// <summary>
    /// Adds or removes the promotion effect to match the promotion proxy. It is idempotent: an
    /// existing effect is kept, and none is removed twice.
    /// </summary>
    protected void createBuff()
    {
        if (m_pxPromotion.IsContainsSickAd(m_sickroomVO.m_sickName) == false)
        {
            if (m_sickroomEX != null)
            {
                ObjectPool.SharedInstance.DestroyGO(m_sickroomEX);
                m_sickroomEX = null;
            }
        }
        else
        {
            if (m_sickroomEX == null)
            {
                m_sickroomEX = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/MachineEffect", "Hospital");

                m_sickroomEX.transform.SetParent(m_pxHospital.TILE_MAP.transform);
                m_sickroomEX.transform.localScale = Vector3.one;

                int x = SICKROOM_CENTER_X;
                int y = SICKROOM_CENTER_Y;
                float cx, cy;
                // Places the effect at the centre item's grid position, converted to tile-map
                // local coordinates.
                m_pxHospital.TILE_MAP.GridToCoordinate(x, y, out cx, out cy);
                m_sickroomEX.transform.localPosition = new Vector3(cx, cy, 0);

            }
        }
    }
    #endregion

    /// <summary>
    /// Items whose VO is not visible are always hidden. The invisible status hides every item.
    /// Otherwise an item shows when its status bitmask holds the flag for the room state (broken,
    /// invalidable, or normal for every other state), or when its status equals SIS_HOSPITAL_ADD
    /// exactly. Active items then receive the room status.
    /// </summary>
    protected void refreshStatus()
    {
        for (int i = 0; i < m_staticItems.Count; i++)
        {
            var smi = m_staticItems[i];
            var vo = smi.STATIC_ITEM_VO;
            if (!vo.m_visible)
            {
                GameUtils.SetEnable(smi.GO, false);
            }
            else
            {
                if (m_sickroomStatus.m_status == SickroomStatus.SS_INVISIBLE)
                {
                    GameUtils.SetEnable(smi.GO, false);
                    // Skips the status push; the bubble refresh after the loop still runs.
                    continue;
                }


                if (m_sickroomStatus.m_status == SickroomStatus.SS_BROKEN)
                {
                    if ((vo.m_status & (int)StaticItemStatus.SIS_BROKEN) != 0 || vo.m_status == (int)StaticItemStatus.SIS_HOSPITAL_ADD)
                    {
                        GameUtils.SetEnable(smi.GO, true);
                    }
                    else
                    {
                        GameUtils.SetEnable(smi.GO, false);
                    }
                }
                else if (m_sickroomStatus.m_status == SickroomStatus.SS_INVALIDABLE)
                {
                    if ((vo.m_status & (int)StaticItemStatus.SIS_INVALIDABLE) != 0 || vo.m_status == (int)StaticItemStatus.SIS_HOSPITAL_ADD)
                    {
                        GameUtils.SetEnable(smi.GO, true);
                    }
                    else
                    {
                        GameUtils.SetEnable(smi.GO, false);
                    }
                }
                else 
                {
                    if ((vo.m_status & (int)StaticItemStatus.SIS_NORMAL) != 0 || vo.m_status == (int)StaticItemStatus.SIS_HOSPITAL_ADD)
                    {
                        GameUtils.SetEnable(smi.GO, true);
                    }
                    else
                    {
                        GameUtils.SetEnable(smi.GO, false);
                    }
                }

                if (smi.GO.activeSelf)
                {
                    var profile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
                    smi.SetSickroomStatus(m_sickroomStatus, profile.InAutoHarvestMode(0));
                }
            }
        }

        refreshBubbleStatus();
    }

    /// <summary>
    /// The bubble shows for broken, failed, both research levels, or a free room with no doctor.
    /// Otherwise it is hidden only if it is currently shown. With no centre item yet, nothing
    /// happens.
    /// </summary>
    protected void refreshBubbleStatus()
    {
        if (m_center == null)
        {
            GameObject center = null;
            foreach (var item in m_staticItems)
            {
                if(item.STATIC_ITEM_VO.m_type == 13)
                {
                    center = item.GO;
                    break;
                }
            }
            if(center == null)
            {
                return;
            }
            m_center = center.GetComponent<SickroomCenter>();
        }
        int status = m_sickroomStatus.m_status;
        if(status == SickroomStatus.SS_BROKEN
            ||status == SickroomStatus.SS_FAILED
            || status == SickroomStatus.SS_RESEARCH_LEVEL_2
            || status == SickroomStatus.SS_RESEARCH_LEVEL_1
            ||(status == SickroomStatus.SS_FREE && string.IsNullOrEmpty(m_sickroomStatus.m_doctor)))
        {
            m_center.ShowBubble(m_sickroomStatus);
        }
        else if (m_center.IS_BUBBLE_ENABLE)
        {
            m_center.HideBubble();
        }
    }
}
