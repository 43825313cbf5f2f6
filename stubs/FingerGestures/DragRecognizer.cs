// Stand-in for FingerGestures' drag recognizer (a bought plug-in): a drag fed to Feed by the host or a test is sent to the object as OnDrag(DragGesture).
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase { Started, Updated, Ended }

public class Finger {
	public Vector2 Position, PreviousPosition;
}

public class DragGesture {
	public ContinuousGesturePhase Phase;
	public readonly List<Finger> Fingers = new List<Finger>();
	public Vector2 DeltaMove;
}

public class DragRecognizer : MonoBehaviour {
	DragGesture gesture;

	// One finger's drag at a screen position: Started begins a new gesture, Updated and Ended move its finger.
	public void Feed(ContinuousGesturePhase phase, Vector2 position) {
		if (!isActiveAndEnabled) return;
		if (phase == ContinuousGesturePhase.Started) {
			gesture = new DragGesture();
			gesture.Fingers.Add(new Finger { Position = position });
		}
		else if (gesture == null) return;
		Finger finger = gesture.Fingers[0];
		finger.PreviousPosition = phase == ContinuousGesturePhase.Started ? position : finger.Position;
		finger.Position = position;
		gesture.DeltaMove = finger.Position - finger.PreviousPosition;
		gesture.Phase = phase;
		gameObject.SendMessage("OnDrag", gesture, SendMessageOptions.DontRequireReceiver);
		if (phase == ContinuousGesturePhase.Ended) gesture = null;
	}
}
