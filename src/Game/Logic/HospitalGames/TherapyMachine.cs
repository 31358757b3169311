/*
 * Drives a therapy machine's Idle and Working animations and its VIP look. Working and Idle act
 * only when the busy flag actually changes, and animations are played through an
 * AnimationStateSaver added in Awake. Setting IsVIP turns VIP nodes on and non-VIP nodes off (or
 * the reverse) and then refreshes draw order on a StaticMapItemGroup that must sit on the same
 * GameObject.
 */
using UnityEngine;

public class TherapyMachine : MonoBehaviour
{
    public Animator m_animator;
    public GameObject[] VIPNodes;
    public GameObject[] DisVIPNodes;
    public Transform m_centerNode;
    protected const string IDLE_ANIMATION = "Idle";
    protected const string WORKING_ANIMATION = "Working";
    [HideInInspector]
    public bool m_isWorking = false;
    protected bool m_isVIP = false;
    protected AnimationStateSaver m_animationStateSaver;

    private void Awake()
    {
        // With this culling mode, transform writes are skipped while the machine's renderers are
        // not visible.
        m_animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        m_animationStateSaver = m_animator.gameObject.AddComponent<AnimationStateSaver>();

        // Goes through the setter so the non-VIP nodes are shown from the start.
        IsVIP = false;
    }

    private void Update()
    {

    }

    public void Working(bool isVIP)
    {
        // Repeated calls while already working are ignored, so the VIP flag can only change when a
        // new job begins.
        if (!m_isWorking)
        {
            m_animationStateSaver.Play(WORKING_ANIMATION);
            m_isWorking = true;

            IsVIP = isVIP;
        }
    }

    public void Idle()
    {
        if (m_isWorking)
        {
            m_animationStateSaver.Play(IDLE_ANIMATION);
            m_isWorking = false;
        }
    }

    public bool IsVIP
    {
        get
        {
            return m_isVIP;
        }
        set
        {
            foreach (GameObject go in VIPNodes)
            {
                GameUtils.SetEnable(go, value);
            }

            foreach (GameObject go in DisVIPNodes)
            {
                GameUtils.SetEnable(go,!value);
            }
            // Throws if the GameObject has no StaticMapItemGroup. Z-order is refreshed because
            // shown nodes changed.
            StaticMapItemGroup itemGroup = gameObject.GetComponent<StaticMapItemGroup>();
            itemGroup.RefreshZOrder();

            m_isVIP = value;
        }
    }
}
