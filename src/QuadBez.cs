/*
 * Holds a quadratic Bézier curve from st to en, bent by ctrl, and gives its point and derivative
 * at t. It draws both as gizmos, with the curve split into 20 segments.
 */
using UnityEngine;

[System.Serializable]
public class QuadBez {
	public Vector3 st, en, ctrl;

	public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl) {
		this.st = st;
		this.en = en;
		this.ctrl = ctrl;
	}

	public Vector3 Interp (float t) { 
		float x = 1.0f - t; 
		return x*x*st + 2.0f*x*t*ctrl + t*t*en;
	} 

	public Vector3 Velocity (float t) {
		// This is the expanded form of 2(1-t)(ctrl-st) + 2t(en-ctrl), so at t 0 it equals
		// 2(ctrl-st).
		return (2.0f*st - 4.0f*ctrl + 2.0f*en)*t + 2.0f*ctrl - 2.0f*st;
	}

	public void GizmoDraw (float t) {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl);
		Gizmos.DrawLine(ctrl, en);

		Gizmos.color = Color.white;
		Vector3 last = st;
		for (int i = 1; i <= 20; i++) {
			float sect = i / 20.0f;
			Vector3 pos = Interp(sect);
			Gizmos.DrawLine(pos, last);
			last = pos;
		}

		Gizmos.color = Color.blue;
		Vector3 loc = Interp(t);
		Gizmos.DrawLine(loc, loc + Velocity(t));
	}
}
