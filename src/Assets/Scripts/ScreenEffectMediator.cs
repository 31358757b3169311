/*
 * Spawns pooled effects on the UI layer for two notifications. One is a tap effect at each touch
 * that began, and the other is a hit effect with a counting number near the current touch or mouse
 * position. Both convert screen coordinates through the bridge proxy's UI camera into m_ui local
 * space before placing the object.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

/// <summary>
/// 屏幕UI绚丽特效管理
/// 	1. 点击屏幕出现多边形
/// 	2. 顾客被拍出火星
/// </summary>
public class ScreenEffectMediator : BaseMediator
{
	public ScreenEffectMediator(GameObject viewComponent) : base("mediator_screen_effect", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>()
		{
			"01-04",
			"06-26"
		};
	}

	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{
		case "01-04":
			checkTapScreen();
			break;
		case "06-26":
			// The critical flag arrives as a string in the notification Type, and only an exact
			// "true" counts as critical.
			checkBeatEffect(notification.Type == "true");
			break;
		}
	}

  public override void OnRegister()
	{
		initUI();
		initProxy("proxy_bridge");
	}
	/// <summary>
	/// 检查触摸屏特效
	/// </summary>
	protected void checkTapScreen()
	{
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.touches[i];
				// Only touches in the Began phase spawn an effect, so a finger held down does not
				// spawn a new one on every notification.
				if (touch.phase == TouchPhase.Began)
				{
					showTapEffect(touch.position.x, touch.position.y);
				}
			}
		}
	}

	/// <summary>
	/// 显示触摸屏特效
	/// </summary>
	protected void showTapEffect(float x, float y)
	{
		// Converts screen to world through the UI camera, then world to m_ui local space, so the
		// value is valid as localPosition under m_ui.
		Vector3 pos = m_pxBridge.UI_CAMERA.ScreenToWorldPoint(new Vector3(x, y, 0));
		Vector3 localPos = m_ui.transform.worldToLocalMatrix.MultiplyPoint(pos);

		// 创建特效对象
		GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/TapScreen", "GameUI", m_ui.transform, true);
		GameUtils.SetEnable(go, true);
		go.transform.parent = m_ui.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = localPos;
		go.GetComponent<TapScreenEffect>().Reset();
	}

	/// <summary>
	/// 检查暴击特效
	/// </summary>
	protected void checkBeatEffect(bool isCritical)
	{
		// Uses the first touch when there is one, otherwise the mouse position.
		Vector3 touchPos = Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition;
		showBeatEffect(touchPos.x, touchPos.y, isCritical);
	}

	/// <summary>
	/// 显示暴击特效
	/// </summary>
	protected void showBeatEffect(float x, float y, bool isCritical)
	{
		// 获得随机偏移
		Vector2 randomOffset = Random.insideUnitCircle;
		// insideUnitCircle has radius 1, so the hit point moves up to 50 screen pixels in a random
		// direction.
		x -= randomOffset.x * 50;
		y -= randomOffset.y * 50;

		Vector3 pos = m_pxBridge.UI_CAMERA.ScreenToWorldPoint(new Vector3(x, y, 0));
		Vector3 localPos = m_ui.transform.worldToLocalMatrix.MultiplyPoint(pos);

		// 创建特效对象
		GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/MedicalTrouble-Hit", "GameUI", m_ui.transform, true);
		GameUtils.SetEnable(go, true);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = localPos;
		go.transform.Find("hitNumber/FlyNode/Number").GetComponent<UILabel>().text = "0";
		// The label is set to "0" first, then tweens from 0 to -150 when critical or -50 otherwise
		// over 0.35 seconds.
		TweenNumberLabel.Begin(go.transform.Find("hitNumber/FlyNode/Number").gameObject, 0.35f, isCritical ? -150 : -50).from = 0;
		GameUtils.SetEnable(go.transform.Find("hitNumber/FlyNode/Critical").gameObject, isCritical);

		Transform t = go.transform.Find("hitNumber");
		// The tweens are reset before playing so a pooled object replays from the start.
		t.GetComponent<TweenAlpha>().ResetToBeginning();
		t.GetComponent<TweenPosition>().ResetToBeginning();
		t.GetComponent<TweenScaleEx>().ResetToBeginning();

		t.GetComponent<TweenAlpha>().PlayForward();
		t.GetComponent<TweenPosition>().PlayForward();
		t.GetComponent<TweenScaleEx>().PlayForward();

		// The object is removed after 1.1 seconds.
		AutoDestory.Begin(go, 1.1f, true);
	}
}
