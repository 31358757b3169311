using UnityEngine;

// A widget of an auto panel as the mediators drive it (BaseAutoWidget; FakeAutoWidget when the panel has no such widget).
public interface IAutoWidget
{
	bool IsFakeWidget();

	void SetEnable(bool enable);

	void SetValue(string str);

	void SetValue(DoctorVO doctorVO);

	void SetValue(bool enable);

	string GetText();

	bool GetToggleValue();

	void SetTextColor(Color color);

	void SetButtonEnable(bool enable);

	void SetButtonCallback(EventDelegate.Callback callback);

	void SetTriggerCallback(EventDelegate.Callback callback);

	void PlayAnimation(string animation);

	void SetProgress(float val);

	void TweenText(string text, float duration);

	void SetAlpha(float alpha);
}
