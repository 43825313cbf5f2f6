/*
 * Evaluates a cubic Bézier curve that starts at st for t=0 and ends at en for t=1, shaped by ctrl1
 * and ctrl2.
 */
using UnityEngine;

[System.Serializable]
public class CubicBez
{
	public Vector3 st;
	public Vector3 en;
	public Vector3 ctrl1;
	public Vector3 ctrl2;
	
	public CubicBez( Vector3 st,Vector3 en,Vector3 ctrl1,Vector3 ctrl2 )
	{
		this.st=st;
		this.en=en;
		this.ctrl1=ctrl1;
		this.ctrl2=ctrl2;
	}
	public Vector3 Interp( float t )
	{
		float a=1f-t;
		return a*a*a*st+3f*a*a*t*ctrl1+3f*a*t*t*ctrl2+t*t*t*en;
	}
	public Vector3 Velocity( float t )
	{
		// Derivative of Interp with respect to t; at t=0 it reduces to 3*(ctrl1-st), the direction
		// of the first handle.
		return (-3f*st+9f*ctrl1-9f*ctrl2+3f*en)*t*t+(6f*st-12f*ctrl1+6*ctrl2)*t-3f*st+3*ctrl1;
	}
	public void GizmoDraw( float t )
	{
		Gizmos.color=Color.red;
		Gizmos.DrawLine(st,ctrl1);
		Gizmos.DrawLine(ctrl2,en);
		Gizmos.color=Color.white;
		Vector3 prev=st;
		for( int i=1; i<=20; i++ )
		{
			float step=i/20f;
			Vector3 next=Interp(step);
			Gizmos.DrawLine(next,prev);
			prev=next;
		}
		Gizmos.color=Color.blue;
		Vector3 pos=Interp(t);
		Gizmos.DrawLine(pos,pos+Velocity(t));
	}
}
