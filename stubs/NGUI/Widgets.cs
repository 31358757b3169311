// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UITexture, UIToggle, UIProgressBar,
// UIInput), fonts (UIFont, NGUIText), UIRoot and layout (UIGrid, UITable, UIScrollView).
// Nothing is drawn: each widget keeps the state that the scripts set (text, colour, alpha, sprite, size).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual Material material { get; set; }
	public virtual void MakePixelPerfect() { }
	/// <summary>Nothing is laid out, so anchors have nothing to update.</summary>
	public void UpdateAnchors() { }
	public void ResetAndUpdateAnchors() { }
	public virtual void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont bitmapFont { get; set; }
	public bool applyGradient { get; set; }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public Overflow overflowMethod { get; set; }
	public NGUIText.Alignment alignment { get; set; }
	public int fontSize { get; set; } = 16;
}

/// <summary>A switch: a tap flips its value (before the other scripts on its object hear the tap). In a group (not 0)
/// one active toggle is on: turning one on turns the others off, and a tap does not turn the one that is on off.</summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	bool mIsActive;

	public bool value {
		get { return mIsActive; }
		set { if (group == 0 || value) Set(value, true); }
	}

	void OnClick() { if (enabled) value = !value; }
	public void Set(bool state, bool notify) {
		if (state && group != 0)
			foreach (UIToggle other in FindObjectsOfType<UIToggle>()) if (other != this && other.group == group) other.mIsActive = false;
		mIsActive = state;
	}
}

public static class NGUITools
{
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
}

/// <summary>A text field. Type (not NGUI's) is the device keyboard: it writes the text and submits it.</summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public UILabel label;
	public string defaultText { get; set; }
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	public string value {
		get { return mValue; }
		set {
			if (mValue == (value ?? "")) return;
			mValue = value ?? "";
			if (label != null) label.text = mValue;
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = prev; }
		}
	}

	public void Submit() {
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); } finally { current = prev; }
	}

	public void Type(string text) {
		value = text;
		Submit();
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public UIWidget foregroundWidget;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public static partial class NGUIText
{
	/// <summary>The colour written as 6 hex digits (RRGGBB) at offset.</summary>
	public static Color ParseColor(string text, int offset = 0) {
		int rgb = System.Convert.ToInt32(text.Substring(offset, 6), 16);
		return new Color((rgb >> 16 & 0xFF) / 255f, (rgb >> 8 & 0xFF) / 255f, (rgb & 0xFF) / 255f);
	}
}

/// <summary>A font asset; its dynamic font is a blank placeholder unless the view sets one.</summary>
public class UIFont : MonoBehaviour
{
	public Font dynamicFont { get; set; } = new Font();
}

/// <summary>The root of a UI tree; Broadcast sends a message to every object under every root.</summary>
public class UIRoot : MonoBehaviour
{
	static readonly List<UIRoot> list = new List<UIRoot>();
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static void Broadcast(string funcName, object param) {
		foreach (UIRoot root in list.ToArray())
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				t.gameObject.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public UIAtlas atlas { get; set; }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>A sprite atlas (art).</summary>
public class UIAtlas : MonoBehaviour { }

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D { get; set; }
}

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	public Texture mainTexture { get; set; }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>Places the active children in rows of maxPerLine cells.</summary>
	public void Reposition() {
		int i = 0;
		foreach (Transform t in GetChildList()) {
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			i++;
		}
	}

	public List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
		return list;
	}
}

/// <summary>Nothing is drawn or dragged: a scroll view keeps its content where it is.</summary>
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
	public void MoveRelative(Vector3 relative) { transform.localPosition += relative; }
}

/// <summary>Nothing is drawn, so a table has no layout to redo: repositionNow is only kept.</summary>
public class UITable : MonoBehaviour
{
	public bool repositionNow;
}
