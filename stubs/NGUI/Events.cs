// Stand-in for NGUI's EventDelegate (a callback, or a target script and method name with its serialized argument) and
// UIButton and UIEventTrigger, whose delegates fire on a tap (press, release, click) and a drag (start, over, end).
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
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();

	void OnPress(bool pressed) { fire(pressed ? onPress : onRelease); }
	void OnClick() { fire(onClick); }
	void OnDragStart() { fire(onDragStart); }
	void OnDragOver(GameObject dragged) { fire(onDragOver); }
	void OnDragEnd() { fire(onDragEnd); }

	void fire(List<EventDelegate> list) {
		if (current != null || !isActiveAndEnabled) return;
		current = this;
		try { EventDelegate.Execute(list); } finally { current = null; }
	}
}

/// <summary>NGUI's event camera. Tap (not an NGUI API: the touch screen of host/ and tests) sends a tap's touch to an
/// object that a tap reaches, OnPress(true), OnPress(false) and OnClick in NGUI's order, each while the object is still
/// active; while it does, a finger lies on the screen where the object is seen.</summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Not NGUI's: the camera that sees the object, the UICamera above it, else the main camera's.</summary>
	static UICamera Seeing(GameObject go) {
		return go.GetComponentInParent<UICamera>() ?? FindObjectsOfType<UICamera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
	}

	/// <summary>Not NGUI's: a tap reaches an active object unless its own collider is off (NGUI's raycast hits only
	/// enabled colliders), the camera that sees it is off or blocks input (the game blocks input by disabling its
	/// UICamera), or a camera drawn above that one takes every touch.</summary>
	public static bool Reaches(GameObject go) {
		if (go == null || !go.activeInHierarchy) return false;
		Collider2D own = go.GetComponent<Collider2D>();
		if (own != null && !own.enabled) return false;
		UICamera cam = Seeing(go);
		return cam == null || cam.enabled && cam.GetComponent<Camera>().enabled && Cover(cam.GetComponent<Camera>()) == null;
	}

	/// <summary>Not NGUI's: an enabled collider of an enabled UICamera drawn above the camera (a higher depth) whose box
	/// covers that camera's whole screen (a popup's mask), or null: its raycast takes the touch first.</summary>
	static GameObject Cover(Camera seen) {
		foreach (UICamera ui in FindObjectsOfType<UICamera>()) {
			Camera c = ui.GetComponent<Camera>();
			if (!ui.enabled || !c.enabled || c.depth <= seen.depth) continue;
			Vector2 corner = c.ScreenToWorldPoint(Vector3.zero), other = c.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
			Collider2D cover = ui.GetComponentsInChildren<Collider2D>().FirstOrDefault(box => box.enabled && Physics2D.Holds(box.transform, corner) && Physics2D.Holds(box.transform, other));
			if (cover != null) return cover.gameObject;
		}
		return null;
	}

	/// <summary>A tap on the object; where a cover lies above it, the cover takes the tap.</summary>
	public static void Tap(GameObject go) {
		if (go == null || !go.activeInHierarchy) return;
		Camera seen = Seeing(go)?.GetComponent<Camera>() ?? Camera.main;
		Vector2 finger = seen != null ? (Vector2)seen.WorldToScreenPoint(go.transform.position) : Vector2.zero;
		if (seen != null) go = Cover(seen) ?? go;
		if (!Reaches(go)) return;
		Input.SetTouch(finger);
		try {
			if (go.activeInHierarchy) go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (go.activeInHierarchy) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (go.activeInHierarchy) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		finally { Input.SetTouch(null); }
	}

	/// <summary>A finger drags the object onto another (not an NGUI API: the touch screen of host/ and tests): it presses
	/// the object and starts its drag, moves to where the other is seen (a frame passes) and drags over it, then lifts: the
	/// object's release and drag end, in NGUI's order.</summary>
	public static void Drag(GameObject go, GameObject onto) {
		if (!Reaches(go) || onto == null) return;
		Camera seen = Seeing(onto)?.GetComponent<Camera>() ?? Camera.main;
		try {
			Input.SetTouch(seen.WorldToScreenPoint(go.transform.position));
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
			Input.SetTouch(seen.WorldToScreenPoint(onto.transform.position));
			Player.Step();
			if (Reaches(onto)) onto.SendMessage("OnDragOver", go, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
		}
		finally { Input.SetTouch(null); }
	}

	/// <summary>A finger dragged across the object (not an NGUI API: the touch screen of host/ and tests).</summary>
	public static void DragOver(GameObject go) {
		if (Reaches(go)) go.SendMessage("OnDragOver", null, SendMessageOptions.DontRequireReceiver);
	}
}
