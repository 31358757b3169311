/*
 * Tweens a UIProgressBar's value from where it stands now to a target; Start holds the shared
 * setup so subclasses can reuse it with their own type.
 */
using UnityEngine;

/// <summary>
/// 进度条（UISlider / UIProgressBar）的值移动到目标值
/// </summary>
public class TweenProgress : UITweener
{
	public float from;
	public float to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<UIProgressBar>().value = Mathf.Lerp(from, to, factor);
	}

	public static TweenProgress Begin(GameObject go, float duration, float value)
	{
		return Start(Begin<TweenProgress>(go, duration), value);
	}

	protected static T Start<T>(T comp, float value) where T : TweenProgress
	{
		comp.from = comp.GetComponent<UIProgressBar>().value;
		comp.to = value;
		// A duration of zero or less sets the target at once and disables the tween.
		if (comp.duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
