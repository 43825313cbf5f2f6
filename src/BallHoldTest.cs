using UnityEngine;

public class BallHoldTest : MonoBehaviour 
{
	private Animator anim;
	public Transform hips;
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			// Left click fires the Dunk trigger; needs an Animator on this object.
			anim.SetTrigger("Dunk");
		}
		
		// Needs hips assigned; the main camera turns toward them every frame.
		Camera.main.transform.LookAt(hips.position);
	}
}
