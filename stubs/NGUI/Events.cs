// Stand-in for NGUI's EventDelegate (a callback, or a target script and method name with its serialized argument) and
// UIButton and UIEventTrigger, whose onClick delegates fire on a tap.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool Execute() {
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName)) {
			object arg = mParameters != null && mParameters.Length > 0 ? mParameters[0].obj : null;
			mTarget.SendMessage(mMethodName, arg, SendMessageOptions.DontRequireReceiver);
			return true;
		}
		return false;
	}

	/// <summary>An argument set in the view (an object of it).</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) {
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}
}

/// <summary>A button's look by state (nothing is drawn: the state is kept).</summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	[SerializeField] State mState;
	public State state { get { return mState; } set { mState = value; } }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled { get { return enabled; } set { enabled = value; } }
	public string normalSprite { get; set; }
	public string hoverSprite { get; set; }
	public string pressedSprite { get; set; }

	protected void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = null; }
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();

	void OnClick() { fire(onClick); }
	void OnDragOver(GameObject dragged) { fire(onDragOver); }

	void fire(List<EventDelegate> list) {
		if (current != null || !isActiveAndEnabled) return;
		current = this;
		try { EventDelegate.Execute(list); } finally { current = null; }
	}
}

/// <summary>NGUI's event camera. Tap (not an NGUI API: the touch screen of host/ and tests) sends OnClick to an object
/// that a tap reaches; while it does, a finger lies on the screen where the object is seen.</summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Not NGUI's: the camera that sees the object, the UICamera above it, else the main camera's.</summary>
	static UICamera Seeing(GameObject go) {
		return go.GetComponentInParent<UICamera>() ?? FindObjectsOfType<UICamera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
	}

	/// <summary>Not NGUI's: a tap reaches an active object unless the camera that sees it is off or blocks input (the
	/// game blocks input by disabling its UICamera).</summary>
	public static bool Reaches(GameObject go) {
		if (go == null || !go.activeInHierarchy) return false;
		UICamera cam = Seeing(go);
		return cam == null || cam.enabled && cam.GetComponent<Camera>().enabled;
	}

	public static void Tap(GameObject go) {
		if (!Reaches(go)) return;
		Camera seen = Seeing(go)?.GetComponent<Camera>() ?? Camera.main;
		Input.SetTouch(seen != null ? (Vector2)seen.WorldToScreenPoint(go.transform.position) : Vector2.zero);
		try { go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); }
		finally { Input.SetTouch(null); }
	}

	/// <summary>A finger dragged across the object (not an NGUI API: the touch screen of host/ and tests).</summary>
	public static void DragOver(GameObject go) {
		if (Reaches(go)) go.SendMessage("OnDragOver", null, SendMessageOptions.DontRequireReceiver);
	}
}
