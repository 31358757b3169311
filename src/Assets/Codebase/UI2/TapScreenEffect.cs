/*
 * Restarts the attached alpha and scale tweens from their start values, so the tap effect replays
 * each time Reset is called.
 */
using UnityEngine;

public class TapScreenEffect : MonoBehaviour 
{
	public TweenAlpha     m_tweenAlpha;
	public TweenScale     m_tweenScale;

	public void Reset()
	{
		m_tweenAlpha.ResetToBeginning();
		m_tweenScale.ResetToBeginning();

		m_tweenAlpha.PlayForward();
		m_tweenScale.PlayForward();
	}
}
