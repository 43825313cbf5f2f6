/*
 * Runs camera tweens as coroutines. Pan moves cameraTransform from one transform's pose to
 * another's, and Zoom changes Camera.main's field of view, both over a length in unscaled seconds.
 * The static entry points find this component on Camera.main and start the coroutine there. The
 * panning and zooming flags are static and shared. StopPan and StopZoom clear a flag, and every
 * running tween of that kind exits on its next frame, leaving the camera where it is.
 */
using UnityEngine;
using System.Collections;

public class CameraUtilities : MonoBehaviour
{
	public Transform cameraTransform;
	public static float defaultFOV = 60.0f;
	/// <summary>
	/// These flags are true while a tween runs. Because every instance shares them, clearing one
	/// ends all running tweens of that kind.
	/// </summary>
	public static bool panning = false;
	public static bool zooming = false;

	public static Coroutine PanCamera(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc)
	{
		// Needs a CameraUtilities on Camera.main. The coroutine belongs to that component, so it
		// stops if that object is deactivated.
		return Camera.main.GetComponent<CameraUtilities>().Pan(start, end, length, updateEnds, iFunc);
	}

	public static Coroutine PanCamera(Transform start, Transform end, float length, bool updateEnds)
	{
		return Camera.main.GetComponent<CameraUtilities>().Pan(start, end, length, updateEnds, Vector3InterpolationFunction.Lerp);
	}

	public Coroutine Pan(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc)
	{
		return StartCoroutine(PanHelper(start, end, length, updateEnds, iFunc));
	}

	public void StopPan()
	{
		panning = false;
	}

	IEnumerator PanHelper(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc)
	{
		float timer = 0.0f;
		panning = true;

		// The start pose is read once. The end pose is read again each frame only when updateEnds
		// is set, so the pan can follow a moving target.
		Vector3 startPos = start.position;
		Vector3 endPos = end.position;

		Quaternion startRot = start.rotation;
		Quaternion endRot = end.rotation;

		while (timer < length)
		{
			// The timer is advanced before use, so the first frame already moves; unscaled time
			// keeps pans at real-time speed.
			timer += Time.unscaledDeltaTime;

			if (!panning)
			{
				yield break;
			}

			if (updateEnds)
			{
				endPos = end.position;
				endRot = end.rotation;
			}

			// On the last frame t can pass 1. For example, with a length of 1 and frames of 0.4, t
			// runs 0.4, 0.8 and then 1.2, which Lerp clamps. An iFunc with no matching branch
			// moves nothing until the final snap.
			if (iFunc == Vector3InterpolationFunction.Lerp)
			{
				cameraTransform.transform.position = Vector3.Lerp(startPos, endPos, timer/length);
				cameraTransform.transform.rotation = Quaternion.Slerp(startRot, endRot, timer/length);
			}
			else if (iFunc == Vector3InterpolationFunction.Hermite)
			{
				cameraTransform.transform.position = Vector3x.Hermite(startPos, endPos, timer/length);
				cameraTransform.transform.rotation = Quaternion.Slerp(startRot, endRot, Mathfx.Hermite(0, 1, timer/length));
			}
			else if (iFunc == Vector3InterpolationFunction.Berp)
			{
				cameraTransform.transform.position = Vector3x.Berp(startPos, endPos, timer/length);
				cameraTransform.transform.rotation = Quaternion.Slerp(startRot, endRot, Mathfx.Berp(0, 1, timer/length));
			}

			yield return null;
		}
		// The final snap lands exactly on the end pose, since the loop's last step may fall short
		// of it or go past it.
		cameraTransform.transform.position = endPos;
		cameraTransform.transform.rotation = endRot;

		// Clearing the shared flag here also makes any other pan still running exit on its next
		// frame.
		panning = false;
	}

	public static Coroutine ZoomCamera(float start, float end, float length, InterpolationFunction iFunc)
	{
		return Camera.main.GetComponent<CameraUtilities>().Zoom(start, end, length, iFunc);
	}

	public static Coroutine ZoomCamera(float start, float end, float length)
	{
		return Camera.main.GetComponent<CameraUtilities>().Zoom(start, end, length, InterpolationFunction.Lerp);
	}

	public Coroutine Zoom(float start, float end, float length, InterpolationFunction iFunc)
	{
		return StartCoroutine(ZoomHelper(start, end, length, iFunc));
	}

	public void StopZoom()
	{
		zooming = false;
	}

	IEnumerator ZoomHelper(float start, float end, float length, InterpolationFunction iFunc)
	{
		float timer = 0.0f;
		zooming = true;

		while (timer < length)
		{
			timer += Time.unscaledDeltaTime;
			if (!zooming)
			{
				yield break;
			}

			// Only Lerp and Hermite are handled. Any other value leaves the field of view
			// unchanged until the final assignment.
			if (iFunc == InterpolationFunction.Lerp)
			{
				Camera.main.fieldOfView = Mathf.Lerp(start, end, timer/length);
			}
			else if (iFunc == InterpolationFunction.Hermite)
			{
				Camera.main.fieldOfView = Mathfx.Hermite(start, end, timer/length);
			}

			yield return null;
		}
		Camera.main.fieldOfView = end;

		zooming = false;
	}

	public static bool AtTransform(Transform target)
	{
		// A squared distance under 0.1 means closer than about 0.316 units. This checks the main
		// camera's position only and ignores rotation.
		return (Camera.main.transform.position - target.position).sqrMagnitude < 0.1f;
	}
}
