// Stand-in for the finger-gesture plugin's event types (TapGesture, DragGesture, FingerDownEvent, FingerUpEvent), filled by the host and sent by SendMessage.
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public class TapGesture
{
	public GameObject Selection { get; set; }
}

public class DragGesture
{
	public GameObject Selection { get; set; }
	public Vector2 DeltaMove { get; set; }
	public ContinuousGesturePhase Phase { get; set; }
}

public class FingerDownEvent
{
	public GameObject Selection { get; set; }
}

public class FingerUpEvent
{
	public GameObject Selection { get; set; }
}
