/*
 * Finds UI widgets by GameObject name under a panel. BaseAutoPanel walks its transform subtree
 * depth-first, collects every BaseAutoWidget into parallel name and widget lists, adds the
 * hand-assigned extra widgets, and builds a name dictionary once in Awake or again through
 * ConnectWidgets. GetWidget falls back to a shared do-nothing FakeAutoWidget, so chained calls on
 * a missing name are harmless. GetWidget<T> returns default instead. BaseAutoWidget wraps common
 * NGUI and Unity components, fetching each one at call time, and routes button and trigger clicks
 * through an enable flag.
 */
#region

using System.Collections.Generic;

#endregion

using UnityEngine;

public class BaseAutoPanel : BaseContainer
{
	protected bool m_init;

	public bool m_resetPositon;

	/// <summary>
	/// Parallel to m_widgets: entry i here is the name of widget i there, and init relies on both
	/// lists having the same length.
	/// </summary>
	public List<string> m_widgetNames = new List<string>();

	public List<BaseAutoWidget> m_widgets = new List<BaseAutoWidget>();

	public List<BaseAutoWidget> m_extraWidgets = new List<BaseAutoWidget>();

	protected Dictionary<string, BaseAutoWidget> m_widgetDic = new Dictionary<string, BaseAutoWidget>();

	public Vector2 m_position;

	/// <summary>
	/// Rescans the hierarchy and forces a dictionary rebuild; m_extraWidgets is not cleared, so
	/// hand-assigned extras survive.
	/// </summary>
	public void ConnectWidgets()
	{
		m_widgetNames.Clear();
		m_widgets.Clear();
		checkWidgets(transform);
		init(true);
	}

	/// <summary>
	/// Tries the dictionary, then the scanned lists in case init has not run, then the extras by
	/// GameObject name. An unknown name returns FakeAutoWidget.Instance, never null.
	/// </summary>
	public override IAutoWidget GetWidget(string name)
	{
		if (m_widgetDic.ContainsKey(name))
		{
			return m_widgetDic[name];
		}
		int index = m_widgetNames.IndexOf(name);
		if (index >= 0)
		{
			return m_widgets[index];
		}
		foreach (BaseAutoWidget extraWidget in m_extraWidgets)
		{
			if (extraWidget.gameObject.name == name)
			{
				return extraWidget;
			}
		}
		return FakeAutoWidget.Instance;
	}

	/// <summary>
	/// An unknown name, or a widget lacking component T, yields null for component types, so
	/// callers must check the result.
	/// </summary>
	public override T GetWidget<T>(string name)
	{
		if (m_widgetDic.ContainsKey(name))
		{
			return m_widgetDic[name].GetComponent<T>();
		}
		int index = m_widgetNames.IndexOf(name);
		if (index >= 0)
		{
			return m_widgets[index].GetComponent<T>();
		}
		foreach (BaseAutoWidget extraWidget in m_extraWidgets)
		{
			if (extraWidget.gameObject.name == name)
			{
				return extraWidget.GetComponent<T>();
			}
		}
		return default(T);
	}

	public void SetAllWidgetsEnable(bool enable)
	{
		foreach (BaseAutoWidget widget in m_widgets)
		{
			widget.SetEnable(enable);
		}
		foreach (BaseAutoWidget extraWidget in m_extraWidgets)
		{
			extraWidget.SetEnable(enable);
		}
	}

	public override void SetUiEventEnable(bool enable)
	{
		foreach (BaseAutoWidget widget in m_widgets)
		{
			widget.SetEventEnable(enable);
		}
		foreach (BaseAutoWidget extraWidget in m_extraWidgets)
		{
			extraWidget.SetEventEnable(enable);
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so two widgets with the same GameObject name,
	/// scanned or extra, make init fail partway.
	/// </summary>
	protected void init(bool force = false)
	{
		if (m_init && !force)
		{
			return;
		}
		m_widgetDic.Clear();
		for (int i = 0; i < m_widgetNames.Count; i++)
		{
			m_widgetDic.Add(m_widgetNames[i], m_widgets[i]);
		}
		foreach (BaseAutoWidget extraWidget in m_extraWidgets)
		{
			m_widgetDic.Add(extraWidget.gameObject.name, extraWidget);
		}
		if (m_resetPositon)
		{
			// The Vector2 converts to a Vector3 with z = 0.
			transform.localPosition = m_position;
		}
		m_init = true;
	}

	/// <summary>
	/// Pre-order walk: the node is checked before its children, and children go in index order.
	/// Widgets nested inside another widget are collected too.
	/// </summary>
	protected void checkWidgets(Transform node)
	{
		BaseAutoWidget widget = node.GetComponent<BaseAutoWidget>();
		if (widget != null)
		{
			m_widgetNames.Add(widget.gameObject.name);
			m_widgets.Add(widget);
		}
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.GetChild(i);
			checkWidgets(child);
		}
	}

	private void Awake()
	{
		// Non-forced, so a panel already set up by ConnectWidgets keeps its dictionary.
		init();
	}
}

public class BaseAutoWidget : MonoBehaviour, IAutoWidget
{
	protected EventDelegate.Callback m_buttonCallback;

	protected EventDelegate.Callback m_triggerCallback;

	/// <summary>
	/// When false, button and trigger clicks are swallowed entirely, including the click sound.
	/// </summary>
	protected bool m_eventEnable = true;

	public bool IsFakeWidget()
	{
		return false;
	}

	public void SetEventEnable(bool enable)
	{
		m_eventEnable = enable;
	}

	public void SetEnable(bool enable)
	{
		// Calls SetActive only when the state actually changes.
		if (gameObject.activeSelf != enable)
		{
			gameObject.SetActive(enable);
		}
	}

	public void SetValue(string str)
	{
		GetComponent<UILabel>().text = str;
	}

	public string GetText()
	{
		return GetComponent<UILabel>().text;
	}

	/// <summary>
	/// A null doctor hides this GameObject; otherwise it shows it and sets the avatar, which needs
	/// a Doctor component.
	/// </summary>
	public void SetValue(DoctorVO doctorVO)
	{
		Doctor doctor = GetComponent<Doctor>();
		if (doctorVO == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			doctor.SetAvatar(doctorVO);
		}
	}

	public void SetValue(bool enable)
	{
		GetComponent<UIToggle>().value = enable;
	}

	public bool GetToggleValue()
	{
		return GetComponent<UIToggle>().value;
	}

	public void SetSpriteColor(Color color)
	{
		GetComponent<UISprite>().color = color;
	}

	public void SetTextColor(Color color)
	{
		GetComponent<UILabel>().color = color;
	}

	public void SetButtonEnable(bool enable)
	{
		GetComponent<UIButton>().isEnabled = enable;
	}

	/// <summary>
	/// Clearing onClick means only the latest callback set here is live, and it always runs through
	/// onButtonCallback's enable check.
	/// </summary>
	public void SetButtonCallback(EventDelegate.Callback callback)
	{
		m_buttonCallback = callback;
		UIButton button = GetComponent<UIButton>();
		button.onClick.Clear();
		button.onClick.Add(new EventDelegate(onButtonCallback));
	}

	protected void onButtonCallback()
	{
		if (!m_eventEnable)
		{
			return;
		}
		if (m_buttonCallback != null)
		{
			m_buttonCallback();
		}
		playButtonSE();
	}

	public void SetTriggerCallback(EventDelegate.Callback callback)
	{
		m_triggerCallback = callback;
		UIEventTrigger trigger = GetComponent<UIEventTrigger>();
		trigger.onClick.Clear();
		trigger.onClick.Add(new EventDelegate(onTriggerCallback));
	}

	protected void onTriggerCallback()
	{
		if (!m_eventEnable)
		{
			return;
		}
		if (m_triggerCallback != null)
		{
			m_triggerCallback();
		}
		playButtonSE();
	}

	public void PlayAnimation(string animation)
	{
		GetComponent<Animator>().Play(animation);
	}

	public void SetProgress(float val)
	{
		GetComponent<UIProgressBar>().value = val;
	}

	public void RepositionTable()
	{
		GetComponent<UITable>().repositionNow = true;
	}

	public void TweenText(string text, float duration)
	{
		UILabel label = GetComponent<UILabel>();
		// The tween starts from the label's current text.
		TweenTextLabel tweenTextLabel = TweenTextLabel.Begin(gameObject, duration, text);
		tweenTextLabel.from = label.text;
		tweenTextLabel.tweenGroup = 0;
	}

	public void SetAlpha(float alpha)
	{
		UIWidget widget = GetComponent<UIWidget>();
		// A missing UIWidget makes this a no-op.
		if (widget != null)
		{
			widget.alpha = alpha;
		}
	}

	protected void playButtonSE()
	{
		AudioMgr.SharedInstance.PlayButtonClickSE();
	}
}

public class FakeAutoWidget : IAutoWidget
{
	protected static FakeAutoWidget m_instance;

	public static FakeAutoWidget Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new FakeAutoWidget();
			}
			return m_instance;
		}
	}

	public bool IsFakeWidget()
	{
		return true;
	}

	public void SetEnable(bool enable)
	{
	}

	public void SetValue(string str)
	{
	}

	public string GetText()
	{
		return null;
	}

	public void SetValue(DoctorVO doctorVO)
	{
	}

	public void SetValue(bool enable)
	{
	}

	public bool GetToggleValue()
	{
		return false;
	}

	public void SetSpriteColor(Color color)
	{
	}

	public void SetTextColor(Color color)
	{
	}

	public void SetButtonEnable(bool enable)
	{
	}

	public void SetButtonCallback(EventDelegate.Callback callback)
	{
	}

	public void SetTriggerCallback(EventDelegate.Callback callback)
	{
	}

	public void PlayAnimation(string animation)
	{
	}

	public void SetProgress(float val)
	{
	}

	public void RepositionTable()
	{
	}

	public void TweenText(string text, float duration)
	{
	}

	public void SetAlpha(float alpha)
	{
	}
}
