/*
 * Queues sickroom requests for patients and fulfils them one at a time. A "03-01" notification
 * adds a request made of the target WaittingArea (body) and the room id (type). Each "01-04" takes
 * the oldest request and spawns a patient for it. The patient walks from a random hospital entry
 * along the enter path, then to a random reception waiting area, then to the nearer reception path
 * point, and ends at the requested area, which is reserved at once. Reception tiles hook this
 * mediator so patients show a notation on arrival and clear it when they leave.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

public class ReceptionMediator : BaseMediator, IMapNodeHook
{
    // const
    private static string[] NOTATION_GROUP = new string[] { "talk", "talk", "talk",
                                                            "talk", "angry", "handicapped", "happy",
                                                            "awkward", "love", "money", "music", "toilet" };

    // data
    protected List<WaittingArea> m_waittingAreas;

    /// <summary>
    /// Used as a FIFO queue: requests are appended in HandleNotification and taken from index 0 in
    /// processSickroomRequest.
    /// </summary>
    protected List<SickroomRequest> m_sickroomRequests;

    public ReceptionMediator(GameObject viewComponent) : base("mediator_reception", viewComponent)
    {
        m_waittingAreas = new List<WaittingArea>();
        m_sickroomRequests = new List<SickroomRequest>();
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>
        {
            "03-01",
            "01-04",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "03-01":
                var waittingArea = notification.Body as WaittingArea;
                var roomId = notification.Type;
                var request = new SickroomRequest(roomId, waittingArea);
                m_sickroomRequests.Add(request);
                break;
            case "01-04":
                // Only one request is served per "01-04", so patients spawn no faster than this
                // notification arrives.
                processSickroomRequest();
                break;
        }
    }

    public override void OnRegister()
    {
        initProxy("proxy_hospital");
    }

    /// <summary>
    /// Both loops include GRID_X + WIDTH and GRID_Y + HEIGHT, so the hooked block is one tile
    /// larger than the size on each axis. For example, x = 5 with width 2 hooks columns 5, 6 and 7.
    /// Coordinates with no node are skipped.
    /// </summary>
    public void AddReceptionArea(IStaticMapItem item)
    {
        GameUtils.AddWaittingAreas(m_waittingAreas, item.STATIC_ITEM_VO);

        // set notation action.
        for (int x = item.GRID_X; x <= item.GRID_X + item.WIDTH; x++)
        {
            for (int y = item.GRID_Y; y <= item.GRID_Y + item.HEIGHT; y++)
            {
                var node = m_pxHospital.TILE_MAP.GetNode(x, y);
                if (node != null)
                {
                    node.AddHook(this);
                }
            }
        }
    }

    /// <summary>
    /// The notation only shows when the item stands exactly on its current destination. Passing
    /// through a hooked tile shows nothing. The item is cast to Patient without a check.
    /// </summary>
    public void onMoveableItemEnter(MoveableItem mi)
    {
        if (mi.CUR_DEST == null)
            return;
        if (mi.X == mi.CUR_DEST._x && mi.Y == mi.CUR_DEST._y)
        {
            var patient = mi as Patient;
            patient.ShowNotation(false, NOTATION_GROUP);
            if (patient.m_notation != null)
            {
                patient.m_notation.PlayOnce();
            }
        }
    }

    /// <summary>
    /// Clears the notation on leaving any hooked tile, whether or not it was shown.
    /// </summary>
    public void onMoveableItemLeave(MoveableItem mi)
    {
        var patient = mi as Patient;
        patient.CleanNotation();
    }

    protected void sendPatient(WaittingArea destArea, string sickroomId)
    {
        // start generate pacient
        SendNotification("05-01", "Hospital", sickroomId);
        // SendNotification dispatches synchronously, so the patient built by the "05-01" handler
        // can be read from the bridge proxy straight away.
        var patient = m_pxBridge.CREATED_PATIENT;

        // move to hospital  
        var entry = m_pxHospital.GetRandomEntry();
        // With no entry, the patient is not placed on the map, but its destinations are still
        // queued below.
        if (entry != null)
        {
            m_pxHospital.TILE_MAP.AddMoveableItem(patient, entry, 0);
        }
        patient.AddDest(m_pxHospital.PATH_ENTER);

        // move to waitting area
        var receptionArea = m_waittingAreas[Random.Range(0, m_waittingAreas.Count)];
        // The wait timer of the chosen reception area is reset each time a patient is routed
        // through it. Random.Range with int arguments excludes the upper bound, so any index can
        // be picked.
        receptionArea._waittingTime = GameDefines.RECEPTION_WAITTING_TIME;
        patient.AddDest(receptionArea);

        // move to dest
        if (m_pxHospital.PATH_RECEPTION.Count != 2)
        {
            Debug.LogWarning("incorrect reception wa");
        }
        else
        {
            var d1 = m_pxHospital.PATH_RECEPTION[0];
            var d2 = m_pxHospital.PATH_RECEPTION[1];
            // Manhattan distances pick the nearer of the two reception points. Example: dest
            // (10,4), d1 (8,4) gives 2, and d2 (12,7) gives 5, so d1 is used. A tie goes to d2.
            var dx1 = Mathf.Abs(destArea._x - d1._x) + Mathf.Abs(destArea._y - d1._y);
            var dx2 = Mathf.Abs(destArea._x - d2._x) + Mathf.Abs(destArea._y - d2._y);
            patient.AddDest(dx1 < dx2 ? d1 : d2);
        }

        // The area is reserved right after routing, so later requests see it occupied before the
        // patient arrives.
        patient.AddDest(destArea);

        // reserve the dest
        destArea._people = patient;
    }

    // request

    protected void processSickroomRequest()
    {
        // An empty queue makes "01-04" a no-op.
        if (m_sickroomRequests.Count > 0)
        {
            var request = m_sickroomRequests[0];
            sendPatient(request.m_destArea, request.m_sickroomId);
            m_sickroomRequests.RemoveAt(0);
        }
    }
}

/// <summary>
/// Pairs the requesting room id with the area the new patient must fill.
/// </summary>
public class SickroomRequest
{
    public string m_sickroomId;
    public WaittingArea m_destArea;

    public SickroomRequest() { }

    public SickroomRequest(string sickroomId, WaittingArea destArea)
    {
        m_sickroomId = sickroomId;
        m_destArea = destArea;
    }
}
