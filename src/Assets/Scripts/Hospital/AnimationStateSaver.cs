using UnityEngine;

// Sits beside an Animator and plays its states; replays the last one when the object is shown again
// (an Animator starts over from its default state after being deactivated).
public class AnimationStateSaver : MonoBehaviour {
    protected Animator m_animator;
    protected string m_state;

    void Awake() {
        m_animator = GetComponent<Animator>();
    }

    void OnEnable() {
        // Nothing played yet, so the Animator keeps its default state.
        if (!string.IsNullOrEmpty(m_state))
            m_animator.Play(m_state);
    }

    public void Play(string state) {
        // Stored even while inactive, so OnEnable replays it.
        m_state = state;
        m_animator.Play(state);
    }
}
