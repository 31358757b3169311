/*
 * Moves an object's local position along the same two-leg path that TweenScaleEx.Bounce computes
 * for scale.
 */
using UnityEngine;

/// <summary>
/// 弹跳位移：从 from 移到 peak（在 peakTime 比例的时间点），再回到 to
/// </summary>
public class TweenPositionEx : UITweener
{
	public Vector3 from;
	public Vector3 peak;
	public Vector3 to;
	public float peakTime = 0.5f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = TweenScaleEx.Bounce(from, peak, to, peakTime, factor);
	}

	public static TweenPositionEx Begin(GameObject go, float duration, Vector3 peak, Vector3 to, float peakTime)
	{
		TweenPositionEx comp = Begin<TweenPositionEx>(go, duration);
		// The start is the position at the time of the call, so the bounce begins where the object
		// stands.
		comp.from = go.transform.localPosition;
		comp.peak = peak;
		comp.to = to;
		comp.peakTime = peakTime;
		return comp;
	}
}
