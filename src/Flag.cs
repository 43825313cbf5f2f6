using UnityEngine;

public class Flag : MonoBehaviour {
	
	void  Start ()
	{
		// On the two lowest quality levels the flag uses a cheaper unlit shader.
		if( QualitySettings.GetQualityLevel()<=1 )
		{
			// Swap out bumped diffuse shader
			GetComponent<Renderer>().material.shader=Shader.Find("Unlit/Texture");	
		}
	}
}
