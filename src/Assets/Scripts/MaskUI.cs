/*
 * Counts open popup UIs and dialogs from pairs of show and hide notifications, and turns on a
 * fading, click-catching mask for each kind while its count is above zero. Every handled
 * notification ends in refreshShowMask. That call recomputes both masks, allows map gestures only
 * when no mask shows and no tutorial runs, sets the bridge proxy's HAS_POPUP_UI and sends 10-16. A
 * third mask, ConnectMask, is switched directly by its own pair of notifications. Clicks on a mask
 * send 01-08 unless the sync proxy reports freeze.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;


// @hide
/// <summary>
///  Mediator 只允许管理自己的view和set属性，禁止其他操作。
/// </summary>
public class MaskMediator : BaseMediator
{
	#region local param
	
	/// <summary>
	/// 是否正在引导中
	/// </summary>
	protected bool m_inTutorial = false;

	/// <summary>
	/// 所有弹出UI计数
	/// </summary>
	protected int m_popupCount = 0;

	/// <summary>
	/// 所有弹框计数
	/// </summary>
	protected int m_dialogCount = 0;

	/// <summary>
	/// 显示弹出UI遮罩
	/// </summary>
	protected bool m_popupMaskShow = false;

	/// <summary>
	/// 显示弹框遮罩
	/// </summary>
	protected bool m_dialogMaskShow = false;

	/// <summary>
	/// 监听的UI显示事件（添加计数）
	/// </summary>
	protected List<string> m_enableUIMaskNotifys = new List<string>() {
		"11-07",
		"11-09",
		"11-11",
		"11-13",
		"11-01",
		"11-15",
		"11-25",
		"11-28",
		"11-21",
		"11-32",
		"11-34",
		"11-36",
		"11-42",
		"11-40",
		"11-38",
		"11-48",
		"11-50",
		"11-52",
		"11-54",
		"11-56",
		"11-58",
		"11-60",
		"11-62",
		"11-64",
		"11-66",
		"11-68",
		"11-70",
		"11-72",
		"11-74",
		"11-76",
		"11-78",
		"11-80",
		"11-82",
		"11-84",
		"11-88",
		"11-90",
		"11-92",
		"11-94",
		"11-100",
		"11-108",
		"32-118",
		"32-03",
		"32-05",
		"32-07",
		"32-09",
		"32-13",
		"32-11",
		"32-15",
		"32-17",
		"32-19",
		"11-118",
		"11-120",
		"32-21",
		"32-23",
		"32-25",
		"32-27",
		"11-122",
		"05-06",
		"05-12"
	};

	/// <summary>
	/// 监听的UI隐藏事件（减少计数）
	/// </summary>
	protected List<string> m_disableUIMaskNotifys = new List<string>() {
		"11-08",
		"11-12",
		"11-14",
		"11-02",
		"11-16",
		"11-10",
		"11-26",
		"11-29",
		"11-33",
		"11-35",
		"11-37",
		"11-39",
		"11-41",
		"11-43",
		"11-49",
		"11-51",
		"11-53",
		"11-55",
		"11-57",
		"11-22",
		"11-59",
		"11-61",
		"11-63",
		"11-65",
		"11-67",
		"11-69",
		"11-71",
		"11-73",
		"11-75",
		"11-77",
		"11-79",
		"11-81",
		"11-83",
		"11-85",
		"11-89",
		"11-91",
		"11-93",
		"11-95",
		"11-101",
		"11-109",
		"32-119",
		"32-04",
		"32-06",
		"32-08",
		"32-10",
		"32-14",
		"32-12",
		"32-16",
		"32-18",
		"32-20",
		"11-119",
		"11-121",
		"32-22",
		"32-24",
		"32-26",
		"32-28",
		"11-123",
		"05-07",
		"05-13"
	};

	/// <summary>
	/// Collider2D components under each mask are gathered on the first visibility change and then
	/// reused. They are enabled only while that mask is shown, so the mask catches clicks only
	/// then.
	/// </summary>
	protected List<Collider2D> m_popupColliders = new List<Collider2D>();
	protected List<Collider2D> m_dialogColliders = new List<Collider2D>();

	#endregion

	#region BaseMediator
	public MaskMediator(GameObject viewComponent) : base("MaskUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	/// <summary>
	/// PureMVC routes every name returned here to HandleNotification, so both count lists are
	/// appended to the seven fixed names and a name added to either list is heard automatically.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		List<string> notifys = new List<string>() {
			"11-17",
			"11-18",
			"13-01",
			"13-02",
			"11-44",
			"11-45",
			"01-05"
		};
		notifys.AddRange(m_enableUIMaskNotifys);
		notifys.AddRange(m_disableUIMaskNotifys);
		return notifys;
	}

	public override void HandleNotification(INotification notification)
	{
		// The list checks come first, so a name in the enable or disable list never reaches the
		// branches below.
		if (m_enableUIMaskNotifys.Contains(notification.Name))
		{
			m_popupCount++;
		}
		else if (m_disableUIMaskNotifys.Contains(notification.Name))
		{
			m_popupCount--;
		}
		else if (notification.Name == "11-17")
		{
			m_dialogCount++;
		}
		else if (notification.Name == "11-18")
		{
			m_dialogCount--;
		}
		else if (notification.Name == "13-01")
		{
			m_inTutorial = true;
		}
		else if (notification.Name == "13-02")
		{
			m_inTutorial = false;
		}
		else if (notification.Name == "11-44")
		{
			m_ui.GetWidget("ConnectMask").SetEnable(true);
		}
		else if (notification.Name == "11-45")
		{
			m_ui.GetWidget("ConnectMask").SetEnable(false);
		}
		else if (notification.Name == "01-05")
		{
			checkUI();
		}
		// This runs after every notification, including the tutorial and connect-mask ones, so
		// gesture state picks up m_inTutorial changes at once. Repeating it after checkUI is
		// harmless because the mask setters skip their work when the value is unchanged.
		refreshShowMask();
	}

  public override void OnRegister()
	{
		initUI();
		initProxy("proxy_saver_sync");

		// All three masks start hidden, and the two fading masks start at 0.15 alpha, the same
		// value their hide tween ends at.
		m_ui.GetWidget("PopupMask").SetEnable(false);
		m_ui.GetWidget("DialogMask").SetEnable(false);
		m_ui.GetWidget("ConnectMask").SetEnable(false);

		m_ui.GetWidget<UIRect>("PopupMask").alpha = 0.15f;
		m_ui.GetWidget<UIRect>("DialogMask").alpha = 0.15f;

		m_ui.ON_CALLBACK = onClickMask;

		// Counts and the tutorial flag restart at zero on each registration, so earlier show and
		// hide history is dropped.
		m_inTutorial = false;
		m_popupCount = 0;
		m_dialogCount = 0;
	}
	#endregion
	
	private bool PopupMaskEnable
	{
		get
		{
			return m_popupMaskShow;
		}
		set
		{
			bool _maskShow = value;
			// The work runs only on a real change; a repeated assignment of the same value just
			// stores it again.
			if (m_popupMaskShow != _maskShow)
			{
				GameObject _obj = m_ui.GetWidget<Transform>("PopupMask").gameObject;
				// The object is activated in both directions: showing needs it active, and hiding
				// must let the fade-out run before the finish callback turns it off.
				_obj.SetActive(true);
				if (m_popupColliders.Count == 0)
				{
					m_popupColliders.AddRange(_obj.GetComponentsInChildren<Collider2D>());
				}
				foreach (Collider2D collider2D in m_popupColliders)
				{
					collider2D.enabled = _maskShow;
				}
				// Show fades to full alpha over 0.15s with no delay. Hide waits 0.15s, fades to
				// 0.15, and only then deactivates the object. Clearing onFinished removes a
				// deactivate callback left by an earlier hide, so a quick hide followed by a show
				// does not switch the mask off.
				TweenAlpha tweenAlpha = TweenAlpha.Begin(_obj, 0.15f, _maskShow ? 1f : 0.15f);
				tweenAlpha.delay = _maskShow ? 0 : 0.15f;
				tweenAlpha.onFinished.Clear();
				if (!_maskShow)
				{
					tweenAlpha.onFinished.Add(new EventDelegate(delegate
					{
						_obj.SetActive(false);
					}));
				}
			}
			m_popupMaskShow = _maskShow;
		}
	}

	/// <summary>
	/// Forcing false and then refreshing keeps the mask hidden only if m_popupCount is not
	/// positive; otherwise refreshShowMask shows it again.
	/// </summary>
	private void PopupMaskClose()
	{
		PopupMaskEnable = false;
		refreshShowMask();
	}

	/// <summary>
	/// Works the same way as PopupMaskEnable, applied to the dialog mask and its own collider
	/// cache.
	/// </summary>
	private bool DialogMaskEnable
	{
		get
		{
			return m_dialogMaskShow;
		}
		set
		{
			bool _maskShow = value;
			if (m_dialogMaskShow != _maskShow)
			{
				GameObject _obj = m_ui.GetWidget<Transform>("DialogMask").gameObject;
				_obj.SetActive(true);
				if (m_dialogColliders.Count == 0)
				{
					m_dialogColliders.AddRange(_obj.GetComponentsInChildren<Collider2D>());
				}
				foreach (Collider2D collider2D in m_dialogColliders)
				{
					collider2D.enabled = _maskShow;
				}
				TweenAlpha tweenAlpha = TweenAlpha.Begin(_obj, 0.15f, _maskShow ? 1f : 0.15f);
				tweenAlpha.delay = _maskShow ? 0 : 0.15f;
				tweenAlpha.onFinished.Clear();
				if (!_maskShow)
				{
					tweenAlpha.onFinished.Add(new EventDelegate(delegate
					{
						_obj.SetActive(false);
					}));
				}
			}
			m_dialogMaskShow = _maskShow;
		}
	}

	private void DialogMaskClose()
	{
		DialogMaskEnable = false;
		refreshShowMask();
	}

	/// <summary>
	/// 处理mask被点击事件
	/// </summary>
	protected void onClickMask()
	{
		// Mask clicks are ignored while the sync proxy's IS_FREEZE is true.
		if (!m_pxSaverSync.IS_FREEZE)
		{
			SendNotification("01-08");
		}
	}

	/// <summary>
	/// 刷新遮罩显示
	/// </summary>
	protected void refreshShowMask()
	{
		// Example: a popup count of 2 and a dialog count of 0 show only the popup mask, disable
		// map gestures and set HAS_POPUP_UI true. When both counts reach 0, gestures return unless
		// a tutorial is running.
		PopupMaskEnable = m_popupCount > 0;
		DialogMaskEnable = m_dialogCount > 0;
		bool hasMask = PopupMaskEnable || DialogMaskEnable;
		GestureMgr.Instance.SetMapGestureEnable(!hasMask && !m_inTutorial);
		m_pxBridge.HAS_POPUP_UI = hasMask;
		// This is sent on every refresh, whether or not anything changed.
		SendNotification("10-16");
	}

	/// <summary>
	/// 检测UI状态
	/// </summary>
	protected void checkUI()
	{
		// 修正UI数据（开启UI为0，记录列表为非要0）
		if (m_popupCount > 0 && m_openUiCount == 0)
		{
			// checkUI runs on each 01-05, which TimeManagerMediator sends about once a second
			// while started. A positive popup count with m_openUiCount at zero is reset here, so
			// the popup mask and the gesture block do not stay on.
			m_popupCount = 0;
			refreshShowMask();
		}
	}
}
