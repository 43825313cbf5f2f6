/*
 * Describes the active court: its size, camera views and named locations. On start it sends its
 * skybox and far clip distance to the game camera. The static helpers read the court through
 * current to pick random team positions and clamp points to the court. They also classify a shot
 * as two-pointer, three-pointer or backcourt from a capsule overlap and the court side.
 */
using UnityEngine;

public class Court : MonoBehaviour {
	public Material skyboxMaterial;

	public static Court current;

	public Transform collidersTransform, cameraViewsTransform, courtLocationsTransform;
	public Collider rightTwoPointRegion, leftTwoPointRegion;
	public float width = 100, depth = 50;
	public float farClippingPlane = 4000;

	
	void OnEnable () {
		// The static helpers below dereference current, so they need an enabled Court.
		current = this;
	}

	void OnDisable () {
		current = null;
	}

	void Start () {
		SingletonScript<GameCamera>.i.SetFarClippingPlane(farClippingPlane);
		SingletonScript<GameCamera>.i.SetSkybox(skyboxMaterial);
	}

	public Transform CameraView (string named) {
		Transform t = cameraViewsTransform.Find(named);
		if (t) {
			return t;
		}

		Debug.Log("No camera view named: "+named);
		return null;
	}

	public Transform Location (string named) {
		Transform t = courtLocationsTransform.Find(named);
		if (t) {
			return t;
		}

		Debug.Log("No location named: "+named);
		return null;
	}

	public static Vector3 RandomPosition (int teamNum, bool beSensible = true) {
		float side = teamNum == 0 ? 1f : -1f;

		Vector3 pos = new Vector3(Random.Range(current.width*0.2f, current.width*0.5f)*side,0,Random.Range(-current.depth*0.4f, current.depth*0.4f));

		if (!beSensible) {
			return pos;
		}

		// Near the centre line in z, x is capped at 40 percent of the width on either side.
		if (Mathf.Abs(pos.z) < current.depth*0.25f) {
			// For example, with width 100 and depth 50, a z of 5 is within 12.5 of the centre, so
			// an x of 45 for team 0 becomes 40.
			pos.x = Mathf.Clamp(pos.x*side, current.width*0.2f, current.width*0.4f)*side;
		}

		return pos;
	}

	public static Vector3 DunkStartPosition (int teamNum) {
		float side = teamNum == 0 ? 1f : -1f;

		// The x range is -40% to +10% of the width times side, so most dunk starts fall on the
		// other team's half.
		return new Vector3(Random.Range(current.width*-0.4f, current.width*0.1f)*side,0,Random.Range(-current.depth*0.5f, current.depth*0.5f));
	}

	public static int CalculateShotWorth (Player p) {
		if (p == null) {
			return 0;
		}

		ShotPlacement pointLoc = GetPlacement(p);
		// Backcourt and ThreePointer both count as 3.
		return pointLoc == ShotPlacement.TwoPointer ? 2 : 3;
	}

	public static int CalculateShotWorth (Vector3 pos, float radius) {
		ShotPlacement pointLoc = GetPlacement(pos, pos + Vector3.up*3, radius, 0);
		return pointLoc == ShotPlacement.TwoPointer ? 2 : 3;
	}

	public static ShotPlacement GetPlacement (Player p) {
		// The capsule runs from one controller height above the centre to one below, so it spans
		// twice the height.
		Vector3 startPos = p.transform.position + p.characterController.center + Vector3.up*p.characterController.height;
		Vector3 endPos = p.transform.position + p.characterController.center + Vector3.up*-p.characterController.height;
		float radius = p.characterController.radius;
		return GetPlacement(startPos, endPos, radius, p.TeamNum);
	}

	public static ShotPlacement GetPlacement (Vector3 startPos, Vector3 endPos, float radius, int teamNum) {
		float side = teamNum == 0 ? 1f : -1f;
		bool within2pt = Physics.CheckCapsule(startPos, endPos, radius, ((1<<22)));
		// A capsule overlap with layer 22 counts only on the team's own side. Mathf.Sign returns 1
		// for 0, so a start x of exactly 0 counts as team 0's side.
		if (within2pt && Mathf.Sign(startPos.x) == Mathf.Sign(side)) {
			return ShotPlacement.TwoPointer;
		}

		if (startPos.x > 0 && side < 0 || endPos.x < 0 && side > 0) {
			return ShotPlacement.Backcourt;
		}

		return ShotPlacement.ThreePointer;
	}

	public static Vector3 ConstrainToCourt (Vector3 pos, float padding = 0) {
		Vector3 outPos = pos;
		// For example, with width 100 and padding 5, x is kept within -45 to 45; y is left
		// unchanged.
		outPos.x = Mathf.Clamp(outPos.x, current.width*-0.5f+padding, current.width*0.5f-padding);
		outPos.z = Mathf.Clamp(outPos.z, current.depth*-0.5f+padding, current.depth*0.5f-padding);

		return outPos;
	}

	public string CourtName () {
		// This drops the first 7 characters and the last one; a name shorter than 8 characters
		// makes Substring throw.
		string n = gameObject.name.Substring(7,gameObject.name.Length-8);
		Debug.Log(n);
		return n;
	}
}
