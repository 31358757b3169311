using UnityEngine;

/// <summary>
/// 弹跳缩放：从 from 放大到 peak（在 peakTime 比例的时间点），再回到 to
/// </summary>
public class TweenScaleEx : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 peak = Vector3.one;
	public Vector3 to = Vector3.one;
	public float peakTime = 0.5f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Bounce(from, peak, to, peakTime, factor);
	}

	/// <summary>The value at factor: from to peak until peakTime, then peak to to.</summary>
	public static Vector3 Bounce(Vector3 from, Vector3 peak, Vector3 to, float peakTime, float factor)
	{
		return factor < peakTime
			? Vector3.Lerp(from, peak, factor / peakTime)
			: Vector3.Lerp(peak, to, (factor - peakTime) / (1f - peakTime));
	}

	public static TweenScaleEx Begin(GameObject go, float duration, Vector3 peak, Vector3 to, float peakTime)
	{
		TweenScaleEx comp = Begin<TweenScaleEx>(go, duration);
		comp.from = go.transform.localScale;
		comp.peak = peak;
		comp.to = to;
		comp.peakTime = peakTime;
		return comp;
	}
}
