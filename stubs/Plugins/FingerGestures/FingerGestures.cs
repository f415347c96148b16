// Stand-in for FingerGestures: gestures and recognizers that deliver the gestures a driver feeds them.
using System;
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { None, Right, Left, Up, Down, UpperLeft, UpperRight, LowerLeft, LowerRight }
}

public class Gesture
{
}

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}

public class DragGesture : Gesture
{
	public Vector2 DeltaMove { get; set; }
}

public class TapGesture : Gesture
{
}

public class LongPressGesture : Gesture
{
}

// A recognizer raises OnGesture and sends its message (e.g. "OnSwipe") to SendMessageTarget,
// or its own object when that is null, for each gesture fed to it while enabled and active.
public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture
{
	public GameObject SendMessageTarget;
	public event Action<T> OnGesture;
	protected abstract string EventMessageName { get; }

	public bool Feed(T gesture)
	{
		if (!enabled || !gameObject.activeInHierarchy) return false;
		if (OnGesture != null) OnGesture(gesture);
		GameObject target = SendMessageTarget != null ? SendMessageTarget : gameObject;
		target.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public class SwipeRecognizer : GestureRecognizer<SwipeGesture>
{
	protected override string EventMessageName { get { return "OnSwipe"; } }
}

public class DragRecognizer : GestureRecognizer<DragGesture>
{
	protected override string EventMessageName { get { return "OnDrag"; } }
}
