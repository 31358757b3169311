/*
 * A collectible drop: StartDrop sends it along a tween and starts a timer, and Update collects it
 * through onClick after m_autoCollectTime seconds. onClick plays a sound and passes m_type and the
 * item to COLLECT_CALLBACK, and DestroySelf hands its GameObject to ObjectPool.
 */
using System;
using UnityEngine;

public class DropItem : MonoBehaviour
{

    public System.Action<int, DropItem> COLLECT_CALLBACK { get; set; }
    public int m_type;
    public float m_realVal;
    public string m_strVal;
    public float m_autoCollectTime;
    public SpriteRenderer m_sprite;
    public string m_spriteName;
    public AnimationCurve m_tweenCurve;

    protected bool m_droped;
    protected float m_timer;

    void Update()
    {
        if (m_droped) {
            m_timer += Time.deltaTime;
            if (m_timer >= m_autoCollectTime) {
                // Cleared before onClick so the automatic collection fires once per StartDrop.
                m_droped = false;
                onClick();
            }
        }
    }

    public virtual void StartDrop(Vector3 destOffset)
    {
        m_droped = true;
        m_timer = 0;

        Vector3 srcPos = transform.localPosition;
        Vector3 destPos = srcPos + destOffset;
        // The last argument is the start–end midpoint raised by 700 on y, with z 0; from (0,0)
        // with offset (200,0) it is (100,700).
        TweenBezier tb = TweenBezier.Begin(gameObject, 0.5f, destPos, new Vector3((srcPos.x + destPos.x) / 2.0f, (srcPos.y + destPos.y) / 2.0f + 700f, 0));
        tb.animationCurve = m_tweenCurve;
    }

    public void SetSprite(Sprite sprite, string spriteName)
    {
        m_sprite.sprite = sprite;
        m_spriteName = spriteName;
    }

    public void onClick()
    {
        AudioMgr.SharedInstance.ReplaySound(ResourceCache.Load<AudioClip>("Sounds/cardover5", true), 0.35f, 1.0f);
        COLLECT_CALLBACK(m_type, this);
    }

    public void DestroySelf()
    {
        ObjectPool.SharedInstance.DestroyGO(gameObject, string.Empty);
    }
}
