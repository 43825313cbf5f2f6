/*
 * Holds a ball and a lock marker; Unlock hides the marker's renderer, and the spinning methods are
 * empty.
 */
using UnityEngine;

public class FloatingBall : MonoBehaviour
{
	public Ball ball;
	public Transform lockTransform;
	public int ballNum=-1;
	
	public void DisableSpinning()
	{
	}
	public void EnableSpinning()
	{
	}
	public void Unlock()
	{
		lockTransform.GetComponent<Renderer>().enabled=false;
	}
}
