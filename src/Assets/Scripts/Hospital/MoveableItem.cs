/*
 * Update runs one walker state machine per frame. A StopWalk timer and the PAUSE flag hold the
 * walker in place. A null route means it is between destinations and counting down its wait. A
 * route is used up by walk, which may cross several nodes in one frame. m_src is the node the next
 * route starts from, and arrive moves it forward. A null m_tileMap stops all updates, and
 * DestroySelf clears it.
 */
using System.Collections.Generic;
using UnityEngine;

// Someone who walks on the tile map (patients, doctors). Destinations queue up (AddDest); each is reached along the
// A* route from the last one (PathCache), at m_velocity per second, node by node. Stepping on a node tells its hooks
// (doors pause the walker until they are open); at a destination the walker waits its _waittingTime, and when no
// destination is left it idles, or leaves the map if IDLE_IS_DEATH. Directions: 1 down-left, 3 down-right,
// 7 up-left, 9 up-right (on screen).
public abstract class MoveableItem : MonoBehaviour
{
    /// <summary>
    /// The status only picks which hook, onMove or onWaitting, runs again when a StopWalk pause
    /// ends; movement itself is driven by m_route.
    /// </summary>
    protected const int STATE_IDLE = 0;
    protected const int STATE_WAITTING = 1;
    protected const int STATE_MOVING = 2;

    public TileMap m_tileMap;
    public float m_velocity;

    protected int m_x;
    protected int m_y;
    protected int m_zOffset;
    protected int m_status;
    protected int m_direction = 1;
    protected bool m_isVIP;
    protected bool m_pause;
    protected bool m_idleIsDeath;
    protected float m_waitTime;
    protected float m_stopTime;
    protected WaittingArea m_src;
    protected WaittingArea m_curDest;
    protected List<WaittingArea> m_dests = new List<WaittingArea>();
    /// <summary>
    /// m_route[0] is the node the walker starts on, so m_routeIndex + 1 is the node it is heading
    /// to.
    /// </summary>
    protected PathInfo m_route;
    protected int m_routeIndex;

    public int X { get { return m_x; } }
    public int Y { get { return m_y; } }
    public int DIRECTION { get { return m_direction; } }
    public WaittingArea CUR_DEST { get { return m_curDest; } }
    public PathInfo ROUTE { get { return m_route; } }
    public int CUR_ROUTE_INDEX { get { return m_routeIndex; } }
    public bool IS_VIP { get { return m_isVIP; } set { m_isVIP = value; } }
    public bool PAUSE { get { return m_pause; } set { m_pause = value; } }
    public bool IDLE_IS_DEATH { get { return m_idleIsDeath; } set { m_idleIsDeath = value; } }

    public abstract void SetZOrder(int z);

    public virtual void onMove()
    {
    }

    public virtual void onIdle()
    {
    }

    public virtual void onWaitting()
    {
    }

    public virtual void onDirectionChanged(int dir)
    {
    }

    // fresh state for an object taken from the pool
    public void Init()
    {
        // Position, direction, VIP flag and m_tileMap are not reset here.
        m_dests.Clear();
        m_src = null;
        m_curDest = null;
        m_route = null;
        m_routeIndex = 0;
        m_pause = false;
        m_idleIsDeath = false;
        m_waitTime = 0f;
        m_stopTime = 0f;
        m_status = STATE_IDLE;
    }

    // where it is placed on the map (TileMap.AddMoveableItem)
    public void SetSrc(WaittingArea area)
    {
        m_src = area;
        m_curDest = null;
        m_route = null;
        m_routeIndex = 0;
    }

    public void SetGridPosition(int x, int y, int zOffset)
    {
        m_x = x;
        m_y = y;
        m_zOffset = zOffset;
        // Off the map (no node), the sort order is left unchanged.
        MapNode node = m_tileMap.GetNode(x, y);
        if (node != null)
        {
            SetZOrder(node.m_moveItemZ + zOffset);
        }
    }

    public void AddDest(WaittingArea dest)
    {
        m_dests.Add(dest);
    }

    // stands still for a while, then walks on
    public void StopWalk(float time)
    {
        // Only the idle hook runs and m_status is kept, so when the timer ends Update replays
        // onMove or onWaitting for the state it interrupted.
        m_stopTime = time;
        onIdle();
    }

    public void DestroySelf()
    {
        if (m_tileMap != null)
        {
            MapNode node = m_tileMap.GetNode(m_x, m_y);
            if (node != null)
            {
                node.onLeave(this);
            }
            m_tileMap.RemoveMoveableItem(this);
            // With a null map Update returns at once, so the pooled object does nothing.
            m_tileMap = null;
        }
        m_dests.Clear();
        m_route = null;
        m_curDest = null;
        m_status = STATE_IDLE;
        ObjectPool.SharedInstance.DestroyGO(gameObject);
    }

    void Update()
    {
        if (m_tileMap == null)
            return;
        float dt = Time.deltaTime;
        if (m_stopTime > 0f)
        {
            m_stopTime -= dt;
            if (m_stopTime > 0f)
                return;
            if (m_status == STATE_MOVING)
                onMove();
            else if (m_status == STATE_WAITTING)
                onWaitting();
        }
        if (m_pause)
            return;
        if (m_route == null)
        {
            // Between destinations: once the wait ends with nothing queued, the walker goes idle.
            // goIdle may destroy it, which clears m_tileMap and the queue, hence the check below.
            if (m_waitTime > 0f)
            {
                m_waitTime -= dt;
                if (m_waitTime > 0f)
                    return;
                if (m_dests.Count == 0)
                    goIdle();
            }
            if (m_dests.Count > 0 && m_tileMap != null)
                startRoute();
            return;
        }
        walk(m_velocity * dt);
    }

    protected void startRoute()
    {
        m_curDest = m_dests[0];
        m_dests.RemoveAt(0);
        m_route = PathCache.Inst.GetCache(m_tileMap, m_src, m_curDest);
        m_routeIndex = 0;
        if (m_route.Count == 0)
        {
            // no way there: put it at the destination
            Debug.LogWarning(string.Format("no path from ({0},{1}) to ({2},{3})", m_src._x, m_src._y, m_curDest._x, m_curDest._y));
            float x, y;
            m_tileMap.GridToCoordinate(m_curDest._x, m_curDest._y, out x, out y);
            transform.localPosition = new Vector3(x, y, transform.localPosition.z);
            changeNode(m_curDest._x, m_curDest._y);
            // changeNode's node hooks run first; arrive only while the walker is still on a map.
            if (m_tileMap != null)
                arrive();
            return;
        }
        // A single-node route means the start and the destination are the same node.
        if (m_route.Count == 1)
        {
            arrive();
            return;
        }
        m_status = STATE_MOVING;
        // The first direction is set without onDirectionChanged; onMove is the hook for starting a
        // walk.
        m_direction = directionTo(m_route[1]);
        onMove();
    }

    protected void walk(float distance)
    {
        // The loop spends the frame's distance across nodes. With m_velocity 100 and a 0.05 s
        // frame, distance is 5: a node 3 away is reached, and the remaining 2 move toward the next
        // node. A node hook that sets PAUSE or StopWalk ends the loop on that node.
        while (distance > 0f && m_route != null && !m_pause && m_stopTime <= 0f)
        {
            Vector2i next = m_route[m_routeIndex + 1];
            float tx, ty;
            m_tileMap.GridToCoordinate(next._x, next._y, out tx, out ty);
            Vector3 pos = transform.localPosition;
            Vector2 delta = new Vector2(tx - pos.x, ty - pos.y);
            float length = delta.magnitude;
            if (length > distance)
            {
                transform.localPosition = new Vector3(pos.x + delta.x / length * distance, pos.y + delta.y / length * distance, pos.z);
                return;
            }
            transform.localPosition = new Vector3(tx, ty, pos.z);
            distance -= length;

            m_routeIndex++;
            changeNode(next._x, next._y);
            // A node hook may have destroyed the walker, which clears both.
            if (m_route == null || m_tileMap == null)
                return;
            // The last node of the route is the destination.
            if (m_routeIndex == m_route.Count - 1)
            {
                arrive();
                return;
            }
            int dir = directionTo(m_route[m_routeIndex + 1]);
            if (dir != m_direction)
            {
                m_direction = dir;
                onDirectionChanged(dir);
            }
        }
    }

    // steps off the old node onto (x, y), telling both nodes' hooks
    protected void changeNode(int x, int y)
    {
        MapNode node = m_tileMap.GetNode(m_x, m_y);
        if (node != null)
        {
            node.onLeave(this);
        }
        SetGridPosition(x, y, m_zOffset);
        node = m_tileMap.GetNode(x, y);
        if (node != null)
        {
            node.onEnter(this);
        }
    }

    protected void arrive()
    {
        // The destination becomes the start of the next route.
        m_src = m_curDest;
        m_route = null;
        m_routeIndex = 0;
        m_waitTime = m_curDest._waittingTime;
        if (m_waitTime > 0f)
        {
            m_status = STATE_WAITTING;
            onWaitting();
        }
        else if (m_dests.Count == 0)
        {
            goIdle();
        }
    }

    protected void goIdle()
    {
        m_status = STATE_IDLE;
        onIdle();
        if (m_idleIsDeath)
        {
            DestroySelf();
        }
    }

    protected int directionTo(Vector2i next)
    {
        // x decides before y, so a step that changes both counts as 9 or 1. From (4,4), a step to
        // (4,5) gives 3, and a step to the same node gives 7.
        if (next._x > m_x)
            return 9;
        if (next._x < m_x)
            return 1;
        return next._y > m_y ? 3 : 7;
    }
}
