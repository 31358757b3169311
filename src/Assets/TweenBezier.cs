/*
 * Moves the object's local position along a Bézier curve from where it stood at Begin to pos. The
 * five-argument Begin calls the quadratic one, then adds control2 and switches to cubic.
 */
using UnityEngine;

/// <summary>
/// 沿贝塞尔曲线移动（二次：一个控制点；三次：两个控制点）
/// </summary>
public class TweenBezier : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 control1;
	public Vector3 control2;
	public bool m_cubic;
	public AnimationCurve animationCurve;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Bernstein weights in u = 1 - factor: factor 0 puts the object on from and factor 1 on
		// to. For the quadratic curve, 0.5 gives from/4 + control1/2 + to/4.
		float u = 1f - factor;
		if (m_cubic) {
			transform.localPosition = from * (u * u * u) + control1 * (3f * u * u * factor) + control2 * (3f * u * factor * factor) + to * (factor * factor * factor);
		} else {
			transform.localPosition = from * (u * u) + control1 * (2f * u * factor) + to * (factor * factor);
		}
	}

	public static TweenBezier Begin(GameObject go, float duration, Vector3 pos, Vector3 control)
	{
		TweenBezier comp = Begin<TweenBezier>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.control1 = control;
		comp.m_cubic = false;
		return comp;
	}

	public static TweenBezier Begin(GameObject go, float duration, Vector3 pos, Vector3 control1, Vector3 control2)
	{
		TweenBezier comp = Begin(go, duration, pos, control1);
		comp.control2 = control2;
		comp.m_cubic = true;
		return comp;
	}
}
