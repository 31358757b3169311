/*
 * Tweens a UILabel's number: Begin takes the number the label now shows as the start, and each
 * step writes the rounded lerp back.
 */
using UnityEngine;

/// <summary>
/// 标签上的数字滚动到目标值；str_format 是数字格式（如 "N0"），formater 把数字放进文字（如 "{0} / 100"）
/// </summary>
public class TweenNumberLabel : UITweener
{
	public float from;
	public float to;
	public string str_format;
	public string formater;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		string num = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)).ToString(str_format);
		GetComponent<UILabel>().text = string.IsNullOrEmpty(formater) ? num : string.Format(formater, num);
	}

	public static TweenNumberLabel Begin(GameObject go, float duration, float number)
	{
		TweenNumberLabel comp = Begin<TweenNumberLabel>(go, duration);
		float cur;
		// Commas are stripped, so "1,250" starts from 1250; text that does not parse starts from
		// 0.
		comp.from = float.TryParse(go.GetComponent<UILabel>().text.Replace(",", ""), out cur) ? cur : 0f;
		comp.to = number;
		// A duration of zero or less writes the final number at once and disables the tween.
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
