/*
 * The same bar tween as TweenProgress, but Begin adds this type.
 */
using UnityEngine;

/// <summary>
/// 进度条的值移动到目标值（与 TweenProgress 相同，名字不同）
/// </summary>
public class TweenProgressBar : TweenProgress
{
	public static new TweenProgressBar Begin(GameObject go, float duration, float value)
	{
		return Start(Begin<TweenProgressBar>(go, duration), value);
	}
}
