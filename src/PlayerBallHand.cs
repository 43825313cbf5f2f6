/*
 * Keeps hand-held copies of the current ball. When BallManager's ball object changes,
 * ChangeBallMesh clones that ball's Ball and Outline children onto the left and right hand bones,
 * hidden. HoldBall then toggles renderers so the ball shows in one hand, or back on the original
 * object. HoldBall does nothing until the copies exist.
 */
using UnityEngine;

public class PlayerBallHand : MonoBehaviour
{
	private BallManager ballManager;
	private GameObject ballPrevious;
	private GameObject activeBall;
	private GameObject activeOutline;
	private GameObject ballLeft;
	private GameObject ballRight;
	private GameObject outlineLeft;
	private GameObject outlineRight;
	
	private Transform ballLeftHand;
	private Transform ballRightHand;
	private Transform ballBone;
	
	void Start()
	{
		ballManager = SingletonScript<BallManager>.i;
		
		// These paths must match the rig hierarchy exactly; Find returns null for a missing bone,
		// and ChangeBallMesh then fails on the hand transforms.
		ballBone = transform.Find("Player_Hips/Player_Ball");
		ballLeftHand = transform.Find("Player_Hips/Player_Spine/Player_Spine1/Player_Spine2/Player_LeftShoulder/Player_LeftArm/Player_LeftForeArm/Player_LeftHand/BallLeftHand");
		ballRightHand = transform.Find("Player_Hips/Player_Spine/Player_Spine1/Player_Spine2/Player_RightShoulder/Player_RightArm/Player_RightForeArm/Player_RightHand/BallRightHand");
	}
	
	void Update()
	{
		GameObject currentBall = ballManager.myBall;
		
		// Rebuilds when the ball object changes, and while no ball has been recorded yet, but only
		// if a ball currently exists.
		if(currentBall != ballPrevious || ballPrevious == null) 
		{
			if(currentBall != null) 
			{
				ChangeBallMesh(currentBall);
			}
		}
	}
	
	public void HoldBall(string holdType)
	{
		// Until ChangeBallMesh has run, both hand copies are null and every hold type is ignored;
		// unrecognised strings also change nothing.
		if(ballLeft != null && ballRight != null) 
		{
			// Left and Right hide the original ball and outline and show only that hand's copies;
			// Release reverses this.
			if(holdType == "Left")
			{
				activeBall.GetComponent<Renderer>().enabled = false;
				activeOutline.GetComponent<Renderer>().enabled = false;
				ballRight.GetComponent<Renderer>().enabled = false;
				outlineRight.GetComponent<Renderer>().enabled = false;
				
				ballLeft.GetComponent<Renderer>().enabled = true;
				outlineLeft.GetComponent<Renderer>().enabled = true;
			}
			
			if(holdType == "Right")
			{
				activeBall.GetComponent<Renderer>().enabled = false;
				activeOutline.GetComponent<Renderer>().enabled = false;
				ballLeft.GetComponent<Renderer>().enabled = false;
				outlineLeft.GetComponent<Renderer>().enabled = false;
				
				ballRight.GetComponent<Renderer>().enabled = true;
				outlineRight.GetComponent<Renderer>().enabled = true;
			}
			
			if(holdType == "Release")
			{
				ballLeft.GetComponent<Renderer>().enabled = false;
				ballRight.GetComponent<Renderer>().enabled = false;
				outlineLeft.GetComponent<Renderer>().enabled = false;
				outlineRight.GetComponent<Renderer>().enabled = false;
				
				activeBall.GetComponent<Renderer>().enabled = true;
				activeOutline.GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	private void ChangeBallMesh(GameObject currentBall) 
	{
		// Get rid of old balls
		Destroy(ballLeft);
		// Old copies are removed first, so each hand ends up with one ball and one outline.
		Destroy(ballRight);
		Destroy(outlineLeft);
		Destroy(outlineRight);
		
		// Hand scales are reset before parenting, so the clones keep their own scale as local
		// scale. Scaling the hands afterwards applies the ball's scale: a ball at 0.5 gives
		// half-size copies.
		ballLeftHand.localScale = Vector3.one;
		ballRightHand.localScale = Vector3.one;
		
		activeBall = currentBall.transform.Find("Ball").gameObject;
		activeOutline = currentBall.transform.Find("Outline").gameObject;
		
		// Clones are spawned at the hand positions, so after parenting they sit at the hand's
		// origin.
		ballLeft = Instantiate(activeBall, ballLeftHand.position, Quaternion.identity) as GameObject;
		ballRight = Instantiate(activeBall, ballRightHand.position, Quaternion.identity) as GameObject;
		outlineLeft = Instantiate(activeOutline, ballLeftHand.position, Quaternion.identity) as GameObject;
		outlineRight = Instantiate(activeOutline, ballRightHand.position, Quaternion.identity) as GameObject;
		
		ballLeft.name = "Held Ball Left";
		ballRight.name = "Held Ball Right";
		outlineLeft.name = "Ball Left Outline";
		outlineRight.name = "Ball Right Outline";
		
		ballLeft.transform.parent = ballLeftHand;
		ballRight.transform.parent = ballRightHand;
		outlineLeft.transform.parent = ballLeftHand;
		outlineRight.transform.parent = ballRightHand;
		
		ballLeftHand.localScale = currentBall.transform.localScale;
		ballRightHand.localScale = currentBall.transform.localScale;
		
		// Copies start hidden; HoldBall decides which ones show.
		ballLeft.GetComponent<Renderer>().enabled = false;
		ballRight.GetComponent<Renderer>().enabled = false;
		outlineLeft.GetComponent<Renderer>().enabled = false;
		outlineRight.GetComponent<Renderer>().enabled = false;
		
		// Recorded so Update rebuilds only when BallManager's ball changes.
		ballPrevious = currentBall;
	}
}
