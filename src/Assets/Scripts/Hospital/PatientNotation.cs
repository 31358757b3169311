/*
 * A bubble over a patient that shows one emoji sprite, with two animator states for looping or
 * one-shot display.
 */
using UnityEngine;

public class PatientNotation : StaticMapItemGroup
{
    static protected int m_baseOrder = 0;

    public Animator m_animator;
    public SpriteRenderer m_emojSprite;

    public void PlayLoop()
    {
        m_animator.Play("ShowLoop");
    }

    public void PlayOnce()
    {
        m_animator.Play("ShowOnce");
    }

    public void SetEmoj(string name)
    {
        m_emojSprite.sprite = ImageList.Instance.GetImage(name, string.Empty);
    }

    /// <summary>
    /// The static offset is shared by all notations and cycles through 0, 2, ... 20. With z = 10,
    /// successive calls give 11, 13, ... 31 and then 11 again, so later bubbles draw above earlier
    /// ones.
    /// </summary>
    public override void SetZOrder(int z)
    {
        base.SetZOrder(m_baseOrder + z + 1);

        m_baseOrder += 2;
        if (m_baseOrder > 20)
        {
            m_baseOrder = 0;
        }
    }
}
