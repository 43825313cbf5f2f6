/*
 * Lets a finger drag a content object within fixed ranges around its starting local position. A
 * DragRecognizer added in Awake drives OnDrag, which moves the object by the world-space distance
 * the finger covers. After release, Update carries the motion on with a velocity that eases toward
 * zero, and can bounce the object back off the range edges with a sound. Show and Hide switch the
 * recognizer and the collider together, and Update does nothing while the recognizer is off.
 */
using UnityEngine;

public class UIScroller : MonoBehaviour 
{
	public Rangef scrollXRange = new Rangef(0f,0f), scrollYRange = new Rangef(0f,0f);
	public float dragAcceleration = 40.0f, dragDeceleration = 10.0f;
	public float sensitivity = 8.0f;
	public float springBackVelocity = 0.0f;
	public GameObject mainObject;

	protected bool visible = false;
	public bool Visible { get { return visible; } }

	private bool dragging = false;
	public bool Dragging { get { return dragging; } }

	private DragRecognizer dragRecognizer;
	private Finger draggingFinger;
	private DragGesture dragGesture;
	private Vector3 startPos;
	private Camera uiCamera;
	private Collider inputBlocker;
	private Vector3 lastMove;

	private Vector2 velocity = Vector2.zero;
	public Vector2 Velocity { get { return velocity; } }
	private float acceleration = 0.0f;

	
	void Awake()
	{
		// The position at wake is the anchor for the scroll ranges and for the reset in Show.
		startPos = mainObject.transform.localPosition;

		uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		inputBlocker = SingletonScript<GameCamera>.i.inputBlocker;

		dragRecognizer = gameObject.AddComponent<DragRecognizer>();
		dragRecognizer.enabled = false;
		
		// The collider stays off until Show, so the start-of-drag test in OnDrag cannot hit a
		// hidden scroller.
		mainObject.GetComponent<Collider>().enabled = false;

		Hide();
	}

	void OnDrag(DragGesture gesture)
	{
		// A drag starts only when input is not blocked and the touch ray hits the content's
		// collider. Returning here leaves dragging false, so the gesture's later phases are
		// ignored.
		if (gesture.Phase == ContinuousGesturePhase.Started)
		{
			Ray touchRay = uiCamera.ScreenPointToRay((Vector3)gesture.Fingers[0].Position);

			if (inputBlocker.enabled)
			{
				return;
			} 
			else
			{
				RaycastHit hitDetails;
				bool hit = mainObject.GetComponent<Collider>().Raycast(touchRay, out hitDetails, Mathf.Infinity);
				if (!hit) return;
			}
		}
		
		if (gesture.Phase == ContinuousGesturePhase.Started)
		{
			dragging = true;
			draggingFinger = gesture.Fingers[0];
			dragGesture = gesture;
		}
		else if (dragging)
		{
			if (gesture.Phase == ContinuousGesturePhase.Updated)
			{
				Vector3 previousPoint = WorldPointFor2D(draggingFinger.PreviousPosition);
				Vector3 currentPoint = WorldPointFor2D(draggingFinger.Position);
				
				// WorldPointFor2D gives Vector3.zero when its raycast misses, so a frame where
				// either point missed moves nothing.
				if (currentPoint != Vector3.zero && previousPoint != Vector3.zero)
				{
					Move(currentPoint - previousPoint);
				}
				lastMove = (Vector3)dragGesture.DeltaMove;
			}
			else
			{
				// Any phase other than Updated ends the drag, and Update then decays the remaining
				// velocity.
				dragging = false;
			}
		}
	}
	
	public void Show(bool resetPos = true)
	{
		if(resetPos)
		{
			mainObject.transform.localPosition = startPos;		
		}
		
		dragRecognizer.enabled = true;
		mainObject.GetComponent<Collider>().enabled = true;
		visible = true;
		
		SetVelocity(0.0f, 0.0f);
	}

	public void Hide()
	{
		dragRecognizer.enabled = false;
		mainObject.GetComponent<Collider>().enabled = false;
		visible = false;
		
		SetVelocity(0.0f, 0.0f);
	}

	public void Move(Vector3 offset)
	{
		Vector3 mainPos = mainObject.transform.localPosition;
		mainPos += offset;
		
		// The limits are offsets from startPos. With startPos.x 0 and a range of -10..0, an object
		// at -8 given an offset of -5 reaches -13 and is clamped to -10.
		mainPos.x = Mathf.Clamp(mainPos.x, startPos.x + scrollXRange.min, startPos.x + scrollXRange.max); 
		mainPos.y = Mathf.Clamp(mainPos.y, startPos.y + scrollYRange.min, 	startPos.y + scrollYRange.max); 
		mainPos.z = startPos.z;
		
		mainObject.transform.localPosition = mainPos;
	}

	void Update()
	{
		if (!dragRecognizer.enabled) return;
				
		Vector2 targetVelocity = Vector2.zero;
		acceleration = dragDeceleration;
		
		if(dragging)
		{
			targetVelocity = sensitivity * (Vector2)lastMove;
			acceleration = dragAcceleration;
		}
		
		// Each frame closes deltaTime * acceleration of the gap, e.g. 0.02 * 10 closes 20% per
		// frame after release. While dragging, only OnDrag moves the object, and this velocity is
		// kept ready for the release.
		velocity = Vector2.Lerp(velocity, targetVelocity, Time.deltaTime * acceleration);
		Vector2 dVelocity = Time.deltaTime * velocity;
		
		if(!dragging)
		{
			Move(Vector3.right * dVelocity.x + Vector3.up * dVelocity.y);
		}

		if (!dragging && springBackVelocity > 0.0f) 
		{
			float pitch = 0.2f;
			
			if (Mathf.Abs(velocity.x) > 0.01f)
			{
				// An axis whose range is 0..0 is skipped. If the object is within 0.01 of an edge
				// and still moving outward, its velocity is replaced by springBackVelocity
				// pointing inward, which also zeroes the other axis.
				if(scrollXRange.min != 0.0f || scrollXRange.max != 0.0f)
				{
					if (mainObject.transform.localPosition.x < (startPos.x + scrollXRange.min + 0.01f) && velocity.x < 0f) 
					{
						SetVelocity(springBackVelocity, 0f);
						SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.scrollerBounceBackClip, pitch);	
					}
					
					if (mainObject.transform.localPosition.x > (startPos.x + scrollXRange.max - 0.01f) && velocity.x > 0f) 
					{
						SetVelocity(-springBackVelocity, 0f);
						SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.scrollerBounceBackClip, pitch);
					}
				}
			}
			
			if (Mathf.Abs(velocity.y) > 0.01f)
			{
				if(scrollYRange.min != 0.0f || scrollYRange.max != 0.0f)
				{
					if (mainObject.transform.localPosition.y < (startPos.y + scrollYRange.min + 0.01f) && velocity.y < 0f) 
					{
						SetVelocity(0f, springBackVelocity);
						SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.scrollerBounceBackClip, pitch);
					}
					else if (mainObject.transform.localPosition.y > (startPos.y + scrollYRange.max - 0.01f) && velocity.y > 0f) 
					{
						SetVelocity(0f, -springBackVelocity);
						SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.scrollerBounceBackClip, pitch);
					}
				}
			}
		}
	}

	public void SetVelocity(float x, float y)
	{
		velocity = new Vector3(x, y, 0.0f);
	}

	private Vector3 WorldPointFor2D(Vector2 pos)
	{
		Ray touchRay = uiCamera.ScreenPointToRay(pos);
		RaycastHit hitDetails;
		LayerMask layerMaskUI = (1 << mainObject.layer | 1 << 27);
		
		if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMaskUI))
		{
			return hitDetails.point;
		}
		else
		{
			return Vector3.zero;
		}
	}
}
