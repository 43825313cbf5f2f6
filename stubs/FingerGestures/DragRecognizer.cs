// Stand-in for FingerGestures' drag recognizer (a bought plug-in): the component that would send OnDrag(DragGesture) to its object; no drag is recognized here.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase { Started, Updated }

public class Finger {
	public Vector2 Position, PreviousPosition;
}

public class DragGesture {
	public ContinuousGesturePhase Phase;
	public readonly List<Finger> Fingers = new List<Finger>();
	public Vector2 DeltaMove;
}

public class DragRecognizer : MonoBehaviour { }
