/*
 * Drives a patient figure on the hospital map. It switches between a full animated look and a lite
 * icon look, plays walk or idle animations by direction through an AnimationStateSaver, and
 * mirrors itself by the VO's default facing. Effects, notation bubbles and a click hint are taken
 * from ObjectPool and returned to it; they are parented under the emoji pop node or the patient
 * and kept above the patient's sort order. A click reports to GameFacade and proxies, briefly
 * swaps a finish emoji for a broke effect, and collects a pending gift set by AddGiftEmoji.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Patient : MutiSpriteItem
{

    public const int STATUS_MOVE = 0;
    public const int STATUS_IDLE = 0;

    public Animator m_animator;
    [HideInInspector]
    public PatientVO m_patientVO;
    [HideInInspector]
    public string m_sickroomId;
    [HideInInspector]
    public bool m_isFirstPatient;
    [HideInInspector]
    public PatientNotation m_notation;
    [HideInInspector]
    public string m_name;

    public GameObject[] m_vipNodes;
    public GameObject[] m_disVipNodes;

    public GameObject m_normalLook, m_liteLook;
    public UISprite m_liteIcon;

    /// <summary>
    /// Looked up on first use by EnableCollider.
    /// </summary>
    protected BoxCollider2D m_collider;
    protected GameObject m_clickFinger;

    protected AnimationStateSaver m_animationStateSaver;

    /// <summary>
    /// Found on this object or a child in Awake; it may stay null, and several methods check for
    /// that.
    /// </summary>
    protected StaticItemPopEmoji m_emoji;

    [HideInInspector]
    public GameObject m_finishEmojiObject;
    [HideInInspector]
    public bool m_hasGift;

    protected BridgeProxy m_pxBridge;
    protected PatientGiftProxy m_pxPatientGift;

    /// <summary>
    /// Starts true, so no animation is played until LITE_MODE is set to false.
    /// </summary>
    protected bool m_liteMode = true;
    /// <summary>
    /// Guards clickBrokeMood so that only one broke effect runs at a time.
    /// </summary>
    private bool canBroke = true;

    /// <summary>
    /// Static, so shared by all patients; see LITE_MODE for how it cycles.
    /// </summary>
    static int m_liteLookBaseDrpth = 0;

    void Awake()
    {
        // Transforms are not written while the animator's renderers are culled.
        m_animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

        // A new AnimationStateSaver is added on every Awake, and every animation change in this
        // class goes through it.
        m_animationStateSaver = m_animator.gameObject.AddComponent<AnimationStateSaver>();

        m_emoji = gameObject.GetComponent<StaticItemPopEmoji>();
        if (m_emoji == null)
        {
            m_emoji = gameObject.GetComponentInChildren<StaticItemPopEmoji>();
        }

        m_pxBridge = GameFacade.Instance.RetrieveProxy("proxy_bridge") as BridgeProxy;
        m_pxPatientGift = GameFacade.Instance.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
    }

    void OnEnable()
    {
        // Reapplies the saved sort order whenever the object is enabled, which also reorders any
        // notation and finish emoji.
        SetZOrder(m_savedOrder);
    }

    public void onClk()
    {
        // A first patient reports to GameFacade; any other patient becomes the bridge proxy's
        // current patient.
        if (m_isFirstPatient)
        {
            GameFacade.Instance.SendNotification("05-04", m_patientVO, m_sickroomId);
        }
        else
        {
            m_pxBridge.CURRENT_PATIENT = this;
        }

        // The second notification, carrying IS_VIP, is skipped only when an emoji component exists
        // and its ALLOW_POP is false.
        if (m_emoji == null)
        {
            GameFacade.Instance.SendNotification("05-02", IS_VIP, m_sickroomId);
        }
        else
        {
            if (m_emoji.ALLOW_POP)
            {
                GameFacade.Instance.SendNotification("05-02", IS_VIP, m_sickroomId);
            }
        }

        // The coroutine runs on GameFacade rather than on this object.
        GameFacade.Instance.StartCoroutine(clickBrokeMood());

        if (m_hasGift)
        {
            // The flag is cleared before sending, so a gift is collected once per AddGiftEmoji.
            m_hasGift = false;
            GameFacade.Instance.SendNotification("06-27", new DropInfo(0, 0, this.X, this.Y), m_patientVO.m_collectibleGiftID);
            m_pxPatientGift.AddGift(m_patientVO.m_collectibleGiftID, true);
        }
    }
    System.Collections.IEnumerator clickBrokeMood()
    {
        if (canBroke && m_finishEmojiObject != null)
        {
            // canBroke stays false for the one-second effect, so clicks during that time do
            // nothing here.
            canBroke = false;
            ObjectPool.SharedInstance.DestroyGO(m_finishEmojiObject);
            m_finishEmojiObject = null;
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/CureBroke", "Hospital", null, true);

            go.transform.parent = m_emoji.m_popNode;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            ProfileProxy px_Profile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
            // Each broke effect increments the profile's m_clickMoodPatient counter once.
            px_Profile.PROFILE_VO.m_clickMoodPatient++;

            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/kill_spy", true), 0.5f, 1f);

            yield return new WaitForSeconds(1.0f);

            ObjectPool.SharedInstance.DestroyGO(go);
            canBroke = true;
        }
    }

    public void CleanNotation()
    {
        if (m_notation != null)
        {
            ObjectPool.SharedInstance.DestroyGO(m_notation.gameObject);
            m_notation = null;
        }

        if (this.m_clickFinger != null)
        {
            ObjectPool.SharedInstance.DestroyGO(this.m_clickFinger);
            this.m_clickFinger = null;
        }
    }

#region animtion

    public void ShowHappyEffect()
    {
        // The effect is created after a 0.5 s delay through the 01-07 notification and is skipped
        // if the first child renderer exists but is off screen at that time. It is parented to the
        // patient's parent at the patient's position at that moment, so it does not follow later
        // movement.
        GameFacade.Instance.SendNotification("01-07", new DelayActionInfo( ()=>{
            Renderer renderer = this.gameObject.GetComponentInChildren<Renderer>();
            if (renderer != null && !renderer.isVisible)
            {
                return;
            }
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/AddHappyEffect", "Hospital", null, true);
            go.transform.parent = this.transform.parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = this.transform.localPosition;
        }, 0.5f));

    }

    public void ShowMissEffect()
    {
        // Same delayed, visibility-checked placement as ShowHappyEffect, with a different effect
        // prefab.
        GameFacade.Instance.SendNotification("01-07", new DelayActionInfo(() =>
        {
            Renderer renderer = this.gameObject.GetComponentInChildren<Renderer>();
            if (renderer != null && !renderer.isVisible)
            {
                return;
            }
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/AddMiss", "Hospital", null, true);

            go.transform.parent = this.transform.parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = this.transform.localPosition;
        }, 0.5f));
    }
    public void AddFinishEmoji(bool isHappy = true)
    {
        // Any previous finish or gift emoji is returned to the pool first, so at most one is
        // tracked.
        if (m_finishEmojiObject != null)
        {
            ObjectPool.SharedInstance.DestroyGO(m_finishEmojiObject);
            m_finishEmojiObject = null;
        }
        GameObject go;
        if (isHappy)
        {
            go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/CureGood", "Hospital", null, true);
        }
        else
        {
            go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/CureBad", "Hospital", null, true);
        }


        if (m_emoji != null)
        {
            go.transform.parent = m_emoji.m_popNode;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // The +30 offset matches SetZOrder, which keeps the emoji above the patient when its
            // order changes.
            go.GetComponent<StaticMapItemGroup>().SetZOrder(m_savedOrder + 30);

            m_finishEmojiObject = go;
        }

        // A finish emoji replaces a pending gift, so a later click no longer collects it.
        m_hasGift = false;
    }

    public void AddGiftEmoji()
    {
        if (m_finishEmojiObject != null)
        {
            ObjectPool.SharedInstance.DestroyGO(m_finishEmojiObject);
            m_finishEmojiObject = null;
        }
        var go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/CureGift", "Hospital", null, true);
        go.transform.parent = m_emoji.m_popNode;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<StaticMapItemGroup>().SetZOrder(m_savedOrder + 30);

        m_finishEmojiObject = go;
        m_hasGift = true;
        // The proxy's list is created on first use before this patient is appended.
        if (m_pxPatientGift.m_curePatient == null)
        {
            m_pxPatientGift.m_curePatient = new List<Patient>();
        }
        m_pxPatientGift.m_curePatient.Add(this);
    }

    public void ShowNotation(bool force, params string[] emojs)
    {
        CleanNotation();

        // Any old notation is removed before the visibility check, so an off-screen patient ends
        // with none unless force is true.
        Renderer renderer = this.gameObject.GetComponentInChildren<Renderer>();
        if (!force && renderer != null && !renderer.isVisible)
        {
            return;
        }

        GameObject notationHolder = ObjectPool.SharedInstance.CreateGO("Prefabs/Patient/PatientNotation", "Hospital", null, true);

        notationHolder.transform.parent = this.transform;
        notationHolder.transform.localPosition = Vector3.zero;
        notationHolder.transform.localScale = Vector3.one;

        m_notation = notationHolder.GetComponent<PatientNotation>();
        m_notation.SetZOrder(m_savedOrder);

        if (m_emoji != null)
        {
            //头顶
            Vector3 emojPos = m_emoji.m_popNode.localPosition + new Vector3(0, -50, 0);
            // The bubble sits 50 units below the emoji pop node.
            m_notation.transform.localPosition = emojPos;
        }
        else
        {
            m_notation.transform.localPosition = Vector3.zero;
        }
        //随机选择一个气泡显示
        string emoj = emojs[Random.Range(0, emojs.Length)];
        // The pick above needs at least one name in emojs; integer Random.Range excludes its upper
        // bound, so any name can be chosen.
        m_notation.SetEmoj(emoj);
    }

    public void ShowClickFinger()
    {
        // The hand hint is parented to the patient and is returned to the pool by CleanNotation.
        this.m_clickFinger = ObjectPool.SharedInstance.CreateGO("Prefabs/HandClick", "Hospital", null, true);

        this.m_clickFinger.transform.parent = transform;
        this.m_clickFinger.transform.localPosition = Vector3.zero;
        this.m_clickFinger.transform.localScale = Vector3.one;
    }

#endregion

    public override void SetZOrder(int z)
    {
        // The notation adds its own rotating offset on top of z, and the finish emoji is kept 30
        // above the saved order.
        base.SetZOrder(z);

        if (m_notation != null)
        {
            m_notation.SetZOrder(z);
        }

        if (m_finishEmojiObject != null)
        {
            m_finishEmojiObject.GetComponent<StaticMapItemGroup>().SetZOrder(m_savedOrder + 30);
        }
    }

    public override void onMove()
    {
        // In lite mode only the facing is updated; no animation state is played.
        if (!m_liteMode)
        {
            string animName = string.Empty;
            // Both downward directions use the down animation and every other direction the up
            // one; refreshFlip tells left from right.
            if (DIRECTION == GameDefines.DIR_DOWN_LEFT || DIRECTION == GameDefines.DIR_DOWN_RIGHT)
            {
                animName = m_patientVO.m_animWalkDown;
            }
            else
            {
                animName = m_patientVO.m_animWalkUp;
            }
            m_animationStateSaver.Play(animName);
        }

        refreshFlip();
    }

    public override void onIdle()
    {
        if (!m_liteMode)
        {
            string animName = string.Empty;
            if (DIRECTION == GameDefines.DIR_DOWN_LEFT || DIRECTION == GameDefines.DIR_DOWN_RIGHT)
            {
                animName = m_patientVO.m_animIdleDown;
            }
            else
            {
                animName = m_patientVO.m_animIdleUp;
            }
            m_animationStateSaver.Play(animName);
        }
        refreshFlip();
    }

    public override void onWaitting()
    {
        this.onIdle();
    }

    public override void onDirectionChanged(int dir)
    {
        // A direction change replays the walk animation for the new direction.
        this.onMove();
    }

    protected void refreshFlip()
    {
        // Left-facing directions use m_defaultFace as the x scale and right-facing ones its
        // negation; for example, m_defaultFace -1 with DIR_DOWN_RIGHT gives x = 1.
        if (DIRECTION == GameDefines.DIR_DOWN_LEFT || DIRECTION == GameDefines.DIR_UP_LEFT)
        {
            transform.localScale = new Vector3(m_patientVO.m_defaultFace, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(-1 * m_patientVO.m_defaultFace, 1, 1);
        }
    }

    public bool showVIP
    {
        set
        {
            // VIP nodes and their counterparts are always switched to opposite states.
            foreach (var go in m_vipNodes)
            {
                GameUtils.SetEnable(go, value);
            }
            foreach (var go in m_disVipNodes)
            {
                GameUtils.SetEnable(go, !value);
            }
        }
    }

    public void EnableCollider(bool enable)
    {
        if (m_collider == null)
        {
            m_collider = this.gameObject.GetComponent<BoxCollider2D>();
        }
        m_collider.enabled = enable;
    }

    public bool LITE_MODE
    {
        get
        {
            return this.m_liteMode;
        }
        set
        {
            this.m_liteMode = value;
            GameUtils.SetEnable(m_normalLook, !this.m_liteMode);
            GameUtils.SetEnable(m_liteLook, this.m_liteMode);
            // Icon depths are staggered per patient: the shared base advances by 2 after each use
            // and wraps to 0 once it passes 50. Bases therefore run 0, 2, ... 50, giving
            // background depths 60 to 110, with the icon one higher.
            if (m_liteMode)
            {
                if (this.IS_VIP)
                {
                    this.m_liteIcon.spriteName = m_patientVO.m_liteHeadVIP;
                }
                else
                {
                    this.m_liteIcon.spriteName = m_patientVO.m_liteHead;
                }

                m_liteLook.transform.FindChild("background").GetComponent<UIWidget>().depth = m_liteLookBaseDrpth + 60;
                m_liteLook.transform.FindChild("node/icon").GetComponent<UIWidget>().depth = m_liteLookBaseDrpth + 61;
                m_liteLookBaseDrpth += 2;
                if (m_liteLookBaseDrpth > 50)
                {
                    m_liteLookBaseDrpth = 0;
                }
            }
            else
            {
                // Leaving lite mode replays the walk or idle animation for the current state and
                // direction, since none was played while lite.
                if (m_animator.runtimeAnimatorController != null)
                {
                    if (m_status == STATE_MOVING)
                    {
                        string animName = string.Empty;
                        if (DIRECTION == GameDefines.DIR_DOWN_LEFT || DIRECTION == GameDefines.DIR_DOWN_RIGHT)
                        {
                            animName = m_patientVO.m_animWalkDown;
                        }
                        else
                        {
                            animName = m_patientVO.m_animWalkUp;
                        }
                        m_animationStateSaver.Play(animName);
                    }
                    else
                    {
                        string animName = string.Empty;
                        if (DIRECTION == GameDefines.DIR_DOWN_LEFT || DIRECTION == GameDefines.DIR_DOWN_RIGHT)
                        {
                            animName = m_patientVO.m_animIdleDown;
                        }
                        else
                        {
                            animName = m_patientVO.m_animIdleUp;
                        }
                        m_animationStateSaver.Play(animName);
                    }
                }
            }

            // The pop node, and any emoji attached there, is hidden in lite mode.
            GameUtils.SetEnable(m_emoji.m_popNode, !m_liteMode);
        }
    }
}
