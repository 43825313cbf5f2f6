// Stand-in for FingerGestures' drag recognizer (a bought plug-in): while enabled, it reads mouse button 0 of the Input stand-in as one
// finger each frame (pressed: Started at the pointer, held and moved: Updated, released: Ended) and sends each step to its object as
// OnDrag(DragGesture).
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

	void Update() {
		Vector2 position = Input.mousePosition;
		if (gesture == null) {
			if (!Input.GetMouseButtonDown(0)) return;
			gesture = new DragGesture();
			gesture.Fingers.Add(new Finger { Position = position });
			Send(ContinuousGesturePhase.Started, position);
		}
		else if (!Input.GetMouseButton(0)) {
			Send(ContinuousGesturePhase.Ended, position);
			gesture = null;
		}
		else if (!position.Equals(gesture.Fingers[0].Position)) Send(ContinuousGesturePhase.Updated, position);
	}

	void Send(ContinuousGesturePhase phase, Vector2 position) {
		Finger finger = gesture.Fingers[0];
		finger.PreviousPosition = phase == ContinuousGesturePhase.Started ? position : finger.Position;
		finger.Position = position;
		gesture.DeltaMove = finger.Position - finger.PreviousPosition;
		gesture.Phase = phase;
		gameObject.SendMessage("OnDrag", gesture, SendMessageOptions.DontRequireReceiver);
	}
}
