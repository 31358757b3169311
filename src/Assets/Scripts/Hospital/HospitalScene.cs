/*
 * Owns the camera and tile map of the hospital view. LoadScene applies the stored zoom and loads
 * the map, and MoveToGrid centres the camera on a grid cell plus an offset. ScaleMap changes the
 * orthographic size, either at once or through a 0.2 s tween.
 */
using System.Collections.Generic;
using UnityEngine;

public class HospitalScene : MonoBehaviour
{
    public Camera m_camera;
    public TileMap m_map;
    public float m_cameraScale = 1f;
    public float m_maxScale;
    public float m_minScale;
    public float m_liteScale;

    protected bool m_inMoving;

    public TileMap LoadScene(TileMapVO tileMap, int curRegion, HashSet<int> virtualItemSet)
    {
        m_camera.orthographicSize = m_cameraScale;
        m_map.LoadMap(tileMap, curRegion, virtualItemSet);
        return m_map;
    }


    public bool IN_MOVING
    {
        get
        {
            return m_inMoving;
        }
    }

    public void MoveToGrid(WaittingArea pos, bool instant)
    {
        float x, y;
        m_map.GridToCoordinate(pos._x, pos._y, out x, out y);

        x += pos._offsetX;
        y += pos._offsetY;

        if (instant)
        {
            // The Vector2 converts to a Vector3 with z = 0.
            m_camera.transform.localPosition = new Vector2(x, y);
        }
        else
        {
            // IN_MOVING stays true until the tween's finish callback runs; clearing onFinished
            // first keeps repeated calls from stacking callbacks.
            m_inMoving = true;
            TweenPosition tween = TweenPosition.Begin(m_camera.gameObject, 0.2f, new Vector2(x, y));
            tween.method = UITweener.Method.EaseOut;
            tween.onFinished.Clear();
            tween.onFinished.Add(new EventDelegate(()=>{
                m_inMoving = false;
            }));
        }
    }

    public void ScaleMap(float scaleVal, bool instant = true)
    {
        // The stored scale is updated at once, even while the camera size is still tweening toward
        // it.
        m_cameraScale = scaleVal;
        if (instant)
        {
            m_camera.orthographicSize = m_cameraScale;
        }
        else
        {
            TweenCameraSize tween = TweenCameraSize.Begin(m_camera.gameObject, 0.2f, m_cameraScale);
            tween.method = UITweener.Method.EaseOut;
        }
    }
}
