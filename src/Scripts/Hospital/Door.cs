/*
 * Animates a door on the tile map and holds back moving items until it is open. Items whose route
 * crosses the door line within the next three steps register on enter. A timer-driven state
 * machine in Update opens the door while any are registered, unpauses them once opening finishes,
 * and closes it when the list is empty. Separately, a check repeated once a second lights one star
 * per completed mission of the sickroom set through STATIC_ITEM_REF, and LateUpdate restarts the
 * star light tweens whenever a star sprite changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Door:MonoBehaviour,IMapNodeHook
{
    public const float OPENING_TIME = 0.7f;
    public const float CLOSING_TIME = 0.5f;
    public const int STATUS_CLOSED = 0;
    public const int STATUS_OPENING = 1;
    public const int STATUS_OPENED = 2;
    public const int STATUS_CLOSING = 3;

    public Animator m_animator;
    public DoorDir m_doorDir;
    public UILabel m_doorIDLabel;

    protected TileMap m_tileMap;

    /// <summary>
    /// One of the STATUS_ constants, cycling CLOSED, OPENING, OPENED, CLOSING and back; an entering
    /// item can jump it from CLOSING straight to OPENING.
    /// </summary>
    protected int m_status;

    /// <summary>
    /// Grid coordinate of the door's centre line along its axis, set in onInstallToMap.
    /// </summary>
    protected float m_doorLine;

    protected float m_openingTimer;
    protected float m_closingTimer;

    /// <summary>
    /// Items currently expected to pass through; the door stays open while this list is non-empty.
    /// </summary>
    protected List<MoveableItem> m_moveableItems = new List<MoveableItem>();

    public enum DoorDir
    {
        eAxisXDoor = 0,
        eAxisYDoor = 1
    }

    /******************
     * Star Control
     *****/
    public Sprite LightStarSprite;
    public Sprite DarkStarSprite;
    public SpriteRenderer[] Stars;
    public GameObject[] StarLights;
    private string SICKROOM_ID { get; set; }
    private SickroomProxy SICKROOM_PROXY { get; set; }
    private bool STAR_STATE_CHANGED { get; set; }
    /****************/

#region unity

    void Awake()
    {
        // Starting true makes the first LateUpdate play all star light tweens; RefreshStarState
        // then runs immediately and every second after.
        STAR_STATE_CHANGED = true;
        InvokeRepeating("RefreshStarState", 0, 1);
    }

    void Update()
    {
        // Opening and closing last OPENING_TIME and CLOSING_TIME, counted down with
        // Time.deltaTime.
        if (m_status == STATUS_OPENED)
        {
            if (m_moveableItems.Count == 0)
            {
                m_animator.Play("Close");

                m_status = STATUS_CLOSING;
                m_closingTimer = CLOSING_TIME;
            }
        }
        else if (m_status == STATUS_CLOSED)
        {
            if (m_moveableItems.Count > 0)
            {
                m_animator.Play("Open");

                m_status = STATUS_OPENING;
                m_openingTimer = OPENING_TIME;
            }
        }
        else if (m_status == STATUS_OPENING)
        {
            m_openingTimer -= Time.deltaTime;
            if (m_openingTimer <= 0)
            {
                this.onDoorOpenDone();
            }
        }
        else if (m_status == STATUS_CLOSING)
        {
            m_closingTimer -= Time.deltaTime;
            if (m_closingTimer <= 0)
            {
                this.onDoorCloseDone();
            }
        }
    }

    void LateUpdate()
    {
        if (STAR_STATE_CHANGED)
        {
            STAR_STATE_CHANGED = false;
            foreach (var item in StarLights)
            {
                var tween = item.GetComponent<UITweener>();
                // Sampling at 0 and resetting before PlayForward restarts each tween from its
                // start, even if it was mid-play.
                tween.Sample(0, false);
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

#endregion

    public void onInstallToMap(TileMap tileMap, IStaticMapItem smi)
    {
        m_tileMap = tileMap;

        if (m_doorDir == DoorDir.eAxisXDoor)
        {
            // The size along the door axis must be even. The line then falls between two grid
            // coordinates (GRID_X 4 with WIDTH 2 gives 4.5), so the strict comparisons in
            // willCrossDoor never meet a point lying on the line.
            if (smi.WIDTH % 2 != 0)
            {
                throw new System.Exception(string.Format("[Door]: onInstallToMap, error door size with direction. x:{0} y:{1}", smi.GRID_X, smi.GRID_Y));
            }
            m_doorLine = smi.GRID_X + (smi.WIDTH - 1)/2.0f;
        }
        else
        {
            if (smi.HEIGHT % 2 != 0)
            {
                throw new System.Exception(string.Format("[Door]: onInstallToMap, error door size with direction. x:{0} y:{1}", smi.GRID_X, smi.GRID_Y));
            }
            m_doorLine = smi.GRID_Y + (smi.HEIGHT - 1) / 2.0f;
        }
    }

    public void onMoveableItemEnter(MoveableItem mi)
    {
        // An inactive door neither tracks nor pauses items.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (!willCrossDoor(mi))
        {
            return;
        }

        if (!m_moveableItems.Contains(mi))
        {
            m_moveableItems.Add(mi);

            // Items arriving while the door is not fully open wait until onDoorOpenDone releases
            // them.
            if (m_status != STATUS_OPENED)
            {
                mi.PAUSE = true;
            }

            // A door that is already opening keeps its running timer; a closing one restarts the
            // full opening time.
            if (m_status == STATUS_CLOSED || m_status == STATUS_CLOSING)
            {
                m_animator.Play("Open");

                m_status = STATUS_OPENING;
                m_openingTimer = OPENING_TIME;
            }
        }
    }

    public void onMoveableItemLeave(MoveableItem mi)
    {
        if (m_moveableItems.Contains(mi))
        {
            m_moveableItems.Remove(mi);
        }
    }

    public void onOpenDone()
    {
    }
    public void onCloseDone()
    {
    }

    protected void onDoorOpenDone()
    {
        for (int i = 0; i < m_moveableItems.Count; ++i)
        {
            m_moveableItems[i].PAUSE = false;
        }

        m_status = STATUS_OPENED;
    }

    protected void onDoorCloseDone()
    {
        m_status = STATUS_CLOSED;
    }

    protected bool willCrossDoor(MoveableItem mi)
    {
        bool ret = false;
        PathInfo pathInfo = mi.ROUTE;
        int curPos = mi.CUR_ROUTE_INDEX;

        // The loop checks route segments ending at curPos+1 to curPos+3, the next three steps. For
        // example, curPos 5 with x values 4 and 5 at indices 5 and 6 and a doorLine of 4.5 counts
        // as crossing.
        int stepNumber = 4;

        int k = 0;
        if (m_doorDir == DoorDir.eAxisXDoor)
        {
            for (k = curPos + 1; k < curPos + stepNumber && k < pathInfo.Count; ++k)
            {
                if ((pathInfo[k - 1]._x < m_doorLine && pathInfo[k]._x > m_doorLine)
                    || (pathInfo[k]._x < m_doorLine && pathInfo[k - 1]._x > m_doorLine))
                  {
                      ret = true;
                      break;
                  }
            }
        }
        else
        {
            for (k = curPos + 1; k < curPos + stepNumber && k < pathInfo.Count; ++k)
            {
                if ((pathInfo[k - 1]._y < m_doorLine && pathInfo[k]._y > m_doorLine)
                            || (pathInfo[k]._y < m_doorLine && pathInfo[k - 1]._y > m_doorLine))
                {
                    ret = true;
                    break;
                }
            }

        }
        return ret;
    }

    public StaticItemVO STATIC_ITEM_REF
    {
        set
        {
            SICKROOM_ID = value.m_roomID;
            if(m_doorIDLabel != null)
            {
                // Shows the part of the room id after its first eight characters as a number,
                // dropping leading zeros; int.Parse throws if that part is not an integer.
                m_doorIDLabel.text = int.Parse(value.m_roomID.Substring(8)).ToString();
            }
        }
    }

    public void SetStarState(int starID, bool enable)
    {
        // Only ids 0 to 2 are valid; empty star arrays make the call a no-op.
        if (starID > 2)
        {
            throw new System.Exception("The starID was wrong");
        }
        if (Stars.Length == 0 || StarLights.Length == 0)
        {
            return;
        }
        if (enable)
        {
            // STAR_STATE_CHANGED is raised only when a sprite really changes, so LateUpdate does
            // not restart the tweens every second.
            if (Stars[starID].sprite != LightStarSprite)
            {
                STAR_STATE_CHANGED = true;
                Stars[starID].sprite = LightStarSprite;
            }
            if (!StarLights[starID].activeInHierarchy)
            {
                StarLights[starID].SetActive(true);
            }
        }
        else
        {
            if (Stars[starID].sprite != DarkStarSprite)
            {
                STAR_STATE_CHANGED = true;
                Stars[starID].sprite = DarkStarSprite;
            }
            if (StarLights[starID].activeInHierarchy)
            {
                StarLights[starID].SetActive(false);
            }
        }
    }
    private void RefreshStarState()
    {
        // With no sickroom set, all three stars are dark.
        if (string.IsNullOrEmpty(SICKROOM_ID))
        {
            SetStarState(0, false);
            SetStarState(1, false);
            SetStarState(2, false);
        }
        else
        {
            if (SICKROOM_PROXY == null)
            {
                SICKROOM_PROXY = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
            }
            // Stars count completed missions, not which ones: with missions 0 and 2 done,
            // doneCount is 2 and stars 0 and 1 light.
            int doneCount = 0;
            if (SICKROOM_PROXY.IsMissionDone(SICKROOM_ID, 0))
                doneCount++;
            if (SICKROOM_PROXY.IsMissionDone(SICKROOM_ID, 1))
                doneCount++;
            if (SICKROOM_PROXY.IsMissionDone(SICKROOM_ID, 2))
                doneCount++;
            SetStarState(0, doneCount >= 1);
            SetStarState(1, doneCount >= 2);
            SetStarState(2, doneCount >= 3);
        }
    }
}
