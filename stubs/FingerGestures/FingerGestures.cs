// Stand-in for the FingerGestures plugin: its gesture recognizers are scene components that, while enabled, send
// the gesture they recognize as a message (OnDrag, OnPinch, OnDoubleTap, OnSwipe) to their object. No touch screen
// runs here: Recognize (not a FingerGestures API) is the touch screen of host/ and tests.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down, UpperLeftDiagonal, UpperRightDiagonal, LowerRightDiagonal, LowerLeftDiagonal }
}

public class Gesture
{
	/// <summary>Time.time when the gesture started.</summary>
	public float StartTime { get; set; } = Time.time;
}

public class DragGesture : Gesture
{
	/// <summary>The move since the last drag step, in screen units.</summary>
	public Vector2 DeltaMove { get; set; }
}

public class PinchGesture : Gesture
{
	/// <summary>The change of the distance between the two fingers since the last pinch step.</summary>
	public float Delta { get; set; }
}

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}

public class TapGesture : Gesture { }

public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture
{
	protected abstract string MessageName { get; }

	/// <summary>Not FingerGestures: a gesture on the touch screen; it reaches the object only while enabled.</summary>
	public void Recognize(T gesture) {
		if (isActiveAndEnabled) gameObject.SendMessage(MessageName, gesture, SendMessageOptions.DontRequireReceiver);
	}
}

public class DragRecognizer : GestureRecognizer<DragGesture> { protected override string MessageName { get { return "OnDrag"; } } }
public class PinchRecognizer : GestureRecognizer<PinchGesture> { protected override string MessageName { get { return "OnPinch"; } } }
public class SwipeRecognizer : GestureRecognizer<SwipeGesture> { protected override string MessageName { get { return "OnSwipe"; } } }
/// <summary>Set to two taps in the scene, so its message is OnDoubleTap.</summary>
public class TapRecognizer : GestureRecognizer<TapGesture> { protected override string MessageName { get { return "OnDoubleTap"; } } }
