/*
 * Tweens the camera's orthographic size; Begin starts from the current size.
 */
using UnityEngine;

/// <summary>
/// 相机缩放（正交尺寸）
/// </summary>
public class TweenCameraSize : UITweener
{
	public float from;
	public float to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<Camera>().orthographicSize = Mathf.Lerp(from, to, factor);
	}

	public static TweenCameraSize Begin(GameObject go, float duration, float size)
	{
		TweenCameraSize comp = Begin<TweenCameraSize>(go, duration);
		comp.from = go.GetComponent<Camera>().orthographicSize;
		comp.to = size;
		// A zero or negative duration jumps straight to size and stops the tween.
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
