/*
 * Tracks active touches as TrackedFinger records. A Began touch adds one, Moved updates its
 * position, and Ended or Canceled removes it.
 */
using UnityEngine;
using System.Collections;

public class TrackedFinger
{
	public int fingerId;
	public Vector3 startPos;
	public Vector3 position;
	public float timer;
}

public class FingerManager : MonoBehaviour {
	
	/// <summary>
	/// Holds one TrackedFinger per active touch, in no fixed order.
	/// </summary>
	public ArrayList fingers=new ArrayList();
	
	void Update ()
	{
		foreach( Touch touch in Input.touches )
		{	
			if( touch.phase==TouchPhase.Began )
			{
				TrackedFinger f=new TrackedFinger();
				f.fingerId=touch.fingerId;
				f.startPos=(Vector3)touch.position;
				f.position=(Vector3)touch.position;
				f.timer=0;
				fingers.Add(f);
				continue;
			}
			if( touch.phase==TouchPhase.Moved )
			{
				foreach( TrackedFinger f in fingers )
				{
					if( f.fingerId==touch.fingerId )
					{
						f.position=(Vector3)touch.position;
						// The timer only grows on frames where the touch moved, so it sums moving
						// time, not time held.
						f.timer+=Time.deltaTime;
					}
				}				
				continue;
			}
			if( touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled )
			{
				for( int i=0; i<fingers.Count; )
				{
					TrackedFinger f=(TrackedFinger)fingers[i];
					if( f.fingerId==touch.fingerId )
					{
						// Swap-remove: the last entry fills slot i and i stays put, so the moved
						// entry is checked too and every match for the id is removed.
						fingers[i]=fingers[fingers.Count-1];
						fingers.RemoveAt(fingers.Count-1);
						continue;
					}
					++i;
				}				
			}
		}
	}
}
