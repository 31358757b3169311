/*
 * Feeds the child Animator's RandomInt parameter from a RandomCardStack, which is rebuilt whenever
 * a different max is asked for.
 */
using UnityEngine;

public class RandomValue : MonoBehaviour {
    const string ANIMATION_STATE_NAME = "RandomInt";

    Animator m_aminator;
    RandomCardStack m_stack;
    /// <summary>
    /// Stays -1 until the first stack is built.
    /// </summary>
    int m_stackMax = -1;

    Animator ANIMATOR
    {
        get 
        {
            if (null == m_aminator)
            {
                // Looked up lazily on first use and cached.
                m_aminator = this.gameObject.GetComponentInChildren<Animator>();
            }
            return m_aminator;
        }
    }

    public void RandomInt(int max)
    {
        if (m_stack == null || max != m_stackMax)
        {
            m_stack = new RandomCardStack(max,3);
            m_stackMax = max;
        }
        
        ANIMATOR.SetInteger(ANIMATION_STATE_NAME, m_stack.NextValue);
    }
}
