/*
 * Evaluates a piecewise cubic curve that passes through pts[1] to pts[pts.Length-2], with the
 * outer points only shaping the ends, so four points are the minimum. Velocity is the derivative
 * with respect to the local u, not t, and GizmoDraw samples Interp in twenty steps.
 */
using UnityEngine;

[System.Serializable]
public class CRSpline
{
	public Vector3[] pts;
	
	public CRSpline( params Vector3[] pts )
	{
		this.pts=new Vector3[pts.Length];
		System.Array.Copy(pts,this.pts,pts.Length);
	}
	public Vector3 Interp( float t )
	{
		int numSections=pts.Length-3;
		// Six points give three sections: t=0.5 yields currPt=1 and u=0.5, while t=1 is clamped to
		// currPt=2 with u=1, ending exactly at pts[4].
		int currPt=Mathf.Min(Mathf.FloorToInt(t*(float)numSections),numSections-1);
		float u=t*(float)numSections-(float)currPt;
		Vector3 a=pts[currPt];
		Vector3 b=pts[currPt+1];
		Vector3 c=pts[currPt+2];
		Vector3 d=pts[currPt+3];
		return .5f*((-a+3f*b-3f*c+d)*(u*u*u)+(2f*a-5f*b+4f*c-d)*(u*u)+(-a+c)*u+2f*b);
	}
	public Vector3 Velocity( float t )
	{
		int numSections=pts.Length-3;
		int currPt=Mathf.Min(Mathf.FloorToInt(t*(float)numSections),numSections-1);
		float u=t*(float)numSections-(float)currPt;
		Vector3 a=pts[currPt];
		Vector3 b=pts[currPt+1];
		Vector3 c=pts[currPt+2];
		Vector3 d=pts[currPt+3];
		return 1.5f*(-a+3f*b-3f*c+d)*(u*u)+(2f*a-5f*b+4f*c-d)*u+.5f*c-.5f*a;
	}
	public void GizmoDraw( float t )
	{
		Gizmos.color=Color.white;
		Vector3 prev=Interp(0f);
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
