/*
 * Shows a coloured label that moves from where it is to position plus m_destPosOffset over
 * m_durationTime, then returns itself to the object pool when the move finishes. For a 2 s
 * duration, the alpha holds at 1 for 1 s and then fades to 0 over 1 s, while the scale tween runs
 * for 0.3 s.
 */
using UnityEngine;

public class PopFadeText : MonoBehaviour {
	public UILabel m_text;
	public float   m_durationTime;
	public Vector3 m_destPosOffset;

	public void StartPopFade(string text, Vector3 position, Color color)
	{
		m_text.text = text;
		m_text.color = color;

		TweenPosition tweenPosition = TweenPosition.Begin(this.gameObject, m_durationTime, position + m_destPosOffset);

		TweenAlpha tweenAlpha       = TweenAlpha.Begin(gameObject, m_durationTime * 0.5f, 0);
		tweenAlpha.from				= 1;
		tweenAlpha.delay			= m_durationTime * 0.5f;

		TweenScaleEx tweenscale     = TweenScaleEx.Begin(gameObject, m_durationTime * 0.15f, new Vector3(1.75f, 1.75f, 1.0f) , Vector3.one, 0.5f);
		tweenscale.from				= Vector3.one;

		tweenPosition.AddOnFinished(new EventDelegate(new EventDelegate.Callback(onAniDone)));
	}

	protected void onAniDone()
	{
		ObjectPool.SharedInstance.DestroyGO(gameObject);
	}
}
